/*
 * Moves 1099-NEC records between I_1099_NEC objects and a SQL Server table, sending the items to
 * every statement as one table-valued parameter named @rows. Each public operation checks that
 * SetConnection has run, filters the incoming objects to I_1099_NEC, packs them into a DataTable
 * whose columns come from the server's table type definition, and runs generated INSERT, UPDATE,
 * SELECT or DELETE text joined on Id. Select, Update and Delete first index the items by Id in an
 * instance dictionary, and Select uses that index to copy result rows back into the matching
 * objects. The two TIN fields are stored either as plain text or, when encryption delegates are
 * set, through a companion _enc column. The table type's column list is read once and cached in a
 * static list, so every generated statement and DataTable follows that same list and order.
 */
using System;
using WelmeTixInterfaces;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using WelmeTixInterfaces.Forms2026;
using System.Collections.Concurrent;
using System.Data.Common;
using System.Globalization;

namespace RalriTo.Forms2026
{
	/// <summary>
	/// Implements IDatabaseOperations for one record type; an instance holds a connection, an
	/// optional transaction, optional encryption delegates and an Id lookup, and all of these are
	/// shared by successive calls on the same instance.
	/// </summary>
	[DataOperationsAttribute]
	[FormTypeAttribute("1099-NEC")]
	[FormYearAttribute(2026)]
	public class _1099_NEC_DatabaseOperations : IDatabaseOperations
	{
		/// <summary>
		/// Maps database Id to the object passed in; rebuilt by FillDictionary on each Select,
		/// Update and Delete and read by FindDataObjectUsingDataRow when Select results come back.
		/// </summary>
		Dictionary<long, I_1099_NEC> _IdDataObjectDict = new Dictionary<long, I_1099_NEC>();
		Dictionary<Guid, I_1099_NEC> _ObjectIdDataObjectDict = new Dictionary<Guid, I_1099_NEC>();
        /// <summary>
        /// Taken from the connection wrapper in SetConnection; stays null until then, which
        /// CheckConnection turns into an exception.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// May be null; when set, every command built here is enlisted in it, so chunked inserts
        /// and the column lookup run inside the caller's transaction.
        /// </summary>
        private SqlTransaction _transaction;

		/// <summary>
		/// Static, so the column list fetched by the first instance that queries it is reused by
		/// every instance of this class for the life of the process.
		/// </summary>
		private static List<string> _tableColumnNames = new List<string>();

		//Serialization / Encryption methods
		private Func<string, string> _encrypt;
		/// <summary>
		/// Both delegates are optional; when null, TIN values are sent and stored as plain text in
		/// their ordinary columns.
		/// </summary>
		private Func<string, string> _decrypt;

        /// <summary>
        /// Either argument may be null; writes encrypt only when _encrypt is set and reads decrypt
        /// only when _decrypt is set, so supplying just one makes writes and reads behave
        /// differently.
        /// </summary>
        public void SetEncryptionMethods(Func<string, string> encrypt, Func<string, string> decrypt)
        {
            _encrypt = encrypt;
            _decrypt = decrypt;
        }

		private delegate void SetSqlParameters(SqlParameterCollection parameters, I_1099_NEC data);

		/// <summary>
		/// Must run before any other operation; a null argument throws here when its Connection
		/// property is read, while a null Transaction is copied as is and simply means no
		/// transaction.
		/// </summary>
		public void SetConnection(IDatabaseConnection connection)
        {
            _connection = connection.Connection;
            _transaction = connection.Transaction;
        }
			//Basic operations for use when row only has only a usable Id value

		/// <summary>
		/// Selects the specified data items.
		/// All items should have a valid database id set
		/// </summary>
		/// <param name="dataItems">The data items.</param>
		public DatabaseOperationResult Select(List<object> dataItems)
		{
			// Throws before any SQL is built if SetConnection has not supplied a connection.
			CheckConnection();

			// Building the SQL may open the connection and query the table type's columns the
			// first time any instance needs them.
			string sql = GetSelectSql();
			// Indexes the items by Id so result rows can be matched back; duplicate Ids make
			// ToDictionary throw here, outside ExecuteData's try block, so the exception escapes
			// instead of becoming a failed result.
			FillDictionary(ChangeListType(dataItems));
			// Items that are not I_1099_NEC are dropped from both the lookup and @rows, and each
			// returned row overwrites fields of its matching object in place.
			return ExecuteData(ChangeListType(dataItems), sql);
		}

		/// <summary>
		/// Inserts the specified data items.
		/// Assigns database ids to all items
		/// </summary>
		/// <param name="dataItems">The data items.</param>
		public DatabaseOperationResult Insert(List<object> dataItems)
		{
			CheckConnection();

			// The INSERT copies each item's own Id into the Id column, so items need their Id set
			// before this call.
			string sql = GetInsertSql();
			// The count is taken on the raw list before filtering; lists under 1000 go in one
			// command and larger ones are split by ChunkBy with a size of 500.
			if (dataItems.Count < 1000)
			{
				var result1 = ExecuteSql(ChangeListType(dataItems), sql, _connection, _transaction);
				return result1;
			}
			else
			{
				ConcurrentBag<DatabaseOperationResult> results = new ConcurrentBag<DatabaseOperationResult>();
				// Each chunk becomes its own @rows parameter and command, run one after another on
				// the same connection and transaction.
				var chunks =dataItems.ChunkBy(500);
				foreach (var chunk in chunks)
				{
					// A failing chunk does not stop the loop, so later chunks are still attempted;
					// chunks already run stay applied unless the caller's transaction is rolled
					// back.
					var result = ExecuteSql(ChangeListType(chunk), sql, _connection, _transaction);
					results.Add(result);

				}

				// Any failed chunk result becomes the overall result; ConcurrentBag enumeration
				// order is unspecified, so with several failures which one is returned is not
				// fixed.
				foreach (var result in results)
				{
					if (!result.Success) return result;
				}
				
				// When every chunk succeeded, one of the equivalent success results is taken from
				// the bag and returned.
				results.TryTake(out var valueToReturn);
				return valueToReturn;
			}
		}
		

		/// <summary>
		/// Updates the specified data items.
		/// All items should have valid database ids
		/// </summary>
		/// <param name="dataItems">The data items.</param>
		public DatabaseOperationResult Update(List<object> dataItems)
		{
			CheckConnection();

			// Sets every checked column except Id, matched on Id; items whose Id has no row in the
			// table are skipped by the join without error.
			string sql = GetUpdateSql();
			// The lookup is rebuilt here although only Select reads it, so duplicate Ids also
			// throw from Update before any SQL runs.
			FillDictionary(ChangeListType(dataItems));
			return ExecuteSql(ChangeListType(dataItems), sql, _connection, _transaction);
		}

		/// <summary>
		/// Deletes the specified data items.
		/// All items should have valid database ids
		/// </summary>
		/// <param name="dataItems">The data items.</param>
		public DatabaseOperationResult Delete(List<object> dataItems)
		{
			CheckConnection();

			// The DELETE uses only Id, but the full @rows table is still built with every column,
			// including encrypted TINs when _encrypt is set.
			string sql = GetDeleteSql();
			FillDictionary(ChangeListType(dataItems));
			return ExecuteSql(ChangeListType(dataItems), sql, _connection, _transaction);
		}

		// Methods for operating with objects of full data type
		private List<I_1099_NEC> ChangeListType(List<object> objects)
		{
			var interfaceType = typeof(I_1099_NEC);
			// Keeps only elements whose runtime type implements I_1099_NEC, in their original
			// order; a null element throws from GetType.
			var result =  objects.Where((q=>interfaceType.IsAssignableFrom(q.GetType()))).Select(q => (I_1099_NEC)q).ToList();
			return result;
		}

		/// <summary>
		/// Same filter as ChangeListType but keeps the elements typed as object, so a caller can
		/// see which items this class handles before passing them in.
		/// </summary>
		public List<object> ExtractOperableItems(List<object> objects)
		{
			var interfaceType = typeof(I_1099_NEC);
			var result =  objects.Where((q => interfaceType.IsAssignableFrom(q.GetType()))).ToList();
			return result;
		}

