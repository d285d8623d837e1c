/*
 * Fills an embedded 1099-NEC template with form data and produces either a PDF stream or a
 * physical print. The objects that implement the 1099-NEC interface are filtered out and flattened
 * to FieldData lists. FillFormsData regroups those lists per page, and Generate applies the pages
 * in that order. PrintToPDF and Print share every step up to the output: one saves through a
 * temporary file, the other passes generated files to Render.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using WelmeTixInterfaces;

using Img = System.Drawing.Image;

using System.Data.SqlClient;
using System.Data;
using RalriTo;
using RalriTo.Forms2026;

namespace LanviLor.Forms2026
{
    /// <summary>
    /// 1099-NEC Copy B Backer - FrVwing
    /// </summary>
    [PrintAttribute("1099NEC-2026-CopyB-Backer-FrVwing.pdf")]
    [FormTypeAttribute("1099-NEC")]
    [FormYearAttribute(2026)]
    public class Print_1099NEC_2026_CopyB_Backer_FrVwing : IPrint, IPhysicalPrint
    {
        public const string RESOURCE_NAME = "42f5d72a-64b1-4633-9b6a-6116ca2d92a5";
        /// <summary>
        /// Slot count passed to FillFormsData. At 1, a page never holds more than one recipient,
        /// and "#" fields always get the suffix "1".
        /// </summary>
        public const int FORMS_PER_PAGE = 1;

        /// <summary>
        /// Keeps only objects whose runtime type is assignable to the interface, preserving input
        /// order; non-matching objects are dropped without error.
        /// </summary>
        public List<WelmeTixInterfaces.Forms2026.I_1099_NEC> ExtractOperableItems(List<object> objects)
        {
            Type typeOfInterface = typeof(WelmeTixInterfaces.Forms2026.I_1099_NEC);
            var _1099NECForms = objects.Where(q => typeOfInterface.IsAssignableFrom(q.GetType())).Select(q => (WelmeTixInterfaces.Forms2026.I_1099_NEC)q).ToList();
            return _1099NECForms;
        }

        public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            List<WelmeTixInterfaces.Forms2026.I_1099_NEC> _1099NECForms = ExtractOperableItems(forms);
            // An input with no matching objects fails here, before the template is opened.
            if (_1099NECForms.Count == 0)
                throw new Exception("No printable forms found");

            List<List<FieldData>> data = new List<List<FieldData>>();
            foreach (var _1099NECForm in _1099NECForms)
            {
                // If the object is not this concrete class, as yields null and the following
                // ToFieldData call throws.
                RalriTo.Forms2026._1099_NEC _1099NECFormData =
                    _1099NECForm as RalriTo.Forms2026._1099_NEC;

                List<FieldData> fieldDatas = _1099NECFormData.ToFieldData();
                data.Add(fieldDatas);
            }

            List<List<FieldData>> usedData = FillFormsData(data, FORMS_PER_PAGE,
                parameters.FormKind == PrintParameters.FormKindEnum.UniqueForm, parameters.DefaultData);

            Assembly thisDll = Assembly.GetExecutingAssembly();
            Stream resource = thisDll.GetManifestResourceStream(RESOURCE_NAME);
            // The last argument is true only when the print type is PrintDirect; IsDraft is passed
            // through as given.
            Generate generator = new Generate(resource, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.PrintDirect);

            foreach (List<FieldData> datum in usedData)
                generator.ApplyDataToPage(datum);

            // The document is saved to a temporary path and read back whole into memory. That file
            // is deleted before returning, so the caller only holds the stream.
            string tempFilePath = Path.GetTempFileName();
            generator.Save(tempFilePath);

            MemoryStream ms = new MemoryStream(File.ReadAllBytes(tempFilePath));
            ms.Position = 0;
            File.Delete(tempFilePath);
            return ms;
        }

        /// <summary>
        /// Print the form in hard copy
        /// </summary>
        /// <param name="forms">The forms to print</param>
        /// <param name="parameters"></param>
        public void Print(List<object> forms, PrintParameters parameters)
        {
            List<WelmeTixInterfaces.Forms2026.I_1099_NEC> _1099NECForms = ExtractOperableItems(forms);
            if (_1099NECForms.Count == 0)
                throw new Exception("No printable forms found");

            List<List<FieldData>> data = new List<List<FieldData>>();
            foreach (var _1099NECForm in _1099NECForms)
            {
                RalriTo.Forms2026._1099_NEC _1099NECFormData =
                    _1099NECForm as RalriTo.Forms2026._1099_NEC;

                List<FieldData> fieldDatas = _1099NECFormData.ToFieldData();
                data.Add(fieldDatas);
            }


            List<List<FieldData>> usedData = FillFormsData(data, FORMS_PER_PAGE,
                parameters.FormKind == PrintParameters.FormKindEnum.UniqueForm, parameters.DefaultData);

            Assembly thisDll = Assembly.GetExecutingAssembly();
            Stream resource = thisDll.GetManifestResourceStream(RESOURCE_NAME);
            Generate generator = new Generate(resource, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.PrintDirect);

            foreach (List<FieldData> datum in usedData)
                generator.ApplyDataToPage(datum);

            // Print writes the pages to files and hands the paths, with both pre-printed offsets,
            // to Render for printing.
            List<string> files = generator.SaveToFiles();

            Render render = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            render.PrintPdf();
        }

        /// <summary>
        /// Builds the per-page field lists. In UniqueForm mode, a recipient is repeated once per
        /// slot on its own page. In the other mode, recipients are packed into slots in input
        /// order. Cloned fields whose names contain "#" get their slot number appended, for example
        /// "Box#" becomes "Box#1".
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage,
            List<FieldData> defaultData)
        {
            List<List<FieldData>> result = new List<List<FieldData>>();
            if (sameRecipientPerPage)
            {
                foreach (List<FieldData> recipient in data)
                {
                    List<FieldData> formsData = new List<FieldData>();
                    for (int formNo = 1; formNo <= numberOfFormsPerPage; formNo++)
                    {
                        foreach (FieldData datum in recipient)
                        {
                            FieldData modFD = datum.Clone();
                            if (modFD.Name.Contains("#"))
                                modFD.Name = modFD.Name + formNo.ToString();
                            formsData.Add(modFD);
                        }
                        //add default data
                        if (defaultData.Count > 0)
                            formsData.AddRange(defaultData);
                    }
                    // The page for a recipient also carries the complete default list once per
                    // slot, as shared objects rather than clones.
                    result.Add(formsData);
                }
            }
            else
            {
                // formNo tracks the next free slot across recipients, and formsData collects
                // fields until the page closes.
                int formNo = 1;
                List<FieldData> formsData = new List<FieldData>();
                foreach (List<FieldData> recipient in data)
                {
                    foreach (FieldData datum in recipient)
                    {
                        FieldData modFD = datum.Clone();
                        if (modFD.Name.Contains("#"))
                            modFD.Name = modFD.Name + formNo.ToString();
                        formsData.Add(modFD);
                    }
                    //add default data
                    if (defaultData.Count > 0)
                    {
                        // Defaults are filtered by the slot number as a name suffix, so with slot
                        // 1 a name ending in "11" also matches.
                        List<FieldData> defFormData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        formsData.AddRange(defFormData);
                    }
                    // A full page is stored and formNo is set to 0, so the increment brings it
                    // back to 1 for the next recipient.
                    if (formNo >= numberOfFormsPerPage)
                    {
                        result.Add(formsData);
                        formNo = 0;
                        formsData = new List<FieldData>();
                    }
                    formNo++;
                }
                // Stores a partly filled final page. With one slot per page, every recipient has
                // already closed its page, so formsData is empty here.
                if (formsData.Count > 0)
                    result.Add(formsData);
            }
            return result;
        }
    }
}
