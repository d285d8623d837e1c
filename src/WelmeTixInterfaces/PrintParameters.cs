using System.Collections.Generic;
using System.Drawing;

namespace WelmeTixInterfaces
{
	public class PrintParameters
	{
		public enum FormKindEnum
		{
			/// <summary>Each form of a page holds the next recipient.</summary>
			MultipleRecipients = 0,
			/// <summary>Every form of a page holds the same recipient.</summary>
			UniqueForm = 1,
			Copy = UniqueForm
		}

		public enum PrintTypeEnum
		{
			/// <summary>The form is drawn with the data.</summary>
			PDF = 0,
			/// <summary>The data alone, for pre-printed paper.</summary>
			PrintDirect = 1,
			Physical = PrintDirect
		}

		public FormKindEnum FormKind { get; set; }
		public PrintTypeEnum PrintType { get; set; }
		public bool IsDraft { get; set; }
		/// <summary>Values put on every page, named as the numbered fields (e.g. "PAYERS_TIN_#1").</summary>
		public List<FieldData> DefaultData { get; set; } = new List<FieldData>();
		/// <summary>Where pre-printed paper's form stands from the page's corner, in points.</summary>
		public PointF PrePrintedOffset { get; set; }
		/// <summary>How much larger pre-printed paper's form is than the template, in points.</summary>
		public SizeF PrePrintedSizeOffset { get; set; }
	}
}