		void CheckConnection()
		{
			// Only the connection is checked; the transaction may stay null.
			if (_connection == null) throw new Exception("SetConnection must be called before other methods");
		}
		/// <summary>
		/// Only the Id dictionary is cleared.
		/// </summary>
		void ClearDictionaries()
		{
			_IdDataObjectDict.Clear();
		}
		void FillDictionary(List<I_1099_NEC> dataItems)
		{
			ClearDictionaries();
			// Replaces the dictionary with a new one keyed by Id; an empty list yields an empty
			// lookup, so any result row would then fail mapping in ExecuteData.
			_IdDataObjectDict = dataItems.ToDictionary(x => x.Id, x => x);
		}

		private DatabaseOperationResult ExecuteData(List<I_1099_NEC> dataItems, string sql)
		{
			// Opens the connection only when it is fully closed and leaves it open afterwards for
			// later calls to reuse.
			if (_connection.State == ConnectionState.Closed) {_connection.Open();}

			DatabaseOperationResult operationResult;
			using (var cmd = new SqlCommand())
			{
				// SqlClient rejects a command without the transaction on a connection that has a
				// pending local transaction, so it is attached whenever one exists.
				if(_transaction != null) cmd.Transaction = _transaction;
				cmd.Connection = _connection;
				cmd.CommandType = CommandType.Text;
				cmd.CommandText = sql;

				// Built from the same filtered items that fed the lookup, so every Id sent can be
				// matched on the way back.
				var dt1 = GetDataIntoTableValue(dataItems);
				// Structured type sends the DataTable as a table-valued parameter; SqlClient
				// matches its columns to the table type by position, which is why the DataTable
				// follows the table type's column order.
				SqlParameter rows = new SqlParameter("@rows", SqlDbType.Structured);
				rows.Value = dt1;
				// Names the server table type that @rows must match; GetTableParameterColumnNames
				// reads the columns of this same type.
				rows.TypeName = "Forms2026.1099-NEC_tbl";
				cmd.Parameters.Add(rows);

				try
				{
					// Because the connection was opened above, Fill leaves it open instead of
					// closing it after reading.
					using (var adapter = new SqlDataAdapter(cmd))
					{
						var ds = new DataSet();
						adapter.Fill(ds);
						// The statement returns a single result set, so only the first table is
						// read.
						var table = ds.Tables[0];
						foreach (DataRow row in table.Rows)
						{
							var dataObject = FindDataObjectUsingDataRow(row);
							// A row whose Id is not in the lookup throws, and the catch below
							// turns it into a failed result; objects mapped before that row keep
							// their new values.
							if(dataObject == null) throw new Exception("Value not found when mapping results");
							FillObjectFromDataRow(row, dataObject);
						}
					}
					// Success is reported even when no rows matched, in which case all objects are
					// left untouched.
					operationResult = new DatabaseOperationResult(true, null, "");
				}
				catch (Exception ex)
				{
					// The failure result carries the exception and the SQL text that was run.
					operationResult = new DatabaseOperationResult(false, ex, sql);
				}
			}
			return operationResult;
		}

		private I_1099_NEC FindDataObjectUsingDataRow(DataRow row)
		{
			// The unbox to long needs the Id column to come back as bigint; any other type throws
			// InvalidCastException, which ExecuteData catches.
			long rowId = (long)row["Id"];

			if (_IdDataObjectDict.ContainsKey(rowId))
			{
				return _IdDataObjectDict[rowId];
			}
			else
			{
				return null;
			}
		}

