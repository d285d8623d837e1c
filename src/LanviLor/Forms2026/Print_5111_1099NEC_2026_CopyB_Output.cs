/*
 * Puts 1099-NEC form data onto an embedded two-slot PDF template, returning the PDF as a stream or
 * printing it. Both public methods run the same steps. They keep the inputs implementing
 * I_1099_NEC, get each form's field list, group the lists into pages via FillFormsData, and apply
 * the pages in sequence to one Generate instance. In the Copy form kind each page carries one form
 * in both slots; otherwise two successive forms share a page. Output then goes either through a
 * temp file into memory or to Render for printing.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using WelmeTixInterfaces;
using System;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Data.SqlClient;
using WelmeTixInterfaces.Forms2026;
using RalriTo.Forms2026;
using System.Collections.Concurrent;

namespace LanviLor.Forms2026
{
	[FormType("1099-NEC")]
	[FormYear(2026)]
	[Print("5111-1099NEC-2026-CopyB-Output.pdf")]
	public class Print_5111_1099NEC_2026_CopyB_Output : IPrint, IPhysicalPrint
	{
		/// <summary>
		/// Embedded resource name of the template that both output methods load.
		/// </summary>
		public const string RESOURCE_NAME = "72e218ae-f35f-4417-91d1-39432faf56d2";

		/// <summary>
		/// Form slots per page, which set the '#' suffix range and when FillFormsData starts a new
		/// page.
		/// </summary>
		public const int FORMS_PER_PAGE = 2;

		/// <summary>
		/// Selects the entries whose runtime type implements I_1099_NEC and keeps them in the given
		/// order.
		/// </summary>
		public List<I_1099_NEC> ExtractOperableItems(List<object> objects)
		{
			Type onlyType = typeof(I_1099_NEC);
			return objects.Where((object q) => onlyType.IsAssignableFrom(q.GetType())).Select((object q) => (I_1099_NEC)q).ToList();
		}

		public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
		{
			List<I_1099_NEC> list = ExtractOperableItems(forms);
			// Stops with an exception when none of the inputs is a 1099-NEC form.
			if (list.Count == 0)
			{
				throw new Exception("No printable forms found");
			}
			List<List<FieldData>> data = new List<List<FieldData>>();
			foreach (I_1099_NEC _1099NECForm in list)
			{
				// Each item has to be the concrete _1099_NEC type, since its ToFieldData provides
				// the fields.
				_1099_NEC _1099NECFormData = _1099NECForm as _1099_NEC;
				List<FieldData> fieldDatas = _1099NECFormData.ToFieldData();
				data.Add(fieldDatas);
			}
			// With the Copy form kind one form fills every slot of a page; any other kind places
			// forms one after another.
			List<List<FieldData>> usedData = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Copy, parameters.DefaultData);
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			Stream resourceStream = executingAssembly.GetManifestResourceStream(RESOURCE_NAME);
			Generate generate = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Physical);
			// Pages are applied in order, so the output page sequence follows the input.
			foreach (List<FieldData> datum in usedData)
			{
				generate.ApplyDataToPage(datum);
			}
			// The document is written to a temp file, read fully into memory, and the file is
			// deleted before returning.
			string tempFilePath = Path.GetTempFileName();
			generate.Save(tempFilePath);
			MemoryStream result = new MemoryStream(File.ReadAllBytes(tempFilePath));
			// Reset so the caller reads from the first byte.
			result.Position = 0L;
			File.Delete(tempFilePath);
			return result;
		}

		public void Print(List<object> forms, PrintParameters parameters)
		{
			List<I_1099_NEC> list = ExtractOperableItems(forms);
			if (list.Count == 0)
			{
				throw new Exception("No printable forms found");
			}
			List<List<FieldData>> data = new List<List<FieldData>>();
			foreach (I_1099_NEC _1099NECForm in list)
			{
				_1099_NEC _1099NECFormData = _1099NECForm as _1099_NEC;
				List<FieldData> fieldDatas = _1099NECFormData.ToFieldData();
				data.Add(fieldDatas);
			}
			List<List<FieldData>> usedData = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Copy, parameters.DefaultData);
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			Stream resourceStream = executingAssembly.GetManifestResourceStream(RESOURCE_NAME);
			Generate generate = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Physical);
			foreach (List<FieldData> datum in usedData)
			{
				generate.ApplyDataToPage(datum);
			}
			// The physical route renders the saved files with the pre-printed offsets and returns
			// nothing.
			List<string> files = generate.SaveToFiles();
			Render render = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
			render.PrintPdf();
		}

		/// <summary>
		/// Builds a field list for each page. The slot number is appended to every name containing
		/// '#' so values fill the matching slot.
		/// </summary>
		private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
		{
			List<List<FieldData>> list = new List<List<FieldData>>();
			// Example: one form with 'X#' yields a page containing 'X#1' and 'X#2' with the same
			// value.
			if (sameRecipientPerPage)
			{
				foreach (List<FieldData> datum in data)
				{
					List<FieldData> formsData = new List<FieldData>();
					for (int i = 1; i <= numberOfFormsPerPage; i++)
					{
						foreach (FieldData item in datum)
						{
							FieldData fieldData = item.Clone();
							if (fieldData.Name.Contains("#"))
							{
								fieldData.Name += i;
							}
							formsData.Add(fieldData);
						}
						// Every default field is added again per slot, as the same objects and
						// with no suffix.
						if (defaultData.Count > 0)
						{
							formsData.AddRange(defaultData);
						}
					}
					list.Add(formsData);
				}
			}
			else
			{
				// formNo holds the 1-based slot the next form is placed in.
				int formNo = 1;
				List<FieldData> formsData = new List<FieldData>();
				foreach (List<FieldData> datum in data)
				{
					foreach (FieldData item in datum)
					{
						FieldData fieldData = item.Clone();
						if (fieldData.Name.Contains("#"))
						{
							fieldData.Name += formNo;
						}
						formsData.Add(fieldData);
					}
					if (defaultData.Count > 0)
					{
						// Only default fields whose names end with the slot number are included.
						// Slot 2 also matches names ending in 12.
						List<FieldData> defFormData = defaultData.Where((FieldData q) => q.Name.EndsWith(formNo.ToString())).ToList();
						formsData.AddRange(defFormData);
					}
					// Filling slot 2 closes the page. The counter is reset to 0 so the increment
					// below restarts it at 1.
					if (formNo >= numberOfFormsPerPage)
					{
						list.Add(formsData);
						formNo = 0;
						formsData = new List<FieldData>();
					}
					formNo++;
				}
				// Example: an odd count such as three forms leaves this page with only form three,
				// in slot 1.
				if (formsData.Count > 0)
				{
					list.Add(formsData);
				}
			}
			return list;
		}
	}
}
