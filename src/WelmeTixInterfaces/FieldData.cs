namespace WelmeTixInterfaces
{
	/// <summary>A value to write in the form field of the same name.</summary>
	public class FieldData
	{
		public string Name { get; set; }
		public string Value { get; set; }

		public FieldData Clone()
		{
			return (FieldData)MemberwiseClone();
		}
	}
}