		private void FillObjectFromDataRow(DataRow row, I_1099_NEC dataObject)
		{
			// Uses the cached table type columns so only fields that the SELECT actually returned
			// are read; a field missing from the table type keeps its current value on the object.
			var columnNames = GetTableParameterColumnNames("Forms2026", "1099-NEC_tbl");
			HashSet<string> columnNameSet = new HashSet<string>();
			foreach (var columnName in columnNames)
			{
				columnNameSet.Add(columnName);
			}
			// Id is copied from the row even though the lookup already matched it, so the object's
			// Id always ends equal to the stored one.
			dataObject.Id = (long)row["Id"];
			// The TIN read needs both the plain and _enc columns in the result, which GetSelectSql
			// adds together.
			if(columnNameSet.Contains("PAYERS_TIN_") ) 
			{
				if (_decrypt != null)
				{
					// A non-blank plain value wins, so rows written while no encryption was set
					// still read back; a row with an empty plain column, as written under
					// encryption, goes through _decrypt on its _enc value.
					if (!string.IsNullOrWhiteSpace(row.Field<string>("PAYERS_TIN_")))
					{
						dataObject.PAYERS_TIN_ = row.Field<string>("PAYERS_TIN_");
					}
					else
					{
						dataObject.PAYERS_TIN_ = _decrypt.Invoke(row.Field<string>("PAYERS_TIN__enc"));
					}
				}
				else
				{
					// Without _decrypt the plain column is taken as is, so a row written with
					// encryption reads back as an empty string.
					dataObject.PAYERS_TIN_ = row.Field<string>("PAYERS_TIN_");
				}
			}
			// Each remaining field is copied only if its column is in the table type; Field<T>
			// turns DBNull into null for these reference and nullable types.
			if(columnNameSet.Contains("PAYERS_firstname_") ) dataObject.PAYERS_firstname_ =  row.Field<string>("PAYERS_firstname_"); 
			if(columnNameSet.Contains("PAYERS_lastname_") ) dataObject.PAYERS_lastname_ =  row.Field<string>("PAYERS_lastname_"); 
			if(columnNameSet.Contains("PAYERS_name_1_") ) dataObject.PAYERS_name_1_ =  row.Field<string>("PAYERS_name_1_"); 
			if(columnNameSet.Contains("PAYERS_street_address_1_") ) dataObject.PAYERS_street_address_1_ =  row.Field<string>("PAYERS_street_address_1_"); 
			if(columnNameSet.Contains("PAYERS_street_address_2_") ) dataObject.PAYERS_street_address_2_ =  row.Field<string>("PAYERS_street_address_2_"); 
			if(columnNameSet.Contains("PAYERS_city_") ) dataObject.PAYERS_city_ =  row.Field<string>("PAYERS_city_"); 
			if(columnNameSet.Contains("PAYERS_state_") ) dataObject.PAYERS_state_ =  row.Field<string>("PAYERS_state_"); 
			if(columnNameSet.Contains("PAYERS_ZIP_code_") ) dataObject.PAYERS_ZIP_code_ =  row.Field<string>("PAYERS_ZIP_code_"); 
			if(columnNameSet.Contains("PAYERS_country_") ) dataObject.PAYERS_country_ =  row.Field<string>("PAYERS_country_"); 
			if(columnNameSet.Contains("PAYERS_telephone_no_") ) dataObject.PAYERS_telephone_no_ =  row.Field<string>("PAYERS_telephone_no_"); 
			if(columnNameSet.Contains("Payer_email_") ) dataObject.Payer_email_ =  row.Field<string>("Payer_email_"); 
			if(columnNameSet.Contains("PAYERS_contact_name_") ) dataObject.PAYERS_contact_name_ =  row.Field<string>("PAYERS_contact_name_"); 
			if(columnNameSet.Contains("RECIPIENTS_TIN_") ) 
			{
				if (_decrypt != null)
				{
					if (!string.IsNullOrWhiteSpace(row.Field<string>("RECIPIENTS_TIN_")))
					{
						dataObject.RECIPIENTS_TIN_ = row.Field<string>("RECIPIENTS_TIN_");
					}
					else
					{
						dataObject.RECIPIENTS_TIN_ = _decrypt.Invoke(row.Field<string>("RECIPIENTS_TIN__enc"));
					}
				}
				else
				{
					dataObject.RECIPIENTS_TIN_ = row.Field<string>("RECIPIENTS_TIN_");
				}
			}
			if(columnNameSet.Contains("RECIPIENTS_first_name_") ) dataObject.RECIPIENTS_first_name_ =  row.Field<string>("RECIPIENTS_first_name_"); 
			if(columnNameSet.Contains("RECIPIENTS_middle_") ) dataObject.RECIPIENTS_middle_ =  row.Field<string>("RECIPIENTS_middle_"); 
			if(columnNameSet.Contains("RECIPIENTS_last_name_") ) dataObject.RECIPIENTS_last_name_ =  row.Field<string>("RECIPIENTS_last_name_"); 
			if(columnNameSet.Contains("RECIPIENTS_suffix_") ) dataObject.RECIPIENTS_suffix_ =  row.Field<string>("RECIPIENTS_suffix_"); 
			if(columnNameSet.Contains("RECIPIENTS_businessname_") ) dataObject.RECIPIENTS_businessname_ =  row.Field<string>("RECIPIENTS_businessname_"); 
			if(columnNameSet.Contains("RECIPIENTS_street_address_1_") ) dataObject.RECIPIENTS_street_address_1_ =  row.Field<string>("RECIPIENTS_street_address_1_"); 
			if(columnNameSet.Contains("RECIPIENTS_street_address_2_") ) dataObject.RECIPIENTS_street_address_2_ =  row.Field<string>("RECIPIENTS_street_address_2_"); 
			if(columnNameSet.Contains("RECIPIENTS_city_") ) dataObject.RECIPIENTS_city_ =  row.Field<string>("RECIPIENTS_city_"); 
			if(columnNameSet.Contains("RECIPIENTS_state_") ) dataObject.RECIPIENTS_state_ =  row.Field<string>("RECIPIENTS_state_"); 
			if(columnNameSet.Contains("RECIPIENTS_country_") ) dataObject.RECIPIENTS_country_ =  row.Field<string>("RECIPIENTS_country_"); 
			if(columnNameSet.Contains("RECIPIENTS_ZIP_") ) dataObject.RECIPIENTS_ZIP_ =  row.Field<string>("RECIPIENTS_ZIP_"); 
			if(columnNameSet.Contains("Recipient_phone_") ) dataObject.Recipient_phone_ =  row.Field<string>("Recipient_phone_"); 
			if(columnNameSet.Contains("Recipient_email_") ) dataObject.Recipient_email_ =  row.Field<string>("Recipient_email_"); 
			// Money fields are read as nullable decimal, which needs the column to come back as a
			// numeric type; a text column would throw on the cast.
			if(columnNameSet.Contains("Nonemployee_compensation_") ) dataObject.Nonemployee_compensation_ =  row.Field<decimal?>("Nonemployee_compensation_"); 
			if(columnNameSet.Contains("Tip_amount_") ) dataObject.Tip_amount_ =  row.Field<decimal?>("Tip_amount_"); 
			if(columnNameSet.Contains("TTOC_1_") ) dataObject.TTOC_1_ =  row.Field<string>("TTOC_1_"); 
			if(columnNameSet.Contains("TTOC_2_") ) dataObject.TTOC_2_ =  row.Field<string>("TTOC_2_"); 
			if(columnNameSet.Contains("Overtime_amount_") ) dataObject.Overtime_amount_ =  row.Field<decimal?>("Overtime_amount_"); 
			// Flags are read as nullable bool, so these columns must come back as bit values.
			if(columnNameSet.Contains("Payer_sales_5000_more") ) dataObject.Payer_sales_5000_more =  row.Field<bool?>("Payer_sales_5000_more"); 
			if(columnNameSet.Contains("Excess_goldenparachute_payments_") ) dataObject.Excess_goldenparachute_payments_ =  row.Field<decimal?>("Excess_goldenparachute_payments_"); 
			if(columnNameSet.Contains("Federal_tax_withheld_") ) dataObject.Federal_tax_withheld_ =  row.Field<decimal?>("Federal_tax_withheld_"); 
			if(columnNameSet.Contains("State_filing_a_") ) dataObject.State_filing_a_ =  row.Field<bool?>("State_filing_a_"); 
			if(columnNameSet.Contains("State_tax_withheld_A_") ) dataObject.State_tax_withheld_A_ =  row.Field<decimal?>("State_tax_withheld_A_"); 
			if(columnNameSet.Contains("StatePayers_state_a1_") ) dataObject.StatePayers_state_a1_ =  row.Field<string>("StatePayers_state_a1_"); 
			if(columnNameSet.Contains("StatePayers_state_no_A_") ) dataObject.StatePayers_state_no_A_ =  row.Field<string>("StatePayers_state_no_A_"); 
			if(columnNameSet.Contains("State_income_A_") ) dataObject.State_income_A_ =  row.Field<decimal?>("State_income_A_"); 
			if(columnNameSet.Contains("State_filing_b_") ) dataObject.State_filing_b_ =  row.Field<bool?>("State_filing_b_"); 
			if(columnNameSet.Contains("State_tax_withheld_B_") ) dataObject.State_tax_withheld_B_ =  row.Field<decimal?>("State_tax_withheld_B_"); 
			if(columnNameSet.Contains("StatePayers_state_b1_") ) dataObject.StatePayers_state_b1_ =  row.Field<string>("StatePayers_state_b1_"); 
			if(columnNameSet.Contains("StatePayers_state_no_B_") ) dataObject.StatePayers_state_no_B_ =  row.Field<string>("StatePayers_state_no_B_"); 
			if(columnNameSet.Contains("State_income_B_") ) dataObject.State_income_B_ =  row.Field<decimal?>("State_income_B_"); 
			if(columnNameSet.Contains("Account_number_") ) dataObject.Account_number_ =  row.Field<string>("Account_number_"); 
			if(columnNameSet.Contains("_2nd_TIN_not_") ) dataObject._2nd_TIN_not_ =  row.Field<bool?>("_2nd_TIN_not_"); 
			if(columnNameSet.Contains("CORRECTED_") ) dataObject.CORRECTED_ =  row.Field<bool?>("CORRECTED_"); 
			if(columnNameSet.Contains("VOID_") ) dataObject.VOID_ =  row.Field<bool?>("VOID_"); 

		}

		private DatabaseOperationResult ExecuteSql(List<I_1099_NEC> dataItems, string sql, SqlConnection connection, SqlTransaction transaction)
		{
			// Same open-if-closed rule as ExecuteData; the connection is not closed after the
			// command.
			if (connection.State == ConnectionState.Closed) {connection.Open();}

			DatabaseOperationResult operationResult;
			using (var cmd = new SqlCommand())
			{
				if(transaction != null) cmd.Transaction = transaction;
				cmd.Connection = connection;
				cmd.CommandType = CommandType.Text;
				cmd.CommandText = sql;

				// Building the table happens before the try, so an exception raised while filling
				// it propagates to the caller instead of becoming a failed result.
				var dt1 = GetDataIntoTableValue(dataItems);
				SqlParameter rows = new SqlParameter("@rows", SqlDbType.Structured);
				rows.Value = dt1;
				rows.TypeName = "Forms2026.1099-NEC_tbl";
				cmd.Parameters.Add(rows);

				try
				{
					// The affected row count is discarded, so a statement that touches no rows
					// still counts as success.
					cmd.ExecuteNonQuery();
					operationResult = new DatabaseOperationResult(true, null, "");
				}
				catch (Exception ex)
				{
					// SQL errors, such as constraint violations, are caught and returned as a
					// failed result instead of thrown.
					operationResult = new DatabaseOperationResult(false, ex, sql);
				}
			}
			return operationResult;
		}

