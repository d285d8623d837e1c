/*
 * Checks the eight print classes by rendering two sample records with PrintToPDF and reading the
 * words back with PdfPig. Each field is located from the template PDF embedded in the class's
 * assembly. TextIn matches a word to a field when the word's centre lies inside the field's
 * rectangle, so placement is tested as well as text. Record also supplies the sample for
 * DatabaseTests. The Print tests compare the pages spooled by lp with the PDF of the same records.
 */
using System.Drawing;
using System.Reflection;
using LanviLor.Forms2026;
using RalriTo.Forms2026;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using WelmeTixInterfaces;
using Xunit;

// Print and PrintToPDF of the 8 print classes, read back with PdfPig. Print runs lp: the README's command puts
// stubs/ (the lp stand-in) on PATH; these tests point its spool (LP_SPOOL) at a folder of their own.
public class PrintTests
{
	public static TheoryData<Type> PrintClasses => new TheoryData<Type>
	{
		typeof(Print_1099NEC_2026_Copy2_FrVwing), typeof(Print_1099_NEC_CopyB_Copy2_WthInstrctns_2026),
		typeof(Print_5110_1099NEC_2026_CopyA_Output), typeof(Print_5111_1099NEC_2026_CopyB_Output),
		typeof(Print_1099NEC_2026_Copy1_FrVwing), typeof(Print_1099NEC_2026_CopyB_Backer_FrVwing),
		typeof(Print_1099NEC_2026_CopyB_FrVwing), typeof(Print_5111_1099NEC_2026_Backer),
	};

	/// <summary>One class of each family: one form a page (CopyB) and two forms a page (5111 Copy B).</summary>
	public static TheoryData<Type> OneOfEachFamily => new TheoryData<Type>
	{
		typeof(Print_1099NEC_2026_CopyB_FrVwing), typeof(Print_5111_1099NEC_2026_CopyB_Output),
	};

	/// <summary>
	/// The amount 1234.5 is expected to print as 1234.50, the true flag as X and the false flag as
	/// nothing; CORRECTED_ is left null.
	/// </summary>
	internal static _1099_NEC Record(long id, string recipient) => new _1099_NEC
	{
		Id = id, PAYERS_name_1_ = "Acme Payer", PAYERS_TIN_ = "12-3456789", RECIPIENTS_TIN_ = "987-65-4321",
		RECIPIENTS_first_name_ = recipient, Nonemployee_compensation_ = 1234.5m, Payer_sales_5000_more = true, VOID_ = false,
	};

	/// <summary>
	/// A new list on each read, so no test sees records that another test changed.
	/// </summary>
	static List<object> Records => new List<object> { Record(1, "Alice"), Record(2, "Bob") };

	/// <summary>The fields of the class's template, by name, in PDF coordinates.</summary>
	static Dictionary<string, PdfRectangle> TemplateFields(Type printClass)
	{
		// RESOURCE_NAME is a public static field read by reflection; it names the embedded
		// template.
		string resource = (string)printClass.GetField("RESOURCE_NAME").GetValue(null);
		using PdfDocument template = PdfDocument.Open(printClass.Assembly.GetManifestResourceStream(resource));
		// A template with no form fields gives an empty dictionary, which is what FORMS_PER_PAGE 0
		// expects: 0 × 49 fields.
		if (!template.TryGetForm(out var form)) return new Dictionary<string, PdfRectangle>();
		// Only page 1's fields are read, keyed by partial name such as RECIPIENTS_first_name_#2,
		// where the suffix tells which form on the page.
		return form.GetFieldsForPage(1).ToDictionary(field => field.Information.PartialName, field => field.Bounds.Value);
	}

	/// <summary>
	/// PdfPig's words and the field bounds both use PDF coordinates with y growing upwards, so no
	/// flip is needed.
	/// </summary>
	static string TextIn(Page page, PdfRectangle field) => string.Join(" ", page.GetWords()
		.Where(word => word.BoundingBox.Centroid.X > field.Left && word.BoundingBox.Centroid.X < field.Right
			&& word.BoundingBox.Centroid.Y > field.Bottom && word.BoundingBox.Centroid.Y < field.Top)
		.Select(word => word.Text));

	static PdfDocument ToPdf(Type printClass, List<object> records, PrintParameters parameters)
		=> PdfDocument.Open(((IPrint)Activator.CreateInstance(printClass)).PrintToPDF(records, parameters));

