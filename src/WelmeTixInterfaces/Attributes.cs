using System;

namespace WelmeTixInterfaces
{
	/// <summary>Marks the class that saves and loads a form's records.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class DataOperationsAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class FormTypeAttribute : Attribute
	{
		public FormTypeAttribute(string formType) { FormType = formType; }
		public string FormType { get; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class FormYearAttribute : Attribute
	{
		public FormYearAttribute(int year) { Year = year; }
		public int Year { get; }
	}

	/// <summary>Marks a class that prints one form copy, with the name of its PDF.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class PrintAttribute : Attribute
	{
		public PrintAttribute(string fileName) { FileName = fileName; }
		public string FileName { get; }
	}
}