		DataTable GetDataIntoTableValue(List<I_1099_NEC> dataItems)
		{
			
			// Columns added by name only are string columns, so every value set below is held as
			// text in this table.
			var dt = new DataTable();
			var columnNames = GetTableParameterColumnNames("Forms2026", "1099-NEC_tbl");
			HashSet<string> columnNameSet = new HashSet<string>();
			foreach (var columnName in columnNames)
			{
				// Adding columns in the cached order keeps the positional match with the server's
				// table type.
				dt.Columns.Add(columnName);
				columnNameSet.Add(columnName);
			}

			foreach (var dataObject in dataItems)
			{
				// A new row starts with every column DBNull, so table type columns not set below
				// are sent as NULL.
				DataRow row = dt.NewRow();
				row["Id"] = dataObject.Id;
				// The _enc column is written whenever the plain TIN column exists, so the table
				// type must contain both or the indexer throws ArgumentException.
				if(columnNameSet.Contains("PAYERS_TIN_") )
                {
					// With _encrypt set, the plain column gets an empty string and only the
					// delegate's output is sent; without it, the plain value goes out and _enc is
					// emptied, so the column not in use is always overwritten on update.
					if (_encrypt != null)
					{
						row["PAYERS_TIN_"] = string.Empty;
						row["PAYERS_TIN__enc"] = _encrypt.Invoke(dataObject.PAYERS_TIN_);
					}
					else
					{
						row["PAYERS_TIN_"] = dataObject.PAYERS_TIN_;
						row["PAYERS_TIN__enc"] = string.Empty;
					}

				}
				if(columnNameSet.Contains("RECIPIENTS_TIN_") )
                {
					if (_encrypt != null)
					{
						row["RECIPIENTS_TIN_"] = string.Empty;
						row["RECIPIENTS_TIN__enc"] = _encrypt.Invoke(dataObject.RECIPIENTS_TIN_);
					}
					else
					{
						row["RECIPIENTS_TIN_"] = dataObject.RECIPIENTS_TIN_;
						row["RECIPIENTS_TIN__enc"] = string.Empty;
					}

				}
				// Null references become DBNull so they are sent as NULL rather than as empty
				// text.
				if(columnNameSet.Contains("RECIPIENTS_street_address_1_") ) row["RECIPIENTS_street_address_1_"] = (object)dataObject.RECIPIENTS_street_address_1_ ?? DBNull.Value;;
				if(columnNameSet.Contains("RECIPIENTS_street_address_2_") ) row["RECIPIENTS_street_address_2_"] = (object)dataObject.RECIPIENTS_street_address_2_ ?? DBNull.Value;;
				if(columnNameSet.Contains("Account_number_") ) row["Account_number_"] = (object)dataObject.Account_number_ ?? DBNull.Value;;
				if(columnNameSet.Contains("_2nd_TIN_not_") ) row["_2nd_TIN_not_"] = (object)dataObject._2nd_TIN_not_ ?? DBNull.Value;;
				if(columnNameSet.Contains("VOID_") ) row["VOID_"] = (object)dataObject.VOID_ ?? DBNull.Value;;
				if(columnNameSet.Contains("CORRECTED_") ) row["CORRECTED_"] = (object)dataObject.CORRECTED_ ?? DBNull.Value;;
				// Decimals are formatted with the invariant culture, so 1234.5 becomes "1234.5"
				// even under a culture that writes "1234,5", keeping the text readable as a
				// number.
				if(columnNameSet.Contains("Nonemployee_compensation_") ) row["Nonemployee_compensation_"] = (object)dataObject.Nonemployee_compensation_?.ToString(CultureInfo.InvariantCulture) ?? DBNull.Value;;
				if(columnNameSet.Contains("Federal_tax_withheld_") ) row["Federal_tax_withheld_"] = (object)dataObject.Federal_tax_withheld_?.ToString(CultureInfo.InvariantCulture) ?? DBNull.Value;;
				if(columnNameSet.Contains("State_tax_withheld_A_") ) row["State_tax_withheld_A_"] = (object)dataObject.State_tax_withheld_A_?.ToString(CultureInfo.InvariantCulture) ?? DBNull.Value;;
				if(columnNameSet.Contains("State_tax_withheld_B_") ) row["State_tax_withheld_B_"] = (object)dataObject.State_tax_withheld_B_?.ToString(CultureInfo.InvariantCulture) ?? DBNull.Value;;
				if(columnNameSet.Contains("StatePayers_state_a1_") ) row["StatePayers_state_a1_"] = (object)dataObject.StatePayers_state_a1_ ?? DBNull.Value;;
				if(columnNameSet.Contains("StatePayers_state_no_A_") ) row["StatePayers_state_no_A_"] = (object)dataObject.StatePayers_state_no_A_ ?? DBNull.Value;;
				if(columnNameSet.Contains("StatePayers_state_no_B_") ) row["StatePayers_state_no_B_"] = (object)dataObject.StatePayers_state_no_B_ ?? DBNull.Value;;
				if(columnNameSet.Contains("State_income_A_") ) row["State_income_A_"] = (object)dataObject.State_income_A_?.ToString(CultureInfo.InvariantCulture) ?? DBNull.Value;;
				if(columnNameSet.Contains("State_income_B_") ) row["State_income_B_"] = (object)dataObject.State_income_B_?.ToString(CultureInfo.InvariantCulture) ?? DBNull.Value;;
				if(columnNameSet.Contains("StatePayers_state_b1_") ) row["StatePayers_state_b1_"] = (object)dataObject.StatePayers_state_b1_ ?? DBNull.Value;;
				if(columnNameSet.Contains("PAYERS_name_1_") ) row["PAYERS_name_1_"] = (object)dataObject.PAYERS_name_1_ ?? DBNull.Value;;
				if(columnNameSet.Contains("PAYERS_street_address_1_") ) row["PAYERS_street_address_1_"] = (object)dataObject.PAYERS_street_address_1_ ?? DBNull.Value;;
				if(columnNameSet.Contains("PAYERS_street_address_2_") ) row["PAYERS_street_address_2_"] = (object)dataObject.PAYERS_street_address_2_ ?? DBNull.Value;;
				if(columnNameSet.Contains("PAYERS_telephone_no_") ) row["PAYERS_telephone_no_"] = (object)dataObject.PAYERS_telephone_no_ ?? DBNull.Value;;
				if(columnNameSet.Contains("Recipient_email_") ) row["Recipient_email_"] = (object)dataObject.Recipient_email_ ?? DBNull.Value;;
				if(columnNameSet.Contains("Recipient_phone_") ) row["Recipient_phone_"] = (object)dataObject.Recipient_phone_ ?? DBNull.Value;;
				if(columnNameSet.Contains("PAYERS_city_") ) row["PAYERS_city_"] = (object)dataObject.PAYERS_city_ ?? DBNull.Value;;
				if(columnNameSet.Contains("PAYERS_state_") ) row["PAYERS_state_"] = (object)dataObject.PAYERS_state_ ?? DBNull.Value;;
				if(columnNameSet.Contains("PAYERS_ZIP_code_") ) row["PAYERS_ZIP_code_"] = (object)dataObject.PAYERS_ZIP_code_ ?? DBNull.Value;;
				if(columnNameSet.Contains("RECIPIENTS_state_") ) row["RECIPIENTS_state_"] = (object)dataObject.RECIPIENTS_state_ ?? DBNull.Value;;
				if(columnNameSet.Contains("RECIPIENTS_city_") ) row["RECIPIENTS_city_"] = (object)dataObject.RECIPIENTS_city_ ?? DBNull.Value;;
				if(columnNameSet.Contains("RECIPIENTS_country_") ) row["RECIPIENTS_country_"] = (object)dataObject.RECIPIENTS_country_ ?? DBNull.Value;;
				if(columnNameSet.Contains("RECIPIENTS_ZIP_") ) row["RECIPIENTS_ZIP_"] = (object)dataObject.RECIPIENTS_ZIP_ ?? DBNull.Value;;
				if(columnNameSet.Contains("PAYERS_country_") ) row["PAYERS_country_"] = (object)dataObject.PAYERS_country_ ?? DBNull.Value;;
				if(columnNameSet.Contains("Payer_email_") ) row["Payer_email_"] = (object)dataObject.Payer_email_ ?? DBNull.Value;;
				if(columnNameSet.Contains("RECIPIENTS_last_name_") ) row["RECIPIENTS_last_name_"] = (object)dataObject.RECIPIENTS_last_name_ ?? DBNull.Value;;
				if(columnNameSet.Contains("RECIPIENTS_first_name_") ) row["RECIPIENTS_first_name_"] = (object)dataObject.RECIPIENTS_first_name_ ?? DBNull.Value;;
				if(columnNameSet.Contains("Payer_sales_5000_more") ) row["Payer_sales_5000_more"] = (object)dataObject.Payer_sales_5000_more ?? DBNull.Value;;
				if(columnNameSet.Contains("State_filing_b_") ) row["State_filing_b_"] = (object)dataObject.State_filing_b_ ?? DBNull.Value;;
				if(columnNameSet.Contains("State_filing_a_") ) row["State_filing_a_"] = (object)dataObject.State_filing_a_ ?? DBNull.Value;;
				if(columnNameSet.Contains("Excess_goldenparachute_payments_") ) row["Excess_goldenparachute_payments_"] = (object)dataObject.Excess_goldenparachute_payments_?.ToString(CultureInfo.InvariantCulture) ?? DBNull.Value;;
				if(columnNameSet.Contains("Tip_amount_") ) row["Tip_amount_"] = (object)dataObject.Tip_amount_?.ToString(CultureInfo.InvariantCulture) ?? DBNull.Value;;
				if(columnNameSet.Contains("Overtime_amount_") ) row["Overtime_amount_"] = (object)dataObject.Overtime_amount_?.ToString(CultureInfo.InvariantCulture) ?? DBNull.Value;;
				if(columnNameSet.Contains("PAYERS_contact_name_") ) row["PAYERS_contact_name_"] = (object)dataObject.PAYERS_contact_name_ ?? DBNull.Value;;
				if(columnNameSet.Contains("RECIPIENTS_suffix_") ) row["RECIPIENTS_suffix_"] = (object)dataObject.RECIPIENTS_suffix_ ?? DBNull.Value;;
				if(columnNameSet.Contains("RECIPIENTS_middle_") ) row["RECIPIENTS_middle_"] = (object)dataObject.RECIPIENTS_middle_ ?? DBNull.Value;;
				if(columnNameSet.Contains("RECIPIENTS_businessname_") ) row["RECIPIENTS_businessname_"] = (object)dataObject.RECIPIENTS_businessname_ ?? DBNull.Value;;
				if(columnNameSet.Contains("PAYERS_lastname_") ) row["PAYERS_lastname_"] = (object)dataObject.PAYERS_lastname_ ?? DBNull.Value;;
				if(columnNameSet.Contains("PAYERS_firstname_") ) row["PAYERS_firstname_"] = (object)dataObject.PAYERS_firstname_ ?? DBNull.Value;;
				if(columnNameSet.Contains("TTOC_1_") ) row["TTOC_1_"] = (object)dataObject.TTOC_1_ ?? DBNull.Value;;
				if(columnNameSet.Contains("TTOC_2_") ) row["TTOC_2_"] = (object)dataObject.TTOC_2_ ?? DBNull.Value;;
				// Rows are appended in input order; the order carries no meaning for the
				// statements, which join on Id.
				dt.Rows.Add(row);
			}

			return dt;
		}