	[Theory, MemberData(nameof(PrintClasses))]
	public void PrintToPDF_WritesEachRecordAtTheFieldsOfItsForm(Type printClass)
	{
		int formsPerPage = (int)printClass.GetField("FORMS_PER_PAGE").GetValue(null);
		Dictionary<string, PdfRectangle> fields = TemplateFields(printClass);
		using PdfDocument pdf = ToPdf(printClass, Records, new PrintParameters());

		// There are two records: with two forms a page both fit on page 1; otherwise each takes
		// its own page, giving 2 pages.
		Assert.Equal(formsPerPage == 2 ? 1 : 2, pdf.NumberOfPages);
		// Each form on a template carries 49 fields.
		Assert.Equal(formsPerPage * 49, fields.Count);
		for (int record = 0; record < 2; record++)
		{
			Page page = pdf.GetPage(formsPerPage == 2 ? 1 : record + 1);
			Assert.Contains("1099-NEC", page.Text);
			Assert.DoesNotContain("DRAFT", page.Text);
			/// <summary>
			/// With no forms a page there are no fields, so only the title and the absence of DRAFT
			/// are checked.
			/// </summary>
			if (formsPerPage == 0) continue;
			/// <summary>
			/// On a shared page record 0 goes to #1 and record 1 to #2; on its own page each record
			/// uses #1.
			/// </summary>
			string form = "#" + (formsPerPage == 2 ? record + 1 : 1);
			Assert.Equal(record == 0 ? "Alice" : "Bob", TextIn(page, fields["RECIPIENTS_first_name_" + form]));
			Assert.Equal("Acme Payer", TextIn(page, fields["PAYERS_name_1_" + form]));
			Assert.Equal("987-65-4321", TextIn(page, fields["RECIPIENTS_TIN_" + form]));
			Assert.Equal("1234.50", TextIn(page, fields["Nonemployee_compensation_" + form]));
			Assert.Equal("X", TextIn(page, fields["Payer_sales_5000_more" + form]));
			Assert.Equal("", TextIn(page, fields["VOID_" + form]));
		}
	}

	[Theory, MemberData(nameof(PrintClasses))]
	public void PrintAndPrintToPDF_WithoutA1099NEC_FindNoPrintableForms(Type printClass)
	{
		object print = Activator.CreateInstance(printClass);
		List<object> others = new List<object> { "not a 1099-NEC" };
		// A list with no 1099-NEC record leaves nothing to print, and both methods report it the
		// same way.
		Assert.Equal("No printable forms found", Assert.Throws<Exception>(() => ((IPrint)print).PrintToPDF(others, new PrintParameters())).Message);
		Assert.Equal("No printable forms found", Assert.Throws<Exception>(() => ((IPhysicalPrint)print).Print(others, new PrintParameters())).Message);
	}

	[Fact]
	public void PrintToPDF_OfCopies_PutsOneRecipientOnEveryFormOfItsPage()
	{
		Type printClass = typeof(Print_5111_1099NEC_2026_CopyB_Output);
		Dictionary<string, PdfRectangle> fields = TemplateFields(printClass);
		using PdfDocument pdf = ToPdf(printClass, Records, new PrintParameters { FormKind = PrintParameters.FormKindEnum.Copy });

		// Copy puts each recipient on both forms of a page, so two records need two pages.
		Assert.Equal(2, pdf.NumberOfPages);
		foreach (var (pageNumber, recipient) in new[] { (1, "Alice"), (2, "Bob") })
		{
			Assert.Equal(recipient, TextIn(pdf.GetPage(pageNumber), fields["RECIPIENTS_first_name_#1"]));
			Assert.Equal(recipient, TextIn(pdf.GetPage(pageNumber), fields["RECIPIENTS_first_name_#2"]));
		}
	}

	[Fact]
	public void PrintToPDF_WritesEachFormsDefaultDataOnIt()
	{
		Type printClass = typeof(Print_5110_1099NEC_2026_CopyA_Output);
		Dictionary<string, PdfRectangle> fields = TemplateFields(printClass);
		// Copies: every form of the page gets the defaults, each written once.
		foreach (PrintParameters.FormKindEnum kind in new[] { PrintParameters.FormKindEnum.MultipleRecipients, PrintParameters.FormKindEnum.Copy })
		{
			PrintParameters parameters = new PrintParameters { FormKind = kind, DefaultData = new List<FieldData>
			{
				new FieldData { Name = "Payer_email_#1", Value = "first@payer.test" },
				new FieldData { Name = "Payer_email_#2", Value = "second@payer.test" },
			} };
			using PdfDocument pdf = ToPdf(printClass, Records, parameters);

			// The names already carry #1 and #2, so each value lands on its own form under both
			// kinds.
			Assert.Equal("first@payer.test", TextIn(pdf.GetPage(1), fields["Payer_email_#1"]));
			Assert.Equal("second@payer.test", TextIn(pdf.GetPage(1), fields["Payer_email_#2"]));
		}
	}

