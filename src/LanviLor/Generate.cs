using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using WelmeTixInterfaces;

namespace LanviLor
{
	/// <summary>
	/// Makes the pages of a form copy from its template: for each ApplyDataToPage one page per template page, the
	/// template drawn as its background (not for pre-printed paper, where the data stands alone) and each value
	/// written at the rectangle of the template's field of the same name.
	/// </summary>
	public class Generate
	{
		private const string FontFamily = "DejaVu Sans";

		private readonly XFont _font;
		private readonly XPdfForm _template;
		/// <summary>For each template page, its fields' rectangles by name (XGraphics' coordinates).</summary>
		private readonly List<Dictionary<string, XRect>> _fields = new List<Dictionary<string, XRect>>();
		private readonly bool _isDraft;
		private readonly bool _physical;
		private readonly PdfDocument _document = new PdfDocument();

		public Generate(Stream template, bool isDraft, bool physical)
		{
			// The resolver is global to PDFsharp. It is set only when none is set, so a resolver
			// set earlier is kept.
			if (GlobalFontSettings.FontResolver == null)
				GlobalFontSettings.FontResolver = new DejaVuFontResolver();
			_font = new XFont(FontFamily, 9);

			// The template is needed twice, for its field rectangles and as the drawn background.
			// Its bytes are copied once, and each reader gets a stream of its own.
			MemoryStream copy = new MemoryStream();
			template.CopyTo(copy);
			byte[] bytes = copy.ToArray();
			foreach (PdfPage page in PdfReader.Open(new MemoryStream(bytes), PdfDocumentOpenMode.Import).Pages)
				_fields.Add(ReadFields(page));
			_template = XPdfForm.FromStream(new MemoryStream(bytes));
			_isDraft = isDraft;
			_physical = physical;
		}

		/// <summary>
		/// Only widget annotations count, and a name seen twice keeps the later rectangle. A page
		/// without /Annots gives no fields.
		/// </summary>
		private static Dictionary<string, XRect> ReadFields(PdfPage page)
		{
			Dictionary<string, XRect> fields = new Dictionary<string, XRect>();
			PdfArray annotations = page.Elements.GetArray("/Annots");
			for (int i = 0; annotations != null && i < annotations.Elements.Count; i++)
			{
				PdfDictionary widget = annotations.Elements.GetDictionary(i);
				if (widget == null || widget.Elements.GetName("/Subtype") != "/Widget")
					continue;
				PdfRectangle rect = widget.Elements.GetRectangle("/Rect");
				// PDF y grows up from the bottom, XGraphics y down from the top. On a 792-point
				// page, a field whose top edge is at 700 starts at 92.
				fields[FieldName(widget)] = new XRect(rect.X1, page.Height.Point - rect.Y2, rect.Width, rect.Height);
			}
			return fields;
		}

		/// <summary>The field's full name: its /T after those of its parents, joined by dots.</summary>
		private static string FieldName(PdfDictionary field)
		{
			string name = field.Elements.GetString("/T");
			PdfDictionary parent = field.Elements.GetDictionary("/Parent");
			string parentName = parent == null ? "" : FieldName(parent);
			// A kid with an empty /T takes its parent's full name. Otherwise names are joined, so
			// parent "a" and kid "b" give "a.b".
			if (parentName == "") return name;
			return name == "" ? parentName : parentName + "." + name;
		}

		public void ApplyDataToPage(List<FieldData> data)
		{
			// A field holds one value, the last that the data gives it: a page's data may name a field more than once.
			Dictionary<string, string> values = new Dictionary<string, string>();
			foreach (FieldData datum in data)
				values[datum.Name] = datum.Value;
			// Every template page gets the same values, but a value shows only where that page has
			// a field of its name.
			for (int i = 0; i < _fields.Count; i++)
			{
				_template.PageIndex = i;
				PdfPage page = _document.AddPage();
				page.Width = XUnit.FromPoint(_template.PointWidth);
				page.Height = XUnit.FromPoint(_template.PointHeight);
				using XGraphics gfx = XGraphics.FromPdfPage(page);
				// On pre-printed paper the page stays blank apart from the data.
				if (!_physical)
					gfx.DrawImage(_template, 0, 0, _template.PointWidth, _template.PointHeight);

				foreach (KeyValuePair<string, string> value in values)
				{
					// Null values and names with no field on this page are skipped.
					if (value.Value != null && _fields[i].TryGetValue(value.Key, out XRect rect))
						gfx.DrawString(value.Value, _font, XBrushes.Black, rect, XStringFormats.CenterLeft);
				}

				// Drawn last, in translucent red, so the mark lies over the data.
				if (_isDraft)
					gfx.DrawString("DRAFT", new XFont(FontFamily, 96), new XSolidBrush(XColor.FromArgb(96, 255, 0, 0)),
						new XRect(0, 0, _template.PointWidth, _template.PointHeight), XStringFormats.Center);
			}
		}

		public void Save(string path)
		{
			_document.Save(path);
		}

		/// <summary>Writes each page to a PDF of its own in a temporary file, in order.</summary>
		public List<string> SaveToFiles()
		{
			MemoryStream all = new MemoryStream();
			// false keeps the stream open for reading back. Pages of a document opened for import
			// can each be added to a new document.
			_document.Save(all, false);
			List<string> files = new List<string>();
			foreach (PdfPage page in PdfReader.Open(all, PdfDocumentOpenMode.Import).Pages)
			{
				PdfDocument single = new PdfDocument();
				single.AddPage(page);
				// Each page gets a new temporary file, and the files are left for the caller.
				string file = Path.GetTempFileName();
				single.Save(file);
				files.Add(file);
			}
			return files;
		}
	}

	/// <summary>Gives PDFsharp DejaVu Sans for every face: on Linux it finds no font by itself.</summary>
	internal class DejaVuFontResolver : IFontResolver
	{
		/// <summary>
		/// Every family, bold or italic, maps to the one regular face, so bold and italic print
		/// alike.
		/// </summary>
		public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic) => new FontResolverInfo("DejaVuSans");

		/// <summary>
		/// Read from this fixed path each time a face is requested, so the file must exist there.
		/// </summary>
		public byte[] GetFont(string faceName) => File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf");
	}
}