		string GetInsertSql()
        {
            var columnNames = GetTableParameterColumnNames("Forms2026", "1099-NEC_tbl");
			HashSet<string> columnNameSet = new HashSet<string>();
			foreach (var columnName in columnNames)
			{
				columnNameSet.Add(columnName);
			}

			var sql1 = "INSERT INTO [Forms2026].[1099-NEC] (";
			var sql3 = ") SELECT ";
			// Id always comes from the item rather than being generated, and because it is listed
			// first the trailing-comma trim always has a separator to cut.
			sql1 += "[Id], ";
			sql3 += "[Id], ";
			if(columnNameSet.Contains("PAYERS_TIN_") ) 
			{
				sql1 += "[PAYERS_TIN_], ";
				sql3 += "[PAYERS_TIN_], ";
				// The encrypted companion column is listed whenever the plain TIN is, matching how
				// GetDataIntoTableValue fills both.
				sql1 += "[PAYERS_TIN__enc], ";
				sql3 += "[PAYERS_TIN__enc], ";
			}
			if (columnNameSet.Contains("RECIPIENTS_TIN_"))
			{
				sql1 += "[RECIPIENTS_TIN_], ";
				sql3 += "[RECIPIENTS_TIN_], ";
				sql1 += "[RECIPIENTS_TIN__enc], ";
				sql3 += "[RECIPIENTS_TIN__enc], ";
			}
			// Only names checked here are inserted; a table type column outside this list is sent
			// in @rows but not used by the statement.
			if (columnNameSet.Contains("RECIPIENTS_street_address_1_")) { sql1 += "[RECIPIENTS_street_address_1_], "; sql3 += "[RECIPIENTS_street_address_1_], "; }
			if (columnNameSet.Contains("RECIPIENTS_street_address_2_")) { sql1 += "[RECIPIENTS_street_address_2_], "; sql3 += "[RECIPIENTS_street_address_2_], "; }
			if (columnNameSet.Contains("Account_number_")) { sql1 += "[Account_number_], "; sql3 += "[Account_number_], "; }
			if (columnNameSet.Contains("_2nd_TIN_not_")) { sql1 += "[_2nd_TIN_not_], "; sql3 += "[_2nd_TIN_not_], "; }
			if (columnNameSet.Contains("VOID_")) { sql1 += "[VOID_], "; sql3 += "[VOID_], "; }
			if (columnNameSet.Contains("CORRECTED_")) { sql1 += "[CORRECTED_], "; sql3 += "[CORRECTED_], "; }
			if (columnNameSet.Contains("Nonemployee_compensation_")) { sql1 += "[Nonemployee_compensation_], "; sql3 += "[Nonemployee_compensation_], "; }
			if (columnNameSet.Contains("Federal_tax_withheld_")) { sql1 += "[Federal_tax_withheld_], "; sql3 += "[Federal_tax_withheld_], "; }
			if (columnNameSet.Contains("State_tax_withheld_A_")) { sql1 += "[State_tax_withheld_A_], "; sql3 += "[State_tax_withheld_A_], "; }
			if (columnNameSet.Contains("State_tax_withheld_B_")) { sql1 += "[State_tax_withheld_B_], "; sql3 += "[State_tax_withheld_B_], "; }
			if (columnNameSet.Contains("StatePayers_state_a1_")) { sql1 += "[StatePayers_state_a1_], "; sql3 += "[StatePayers_state_a1_], "; }
			if (columnNameSet.Contains("StatePayers_state_no_A_")) { sql1 += "[StatePayers_state_no_A_], "; sql3 += "[StatePayers_state_no_A_], "; }
			if (columnNameSet.Contains("StatePayers_state_no_B_")) { sql1 += "[StatePayers_state_no_B_], "; sql3 += "[StatePayers_state_no_B_], "; }
			if (columnNameSet.Contains("State_income_A_")) { sql1 += "[State_income_A_], "; sql3 += "[State_income_A_], "; }
			if (columnNameSet.Contains("State_income_B_")) { sql1 += "[State_income_B_], "; sql3 += "[State_income_B_], "; }
			if (columnNameSet.Contains("StatePayers_state_b1_")) { sql1 += "[StatePayers_state_b1_], "; sql3 += "[StatePayers_state_b1_], "; }
			if (columnNameSet.Contains("PAYERS_name_1_")) { sql1 += "[PAYERS_name_1_], "; sql3 += "[PAYERS_name_1_], "; }
			if (columnNameSet.Contains("PAYERS_street_address_1_")) { sql1 += "[PAYERS_street_address_1_], "; sql3 += "[PAYERS_street_address_1_], "; }
			if (columnNameSet.Contains("PAYERS_street_address_2_")) { sql1 += "[PAYERS_street_address_2_], "; sql3 += "[PAYERS_street_address_2_], "; }
			if (columnNameSet.Contains("PAYERS_telephone_no_")) { sql1 += "[PAYERS_telephone_no_], "; sql3 += "[PAYERS_telephone_no_], "; }
			if (columnNameSet.Contains("Recipient_email_")) { sql1 += "[Recipient_email_], "; sql3 += "[Recipient_email_], "; }
			if (columnNameSet.Contains("Recipient_phone_")) { sql1 += "[Recipient_phone_], "; sql3 += "[Recipient_phone_], "; }
			if (columnNameSet.Contains("PAYERS_city_")) { sql1 += "[PAYERS_city_], "; sql3 += "[PAYERS_city_], "; }
			if (columnNameSet.Contains("PAYERS_state_")) { sql1 += "[PAYERS_state_], "; sql3 += "[PAYERS_state_], "; }
			if (columnNameSet.Contains("PAYERS_ZIP_code_")) { sql1 += "[PAYERS_ZIP_code_], "; sql3 += "[PAYERS_ZIP_code_], "; }
			if (columnNameSet.Contains("RECIPIENTS_state_")) { sql1 += "[RECIPIENTS_state_], "; sql3 += "[RECIPIENTS_state_], "; }
			if (columnNameSet.Contains("RECIPIENTS_city_")) { sql1 += "[RECIPIENTS_city_], "; sql3 += "[RECIPIENTS_city_], "; }
			if (columnNameSet.Contains("RECIPIENTS_country_")) { sql1 += "[RECIPIENTS_country_], "; sql3 += "[RECIPIENTS_country_], "; }
			if (columnNameSet.Contains("RECIPIENTS_ZIP_")) { sql1 += "[RECIPIENTS_ZIP_], "; sql3 += "[RECIPIENTS_ZIP_], "; }
			if (columnNameSet.Contains("PAYERS_country_")) { sql1 += "[PAYERS_country_], "; sql3 += "[PAYERS_country_], "; }
			if (columnNameSet.Contains("Payer_email_")) { sql1 += "[Payer_email_], "; sql3 += "[Payer_email_], "; }
			if (columnNameSet.Contains("RECIPIENTS_last_name_")) { sql1 += "[RECIPIENTS_last_name_], "; sql3 += "[RECIPIENTS_last_name_], "; }
			if (columnNameSet.Contains("RECIPIENTS_first_name_")) { sql1 += "[RECIPIENTS_first_name_], "; sql3 += "[RECIPIENTS_first_name_], "; }
			if (columnNameSet.Contains("Payer_sales_5000_more")) { sql1 += "[Payer_sales_5000_more], "; sql3 += "[Payer_sales_5000_more], "; }
			if (columnNameSet.Contains("State_filing_b_")) { sql1 += "[State_filing_b_], "; sql3 += "[State_filing_b_], "; }
			if (columnNameSet.Contains("State_filing_a_")) { sql1 += "[State_filing_a_], "; sql3 += "[State_filing_a_], "; }
			if (columnNameSet.Contains("Excess_goldenparachute_payments_")) { sql1 += "[Excess_goldenparachute_payments_], "; sql3 += "[Excess_goldenparachute_payments_], "; }
			if (columnNameSet.Contains("Tip_amount_")) { sql1 += "[Tip_amount_], "; sql3 += "[Tip_amount_], "; }
			if (columnNameSet.Contains("Overtime_amount_")) { sql1 += "[Overtime_amount_], "; sql3 += "[Overtime_amount_], "; }
			if (columnNameSet.Contains("PAYERS_contact_name_")) { sql1 += "[PAYERS_contact_name_], "; sql3 += "[PAYERS_contact_name_], "; }
			if (columnNameSet.Contains("RECIPIENTS_suffix_")) { sql1 += "[RECIPIENTS_suffix_], "; sql3 += "[RECIPIENTS_suffix_], "; }
			if (columnNameSet.Contains("RECIPIENTS_middle_")) { sql1 += "[RECIPIENTS_middle_], "; sql3 += "[RECIPIENTS_middle_], "; }
			if (columnNameSet.Contains("RECIPIENTS_businessname_")) { sql1 += "[RECIPIENTS_businessname_], "; sql3 += "[RECIPIENTS_businessname_], "; }
			if (columnNameSet.Contains("PAYERS_lastname_")) { sql1 += "[PAYERS_lastname_], "; sql3 += "[PAYERS_lastname_], "; }
			if (columnNameSet.Contains("PAYERS_firstname_")) { sql1 += "[PAYERS_firstname_], "; sql3 += "[PAYERS_firstname_], "; }
			if (columnNameSet.Contains("TTOC_1_")) { sql1 += "[TTOC_1_], "; sql3 += "[TTOC_1_], "; }
			if (columnNameSet.Contains("TTOC_2_")) { sql1 += "[TTOC_2_], "; sql3 += "[TTOC_2_], "; }

			//Get rid of last comma and space
			sql1 = sql1.Substring(0, sql1.Length - 2);
			// Each part ends with ", ", so dropping two characters removes the final separator
			// from both lists.
			sql3 = sql3.Substring(0, sql3.Length - 2);

			// The space before FROM is added here because sql3 ends at the last column name.
			string sql = sql1 + sql3 + " FROM @rows";
			return sql;
        }

