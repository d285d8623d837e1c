/*
 * Holds one 1099-NEC record's box values and turns them into named field values for the print
 * classes. ToFieldData reads the properties declared on I_1099_NEC by reflection, so the
 * interface's property list, not this class's, decides which boxes can be written. The host
 * deserializes these records from job files, and for select it builds them holding only an Id.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using WelmeTixInterfaces;
using WelmeTixInterfaces.Forms2026;

namespace RalriTo.Forms2026
{
	/// <summary>
	/// A 1099-NEC record (tax year 2026).
	/// </summary>
	public class _1099_NEC : I_1099_NEC
	{
		/// <summary>
		/// This is the database key. The host's select passes records holding only this value.
		/// ToFieldData never emits it as a field.
		/// </summary>
		public long Id { get; set; }
		public string PAYERS_TIN_ { get; set; }
		public string PAYERS_firstname_ { get; set; }
		public string PAYERS_lastname_ { get; set; }
		public string PAYERS_name_1_ { get; set; }
		public string PAYERS_street_address_1_ { get; set; }
		public string PAYERS_street_address_2_ { get; set; }
		public string PAYERS_city_ { get; set; }
		public string PAYERS_state_ { get; set; }
		public string PAYERS_ZIP_code_ { get; set; }
		public string PAYERS_country_ { get; set; }
		public string PAYERS_telephone_no_ { get; set; }
		public string Payer_email_ { get; set; }
		public string PAYERS_contact_name_ { get; set; }
		public string RECIPIENTS_TIN_ { get; set; }
		public string RECIPIENTS_first_name_ { get; set; }
		public string RECIPIENTS_middle_ { get; set; }
		public string RECIPIENTS_last_name_ { get; set; }
		public string RECIPIENTS_suffix_ { get; set; }
		public string RECIPIENTS_businessname_ { get; set; }
		public string RECIPIENTS_street_address_1_ { get; set; }
		public string RECIPIENTS_street_address_2_ { get; set; }
		public string RECIPIENTS_city_ { get; set; }
		public string RECIPIENTS_state_ { get; set; }
		public string RECIPIENTS_country_ { get; set; }
		public string RECIPIENTS_ZIP_ { get; set; }
		public string Recipient_phone_ { get; set; }
		public string Recipient_email_ { get; set; }
		/// <summary>
		/// Amounts are nullable, so an unset box stays off the form instead of printing 0.00.
		/// </summary>
		public decimal? Nonemployee_compensation_ { get; set; }
		public decimal? Tip_amount_ { get; set; }
		public string TTOC_1_ { get; set; }
		public string TTOC_2_ { get; set; }
		public decimal? Overtime_amount_ { get; set; }
		/// <summary>
		/// Flags print as X only when true; null and false both leave the box blank.
		/// </summary>
		public bool? Payer_sales_5000_more { get; set; }
		public decimal? Excess_goldenparachute_payments_ { get; set; }
		public decimal? Federal_tax_withheld_ { get; set; }
		public bool? State_filing_a_ { get; set; }
		public decimal? State_tax_withheld_A_ { get; set; }
		public string StatePayers_state_a1_ { get; set; }
		public string StatePayers_state_no_A_ { get; set; }
		public decimal? State_income_A_ { get; set; }
		public bool? State_filing_b_ { get; set; }
		public decimal? State_tax_withheld_B_ { get; set; }
		public string StatePayers_state_b1_ { get; set; }
		public string StatePayers_state_no_B_ { get; set; }
		public decimal? State_income_B_ { get; set; }
		public string Account_number_ { get; set; }
		public bool? _2nd_TIN_not_ { get; set; }
		public bool? CORRECTED_ { get; set; }
		public bool? VOID_ { get; set; }
		/// <summary>
		/// One FieldData for each box that has a value, named after its property with a "#" at its end
		/// for the print classes to number it per form: amounts as 0.00, true flags as X.
		/// </summary>
		public List<FieldData> ToFieldData()
		{
			List<FieldData> result = new List<FieldData>();
			// A property added only to this class, and not to the interface, is never written.
			// Each interface property is read from this instance through its implementation.
			foreach (PropertyInfo property in typeof(I_1099_NEC).GetProperties())
			{
				// A set nullable value boxes to its plain decimal or bool, which the switch
				// matches directly; an unset one boxes to null.
				object value = property.GetValue(this);
				// For example, 1500 gives "1500.00", 12.345 gives "12.35" in every culture, true
				// gives "X", and false, null or any non-string type gives null.
				string text = value switch
				{
					decimal amount => amount.ToString("0.00", CultureInfo.InvariantCulture),
					bool flag => flag ? "X" : null,
					_ => value as string
				};
				// Empty strings, false flags, nulls and the Id are all skipped, so a record with
				// nothing set yields an empty list. A kept box such as RECIPIENTS_TIN_ becomes
				// "RECIPIENTS_TIN_#".
				if (property.Name != nameof(Id) && !string.IsNullOrEmpty(text))
					result.Add(new FieldData { Name = property.Name + "#", Value = text });
			}
			return result;
		}
	}
}
