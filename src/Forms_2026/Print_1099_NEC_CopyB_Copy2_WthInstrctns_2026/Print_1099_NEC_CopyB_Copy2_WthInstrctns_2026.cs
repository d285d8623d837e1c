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
	[Print("1099-NEC-CopyB-Copy2-WthInstrctns-2026.pdf")]
	public class Print_1099_NEC_CopyB_Copy2_WthInstrctns_2026 : IPrint, IPhysicalPrint
	{
		public const string RESOURCE_NAME = "0301b8b8-76e9-4739-a198-c508f339d336";

		public const int FORMS_PER_PAGE = 2;

		public List<I_1099_NEC> ExtractOperableItems(List<object> objects)
		{
			Type onlyType = typeof(I_1099_NEC);
			return objects.Where((object q) => onlyType.IsAssignableFrom(q.GetType())).Select((object q) => (I_1099_NEC)q).ToList();
		}

		public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
		{
			List<I_1099_NEC> list = ExtractOperableItems(forms);
			if (list.Count == 0)
			{
				throw new Exception("No printable forms found");
			}
			List<List<FieldData>> list2 = new List<List<FieldData>>();
			foreach (I_1099_NEC item2 in list)
			{
				_1099_NEC item = item2 as _1099_NEC;
				List<FieldData> item3 = item.ToFieldData();
				list2.Add(item3);
			}
			List<List<FieldData>> data = FillFormsData(list2, 2, parameters.FormKind == PrintParameters.FormKindEnum.Copy, parameters.DefaultData);
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			Stream resourceStream = executingAssembly.GetManifestResourceStream("0301b8b8-76e9-4739-a198-c508f339d336");
			Generate generate = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Physical);
			foreach (List<FieldData> item4 in data)
			{
				generate.ApplyDataToPage(item4);
			}
			string text = Path.GetTempFileName();
			generate.Save(text);
			MemoryStream result = new MemoryStream(File.ReadAllBytes(text));
			result.Position = 0L;
			File.Delete(text);
			return result;
		}

		public void Print(List<object> forms, PrintParameters parameters)
		{
			List<I_1099_NEC> list = ExtractOperableItems(forms);
			if (list.Count == 0)
			{
				throw new Exception("No printable forms found");
			}
			List<List<FieldData>> list2 = new List<List<FieldData>>();
			foreach (I_1099_NEC item2 in list)
			{
				_1099_NEC item = item2 as _1099_NEC;
				List<FieldData> item3 = item.ToFieldData();
				list2.Add(item3);
			}
			List<List<FieldData>> data = FillFormsData(list2, 2, parameters.FormKind == PrintParameters.FormKindEnum.Copy, parameters.DefaultData);
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			Stream resourceStream = executingAssembly.GetManifestResourceStream("0301b8b8-76e9-4739-a198-c508f339d336");
			Generate generate = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Physical);
			foreach (List<FieldData> item4 in data)
			{
				generate.ApplyDataToPage(item4);
			}
			List<string> files = generate.SaveToFiles();
			Render render = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
			render.PrintPdf();
		}

		private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
		{
			List<List<FieldData>> list = new List<List<FieldData>>();
			if (sameRecipientPerPage)
			{
				foreach (List<FieldData> datum in data)
				{
					List<FieldData> list2 = new List<FieldData>();
					for (int i = 1; i <= numberOfFormsPerPage; i++)
					{
						foreach (FieldData item in datum)
						{
							FieldData fieldData = item.Clone();
							if (fieldData.Name.Contains("#"))
							{
								fieldData.Name += i;
							}
							list2.Add(fieldData);
						}
						if (defaultData.Count > 0)
						{
							list2.AddRange(defaultData);
						}
					}
					list.Add(list2);
				}
			}
			else
			{
				int num = 1;
				List<FieldData> list3 = new List<FieldData>();
				foreach (List<FieldData> datum2 in data)
				{
					foreach (FieldData item2 in datum2)
					{
						FieldData fieldData2 = item2.Clone();
						if (fieldData2.Name.Contains("#"))
						{
							fieldData2.Name += num;
						}
						list3.Add(fieldData2);
					}
					if (defaultData.Count > 0)
					{
						List<FieldData> collection = defaultData.Where((FieldData q) => q.Name.EndsWith(num.ToString())).ToList();
						list3.AddRange(collection);
					}
					if (num >= numberOfFormsPerPage)
					{
						list.Add(list3);
						num = 0;
						list3 = new List<FieldData>();
					}
					num++;
				}
				if (list3.Count > 0)
				{
					list.Add(list3);
				}
			}
			return list;
		}
	}
}