		string GetUpdateSql()
		{
			var columnNames = GetTableParameterColumnNames("Forms2026", "1099-NEC_tbl");
			HashSet<string> columnNameSet = new HashSet<string>();
			foreach (var columnName in columnNames)
			{
				columnNameSet.Add(columnName);
			}

			// The leading space in sql2 separates it from the trimmed SET list, and sql3 follows
			// its trailing space.
			var sql2 = " FROM [Forms2026].[1099-NEC] a INNER JOIN @rows b ";
			var sql3 = "ON a.[Id] = b.Id";

			var sql4 = "UPDATE a SET ";
			// Both TIN columns are overwritten together, mirroring how GetDataIntoTableValue
			// always fills both.
			if(columnNameSet.Contains("PAYERS_TIN_") ) 
			{
				sql4 += "a.[PAYERS_TIN_] = b.[PAYERS_TIN_], ";
				sql4 += "a.[PAYERS_TIN__enc] = b.[PAYERS_TIN__enc], ";
			}
			if (columnNameSet.Contains("RECIPIENTS_TIN_"))
			{
				sql4 += "a.[RECIPIENTS_TIN_] = b.[RECIPIENTS_TIN_], ";
				sql4 += "a.[RECIPIENTS_TIN__enc] = b.[RECIPIENTS_TIN__enc], ";
			}
			if (columnNameSet.Contains("RECIPIENTS_street_address_1_")) { sql4 += "a.[RECIPIENTS_street_address_1_] = b.[RECIPIENTS_street_address_1_], "; }
			if (columnNameSet.Contains("RECIPIENTS_street_address_2_")) { sql4 += "a.[RECIPIENTS_street_address_2_] = b.[RECIPIENTS_street_address_2_], "; }
			if (columnNameSet.Contains("Account_number_")) { sql4 += "a.[Account_number_] = b.[Account_number_], "; }
			if (columnNameSet.Contains("_2nd_TIN_not_")) { sql4 += "a.[_2nd_TIN_not_] = b.[_2nd_TIN_not_], "; }
			if (columnNameSet.Contains("VOID_")) { sql4 += "a.[VOID_] = b.[VOID_], "; }
			if (columnNameSet.Contains("CORRECTED_")) { sql4 += "a.[CORRECTED_] = b.[CORRECTED_], "; }
			if (columnNameSet.Contains("Nonemployee_compensation_")) { sql4 += "a.[Nonemployee_compensation_] = b.[Nonemployee_compensation_], "; }
			if (columnNameSet.Contains("Federal_tax_withheld_")) { sql4 += "a.[Federal_tax_withheld_] = b.[Federal_tax_withheld_], "; }
			if (columnNameSet.Contains("State_tax_withheld_A_")) { sql4 += "a.[State_tax_withheld_A_] = b.[State_tax_withheld_A_], "; }
			if (columnNameSet.Contains("State_tax_withheld_B_")) { sql4 += "a.[State_tax_withheld_B_] = b.[State_tax_withheld_B_], "; }
			if (columnNameSet.Contains("StatePayers_state_a1_")) { sql4 += "a.[StatePayers_state_a1_] = b.[StatePayers_state_a1_], "; }
			if (columnNameSet.Contains("StatePayers_state_no_A_")) { sql4 += "a.[StatePayers_state_no_A_] = b.[StatePayers_state_no_A_], "; }
			if (columnNameSet.Contains("StatePayers_state_no_B_")) { sql4 += "a.[StatePayers_state_no_B_] = b.[StatePayers_state_no_B_], "; }
			if (columnNameSet.Contains("State_income_A_")) { sql4 += "a.[State_income_A_] = b.[State_income_A_], "; }
			if (columnNameSet.Contains("State_income_B_")) { sql4 += "a.[State_income_B_] = b.[State_income_B_], "; }
			if (columnNameSet.Contains("StatePayers_state_b1_")) { sql4 += "a.[StatePayers_state_b1_] = b.[StatePayers_state_b1_], "; }
			if (columnNameSet.Contains("PAYERS_name_1_")) { sql4 += "a.[PAYERS_name_1_] = b.[PAYERS_name_1_], "; }
			if (columnNameSet.Contains("PAYERS_street_address_1_")) { sql4 += "a.[PAYERS_street_address_1_] = b.[PAYERS_street_address_1_], "; }
			if (columnNameSet.Contains("PAYERS_street_address_2_")) { sql4 += "a.[PAYERS_street_address_2_] = b.[PAYERS_street_address_2_], "; }
			if (columnNameSet.Contains("PAYERS_telephone_no_")) { sql4 += "a.[PAYERS_telephone_no_] = b.[PAYERS_telephone_no_], "; }
			if (columnNameSet.Contains("Recipient_email_")) { sql4 += "a.[Recipient_email_] = b.[Recipient_email_], "; }
			if (columnNameSet.Contains("Recipient_phone_")) { sql4 += "a.[Recipient_phone_] = b.[Recipient_phone_], "; }
			if (columnNameSet.Contains("PAYERS_city_")) { sql4 += "a.[PAYERS_city_] = b.[PAYERS_city_], "; }
			if (columnNameSet.Contains("PAYERS_state_")) { sql4 += "a.[PAYERS_state_] = b.[PAYERS_state_], "; }
			if (columnNameSet.Contains("PAYERS_ZIP_code_")) { sql4 += "a.[PAYERS_ZIP_code_] = b.[PAYERS_ZIP_code_], "; }
			if (columnNameSet.Contains("RECIPIENTS_state_")) { sql4 += "a.[RECIPIENTS_state_] = b.[RECIPIENTS_state_], "; }
			if (columnNameSet.Contains("RECIPIENTS_city_")) { sql4 += "a.[RECIPIENTS_city_] = b.[RECIPIENTS_city_], "; }
			if (columnNameSet.Contains("RECIPIENTS_country_")) { sql4 += "a.[RECIPIENTS_country_] = b.[RECIPIENTS_country_], "; }
			if (columnNameSet.Contains("RECIPIENTS_ZIP_")) { sql4 += "a.[RECIPIENTS_ZIP_] = b.[RECIPIENTS_ZIP_], "; }
			if (columnNameSet.Contains("PAYERS_country_")) { sql4 += "a.[PAYERS_country_] = b.[PAYERS_country_], "; }
			if (columnNameSet.Contains("Payer_email_")) { sql4 += "a.[Payer_email_] = b.[Payer_email_], "; }
			if (columnNameSet.Contains("RECIPIENTS_last_name_")) { sql4 += "a.[RECIPIENTS_last_name_] = b.[RECIPIENTS_last_name_], "; }
			if (columnNameSet.Contains("RECIPIENTS_first_name_")) { sql4 += "a.[RECIPIENTS_first_name_] = b.[RECIPIENTS_first_name_], "; }
			if (columnNameSet.Contains("Payer_sales_5000_more")) { sql4 += "a.[Payer_sales_5000_more] = b.[Payer_sales_5000_more], "; }
			if (columnNameSet.Contains("State_filing_b_")) { sql4 += "a.[State_filing_b_] = b.[State_filing_b_], "; }
			if (columnNameSet.Contains("State_filing_a_")) { sql4 += "a.[State_filing_a_] = b.[State_filing_a_], "; }
			if (columnNameSet.Contains("Excess_goldenparachute_payments_")) { sql4 += "a.[Excess_goldenparachute_payments_] = b.[Excess_goldenparachute_payments_], "; }
			if (columnNameSet.Contains("Tip_amount_")) { sql4 += "a.[Tip_amount_] = b.[Tip_amount_], "; }
			if (columnNameSet.Contains("Overtime_amount_")) { sql4 += "a.[Overtime_amount_] = b.[Overtime_amount_], "; }
			if (columnNameSet.Contains("PAYERS_contact_name_")) { sql4 += "a.[PAYERS_contact_name_] = b.[PAYERS_contact_name_], "; }
			if (columnNameSet.Contains("RECIPIENTS_suffix_")) { sql4 += "a.[RECIPIENTS_suffix_] = b.[RECIPIENTS_suffix_], "; }
			if (columnNameSet.Contains("RECIPIENTS_middle_")) { sql4 += "a.[RECIPIENTS_middle_] = b.[RECIPIENTS_middle_], "; }
			if (columnNameSet.Contains("RECIPIENTS_businessname_")) { sql4 += "a.[RECIPIENTS_businessname_] = b.[RECIPIENTS_businessname_], "; }
			if (columnNameSet.Contains("PAYERS_lastname_")) { sql4 += "a.[PAYERS_lastname_] = b.[PAYERS_lastname_], "; }
			if (columnNameSet.Contains("PAYERS_firstname_")) { sql4 += "a.[PAYERS_firstname_] = b.[PAYERS_firstname_], "; }
			if (columnNameSet.Contains("TTOC_1_")) { sql4 += "a.[TTOC_1_] = b.[TTOC_1_], "; }
			if (columnNameSet.Contains("TTOC_2_")) { sql4 += "a.[TTOC_2_] = b.[TTOC_2_], "; }
			//Get rid of last comma and space
			sql4 = sql4.Substring(0, sql4.Length - 2);

			// Assembled as the SET list, then FROM and JOIN, then the ON condition.
			string sql = sql4 + sql2 + sql3;
			return sql;
		}

