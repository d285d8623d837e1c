/*
 * Defines the 1099-NEC record shape that hosts and plug-ins share. Its property list also drives
 * printing: _1099_NEC.ToFieldData walks these properties by reflection and names each field after
 * its property plus "#". Renaming a property therefore renames its form field, and a property
 * added here must also be implemented in the class. The types also decide how a box is printed:
 * strings as given, decimals as 0.00 and flags as X.
 */
namespace WelmeTixInterfaces.Forms2026
{
	/// <summary>
	/// A 1099-NEC record (tax year 2026): its database Id and the values of its boxes.
	/// </summary>
	public interface I_1099_NEC
	{
		/// <summary>
		/// This is the record's database key. ToFieldData skips it by name, so it never reaches a
		/// form.
		/// </summary>
		long Id { get; set; }
		/// <summary>
		/// A string box is printed exactly as stored, and only when it is not null or empty.
		/// </summary>
		string PAYERS_TIN_ { get; set; }
		string PAYERS_firstname_ { get; set; }
		string PAYERS_lastname_ { get; set; }
		string PAYERS_name_1_ { get; set; }
		string PAYERS_street_address_1_ { get; set; }
		string PAYERS_street_address_2_ { get; set; }
		string PAYERS_city_ { get; set; }
		string PAYERS_state_ { get; set; }
		string PAYERS_ZIP_code_ { get; set; }
		string PAYERS_country_ { get; set; }
		string PAYERS_telephone_no_ { get; set; }
		string Payer_email_ { get; set; }
		string PAYERS_contact_name_ { get; set; }
		string RECIPIENTS_TIN_ { get; set; }
		string RECIPIENTS_first_name_ { get; set; }
		string RECIPIENTS_middle_ { get; set; }
		string RECIPIENTS_last_name_ { get; set; }
		string RECIPIENTS_suffix_ { get; set; }
		string RECIPIENTS_businessname_ { get; set; }
		string RECIPIENTS_street_address_1_ { get; set; }
		string RECIPIENTS_street_address_2_ { get; set; }
		string RECIPIENTS_city_ { get; set; }
		string RECIPIENTS_state_ { get; set; }
		string RECIPIENTS_country_ { get; set; }
		string RECIPIENTS_ZIP_ { get; set; }
		string Recipient_phone_ { get; set; }
		string Recipient_email_ { get; set; }
		/// <summary>
		/// An amount prints with two decimals in invariant culture; null leaves the box empty.
		/// </summary>
		decimal? Nonemployee_compensation_ { get; set; }
		decimal? Tip_amount_ { get; set; }
		string TTOC_1_ { get; set; }
		string TTOC_2_ { get; set; }
		decimal? Overtime_amount_ { get; set; }
		/// <summary>
		/// A flag is marked X only when true; false and null are both left off.
		/// </summary>
		bool? Payer_sales_5000_more { get; set; }
		decimal? Excess_goldenparachute_payments_ { get; set; }
		decimal? Federal_tax_withheld_ { get; set; }
		bool? State_filing_a_ { get; set; }
		decimal? State_tax_withheld_A_ { get; set; }
		string StatePayers_state_a1_ { get; set; }
		string StatePayers_state_no_A_ { get; set; }
		decimal? State_income_A_ { get; set; }
		bool? State_filing_b_ { get; set; }
		decimal? State_tax_withheld_B_ { get; set; }
		string StatePayers_state_b1_ { get; set; }
		string StatePayers_state_no_B_ { get; set; }
		decimal? State_income_B_ { get; set; }
		string Account_number_ { get; set; }
		bool? _2nd_TIN_not_ { get; set; }
		bool? CORRECTED_ { get; set; }
		bool? VOID_ { get; set; }
	}
}