	[Fact]
	public void PrintToPDF_OfADraft_MarksEveryPage()
	{
		using PdfDocument pdf = ToPdf(typeof(Print_1099NEC_2026_Copy1_FrVwing), Records, new PrintParameters { IsDraft = true });
		// Every page, not only the first, must carry the watermark.
		Assert.All(pdf.GetPages(), page => Assert.Contains("DRAFT", page.Text));
	}

	[Theory, MemberData(nameof(OneOfEachFamily))]
	public void PrintToPDF_ForPrePrintedPaper_WritesTheDataWithoutTheForm(Type printClass)
	{
		Dictionary<string, PdfRectangle> fields = TemplateFields(printClass);
		using PdfDocument pdf = ToPdf(printClass, Records, new PrintParameters { PrintType = PrintParameters.PrintTypeEnum.Physical });

		// Nonemployee is template text, so its absence shows the background was not drawn, while
		// Alice still sits in her field.
		Assert.DoesNotContain("Nonemployee", pdf.GetPage(1).Text);
		Assert.Equal("Alice", TextIn(pdf.GetPage(1), fields["RECIPIENTS_first_name_#1"]));
	}

	[Theory, MemberData(nameof(OneOfEachFamily))]
	public void Print_HandsEachPageToThePrinterMovedAndGrownByTheOffsets(Type printClass)
	{
		string spool = Directory.CreateTempSubdirectory().FullName;
		Environment.SetEnvironmentVariable("LP_SPOOL", spool);
		// 61.2 and 79.2 are a tenth of a 612 × 792 point page, so the printed form is scaled by
		// 1.1.
		PrintParameters parameters = new PrintParameters { PrePrintedOffset = new PointF(10, 20), PrePrintedSizeOffset = new SizeF(61.2f, 79.2f) };
		((IPhysicalPrint)Activator.CreateInstance(printClass)).Print(Records, parameters);

		using PdfDocument pdf = ToPdf(printClass, Records, parameters);
		string[] jobs = Directory.GetFiles(spool).Order().ToArray();
		// There is one spooled job per page, so Print sends each page on its own.
		Assert.Equal(pdf.NumberOfPages, jobs.Length);
		using PdfDocument printed = PdfDocument.Open(jobs[0]);
		PdfPoint expected = pdf.GetPage(1).GetWords().First(word => word.Text == "Alice").BoundingBox.BottomLeft;
		PdfPoint actual = printed.GetPage(1).GetWords().First(word => word.Text == "Alice").BoundingBox.BottomLeft;
		// Moved by (10, 20) and grown by a tenth, from the top left corner; PdfPig's y grows upwards.
		Assert.Equal(10 + expected.X * 1.1, actual.X, 0.5);
		// Trace: the word's distance from the top is 792 − expected.Y; it is scaled by 1.1, moved
		// down 20, then turned back into a bottom-up y.
		Assert.Equal(792 - (20 + (792 - expected.Y) * 1.1), actual.Y, 0.5);
	}

	[Fact]
	public void Print_FailsWhenThePrinterFails()
	{
		// /dev/null is a file, so no folder can exist below it.
		Environment.SetEnvironmentVariable("LP_SPOOL", "/dev/null/spool");
		Exception error = Assert.Throws<Exception>(() => new Print_1099NEC_2026_CopyB_FrVwing().Print(Records, new PrintParameters()));
		Assert.StartsWith("lp failed", error.Message);
	}

	[Fact]
	public void ExtractOperableItems_KeepsOnlyThe1099NECRecords()
	{
		_1099_NEC record = Record(1, "Alice");
		List<object> mixed = new List<object> { "text", record, 42 };
		// Both the print class and the data class drop the string and the number and keep the
		// record itself.
		Assert.Equal(new object[] { record }, new Print_5111_1099NEC_2026_Backer().ExtractOperableItems(mixed));
		Assert.Equal(new object[] { record }, new _1099_NEC_DatabaseOperations().ExtractOperableItems(mixed));
	}
}