		string GetSelectSql()
		{
			var columnNames = GetTableParameterColumnNames("Forms2026", "1099-NEC_tbl");
			HashSet<string> columnNameSet = new HashSet<string>();
			foreach (var columnName in columnNames)
			{
				columnNameSet.Add(columnName);
			}

			var sql2 = " FROM [Forms2026].[1099-NEC] a INNER JOIN @rows b ";
			var sql3 = "ON a.[Id] = b.Id";

			// Id is selected first because FindDataObjectUsingDataRow and FillObjectFromDataRow
			// both read it from every row.
			var sql4 = "SELECT a.[Id], ";
			// Column choice uses the same set checks as FillObjectFromDataRow, so every column
			// read there is present in the result.
			if(columnNameSet.Contains("PAYERS_TIN_") ) 
			{
				sql4 += "a.[PAYERS_TIN_], ";
				sql4 += "a.[PAYERS_TIN__enc], ";
			}
			if (columnNameSet.Contains("RECIPIENTS_TIN_"))
			{
				sql4 += "a.[RECIPIENTS_TIN_], ";
				sql4 += "a.[RECIPIENTS_TIN__enc], ";
			}
			if (columnNameSet.Contains("RECIPIENTS_street_address_1_")) { sql4 += "a.[RECIPIENTS_street_address_1_], "; }
			if (columnNameSet.Contains("RECIPIENTS_street_address_2_")) { sql4 += "a.[RECIPIENTS_street_address_2_], "; }
			if (columnNameSet.Contains("Account_number_")) { sql4 += "a.[Account_number_], "; }
			if (columnNameSet.Contains("_2nd_TIN_not_")) { sql4 += "a.[_2nd_TIN_not_], "; }
			if (columnNameSet.Contains("VOID_")) { sql4 += "a.[VOID_], "; }
			if (columnNameSet.Contains("CORRECTED_")) { sql4 += "a.[CORRECTED_], "; }
			if (columnNameSet.Contains("Nonemployee_compensation_")) { sql4 += "a.[Nonemployee_compensation_], "; }
			if (columnNameSet.Contains("Federal_tax_withheld_")) { sql4 += "a.[Federal_tax_withheld_], "; }
			if (columnNameSet.Contains("State_tax_withheld_A_")) { sql4 += "a.[State_tax_withheld_A_], "; }
			if (columnNameSet.Contains("State_tax_withheld_B_")) { sql4 += "a.[State_tax_withheld_B_], "; }
			if (columnNameSet.Contains("StatePayers_state_a1_")) { sql4 += "a.[StatePayers_state_a1_], "; }
			if (columnNameSet.Contains("StatePayers_state_no_A_")) { sql4 += "a.[StatePayers_state_no_A_], "; }
			if (columnNameSet.Contains("StatePayers_state_no_B_")) { sql4 += "a.[StatePayers_state_no_B_], "; }
			if (columnNameSet.Contains("State_income_A_")) { sql4 += "a.[State_income_A_], "; }
			if (columnNameSet.Contains("State_income_B_")) { sql4 += "a.[State_income_B_], "; }
			if (columnNameSet.Contains("StatePayers_state_b1_")) { sql4 += "a.[StatePayers_state_b1_], "; }
			if (columnNameSet.Contains("PAYERS_name_1_")) { sql4 += "a.[PAYERS_name_1_], "; }
			if (columnNameSet.Contains("PAYERS_street_address_1_")) { sql4 += "a.[PAYERS_street_address_1_], "; }
			if (columnNameSet.Contains("PAYERS_street_address_2_")) { sql4 += "a.[PAYERS_street_address_2_], "; }
			if (columnNameSet.Contains("PAYERS_telephone_no_")) { sql4 += "a.[PAYERS_telephone_no_], "; }
			if (columnNameSet.Contains("Recipient_email_")) { sql4 += "a.[Recipient_email_], "; }
			if (columnNameSet.Contains("Recipient_phone_")) { sql4 += "a.[Recipient_phone_], "; }
			if (columnNameSet.Contains("PAYERS_city_")) { sql4 += "a.[PAYERS_city_], "; }
			if (columnNameSet.Contains("PAYERS_state_")) { sql4 += "a.[PAYERS_state_], "; }
			if (columnNameSet.Contains("PAYERS_ZIP_code_")) { sql4 += "a.[PAYERS_ZIP_code_], "; }
			if (columnNameSet.Contains("RECIPIENTS_state_")) { sql4 += "a.[RECIPIENTS_state_], "; }
			if (columnNameSet.Contains("RECIPIENTS_city_")) { sql4 += "a.[RECIPIENTS_city_], "; }
			if (columnNameSet.Contains("RECIPIENTS_country_")) { sql4 += "a.[RECIPIENTS_country_], "; }
			if (columnNameSet.Contains("RECIPIENTS_ZIP_")) { sql4 += "a.[RECIPIENTS_ZIP_], "; }
			if (columnNameSet.Contains("PAYERS_country_")) { sql4 += "a.[PAYERS_country_], "; }
			if (columnNameSet.Contains("Payer_email_")) { sql4 += "a.[Payer_email_], "; }
			if (columnNameSet.Contains("RECIPIENTS_last_name_")) { sql4 += "a.[RECIPIENTS_last_name_], "; }
			if (columnNameSet.Contains("RECIPIENTS_first_name_")) { sql4 += "a.[RECIPIENTS_first_name_], "; }
			if (columnNameSet.Contains("Payer_sales_5000_more")) { sql4 += "a.[Payer_sales_5000_more], "; }
			if (columnNameSet.Contains("State_filing_b_")) { sql4 += "a.[State_filing_b_], "; }
			if (columnNameSet.Contains("State_filing_a_")) { sql4 += "a.[State_filing_a_], "; }
			if (columnNameSet.Contains("Excess_goldenparachute_payments_")) { sql4 += "a.[Excess_goldenparachute_payments_], "; }
			if (columnNameSet.Contains("Tip_amount_")) { sql4 += "a.[Tip_amount_], "; }
			if (columnNameSet.Contains("Overtime_amount_")) { sql4 += "a.[Overtime_amount_], "; }
			if (columnNameSet.Contains("PAYERS_contact_name_")) { sql4 += "a.[PAYERS_contact_name_], "; }
			if (columnNameSet.Contains("RECIPIENTS_suffix_")) { sql4 += "a.[RECIPIENTS_suffix_], "; }
			if (columnNameSet.Contains("RECIPIENTS_middle_")) { sql4 += "a.[RECIPIENTS_middle_], "; }
			if (columnNameSet.Contains("RECIPIENTS_businessname_")) { sql4 += "a.[RECIPIENTS_businessname_], "; }
			if (columnNameSet.Contains("PAYERS_lastname_")) { sql4 += "a.[PAYERS_lastname_], "; }
			if (columnNameSet.Contains("PAYERS_firstname_")) { sql4 += "a.[PAYERS_firstname_], "; }
			if (columnNameSet.Contains("TTOC_1_")) { sql4 += "a.[TTOC_1_], "; }
			if (columnNameSet.Contains("TTOC_2_")) { sql4 += "a.[TTOC_2_], "; }

			//Get rid of last comma and space
			sql4 = sql4.Substring(0, sql4.Length - 2);

			string sql = sql4 + sql2 + sql3;
			return sql;
		}

		string GetDeleteSql()
		{
			var sql1 = @"DELETE a ";
			var sql2 = "FROM [Forms2026].[1099-NEC] a INNER JOIN @rows b ";
			var sql3 = "ON a.[Id] = b.Id";

			string sql = sql1 + sql2 + sql3;
			return sql;
		}

		/// <summary>
		/// Returns the table type's column names in column_id order, querying the system catalog
		/// once and then serving the static cache.
		/// </summary>
		public List<string> GetTableParameterColumnNames(string schemaName, string tableTypeName)
		{
			// Once the cache is non-empty it is returned whatever schema and type names are
			// passed; every caller here passes the same pair.
			if (_tableColumnNames.Count > 0) return _tableColumnNames;
			// Reads _connection directly, so calling this before SetConnection throws
			// NullReferenceException; the other public methods reach it only after
			// CheckConnection.
			if (_connection.State == ConnectionState.Closed) _connection.Open();
			
			var returnList = new List<string>();

			// Joins table types to their columns and schema; ordering by column_id yields the
			// positional order the table-valued parameter needs.
			string sqlQuery = @"SELECT c.name AS ColumnName
                FROM sys.table_types tt
                	INNER JOIN sys.columns c ON c.object_id = tt.type_table_object_id
                	INNER JOIN sys.schemas s ON tt.schema_id=s.schema_id
                WHERE tt.name=@tableTypeName
                	AND s.name=@schemaName
                	ORDER BY tt.name, c.column_id";

			using (var cmd = new SqlCommand())
            {
				// Attached for the same reason as in ExecuteData, since this query can run while
				// the caller's transaction is pending.
				if(_transaction != null) cmd.Transaction = _transaction;
				cmd.Connection = _connection;
				cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlQuery;

                // The schema and type names go in as parameters rather than being placed in the
                // query text.
                cmd.Parameters.AddWithValue("tableTypeName", tableTypeName);
                cmd.Parameters.AddWithValue("schemaName", schemaName);

                using (var adapter = new SqlDataAdapter(cmd))
                {
                    var ds = new DataSet();
                    adapter.Fill(ds);

					var table = ds.Tables[0];
					foreach (DataRow row in table.Rows)
					{
						// Each name is read as text; an unknown schema or type yields an empty
						// list.
						returnList.Add(row["ColumnName"].ToString());
					}
                }
            }


			// An empty list is stored too, but since the cache is used only when non-empty, the
			// next call queries again.
			_tableColumnNames = returnList;
			return returnList;
		}

	}

}
