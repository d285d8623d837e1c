/*
 * Runs the 1099-NEC data class against SQLite through the SqlClient classes. xUnit builds a new
 * instance for each test, so every test gets its own empty database file, schema and connection,
 * and Dispose removes the file afterwards. Rows reads the table back with a plain SELECT, so a
 * test can check what was stored separately from what Select loads into records.
 */
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using RalriTo.Forms2026;
using WelmeTixInterfaces;
using Xunit;

// The data operations through the SqlClient stand-in, on a temporary SQLite file made by the shipped schema script.
public class DatabaseTests : IDisposable
{
	/// <summary>
	/// Hands the operations the open connection and no transaction; the positional properties
	/// implement IDatabaseConnection.
	/// </summary>
	record HostConnection(SqlConnection Connection, SqlTransaction Transaction) : IDatabaseConnection;

	/// <summary>
	/// GetTempFileName leaves an empty file, which SQLite opens as a new database.
	/// </summary>
	readonly string _file = Path.GetTempFileName();
	readonly SqlConnection _connection;
	readonly _1099_NEC_DatabaseOperations _operations = new _1099_NEC_DatabaseOperations();

	public DatabaseTests()
	{
		_connection = new SqlConnection("Data Source=" + _file);
		_connection.Open();
		string schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Forms2026_1099-NEC", "Forms2026_1099-NEC.sql"));
		// The schema script is T-SQL; SqlCommand rewrites it into SQLite's dialect before running
		// it.
		new SqlCommand { Connection = _connection, CommandText = schema }.ExecuteNonQuery();
		// This must come before every operation: without it each one throws, as the last test
		// shows.
		_operations.SetConnection(new HostConnection(_connection, null));
	}

	public void Dispose()
	{
		_connection.Dispose();
		File.Delete(_file);
	}

	/// <summary>
	/// Fill types each column from its declared type, so Id comes back as long and can be compared
	/// with 2L.
	/// </summary>
	DataTable Rows(string where)
	{
		DataSet result = new DataSet();
		new SqlDataAdapter(new SqlCommand { Connection = _connection, CommandText = "SELECT * FROM [Forms2026].[1099-NEC] " + where }).Fill(result);
		return result.Tables[0];
	}

	static List<object> List(params object[] items) => items.ToList();

	[Fact]
	public void InsertSelectUpdateDelete_SaveLoadChangeAndRemoveTheRows()
	{
		Assert.True(_operations.Insert(List(PrintTests.Record(1, "Alice"), PrintTests.Record(2, "Bob"))).Success);
		_1099_NEC first = new _1099_NEC { Id = 1 }, second = new _1099_NEC { Id = 2 };
		Assert.True(_operations.Select(List(first, second)).Success);
		Assert.Equal(("Alice", "Bob"), (first.RECIPIENTS_first_name_, second.RECIPIENTS_first_name_));
		// Record never sets CORRECTED_, so it loads back as null rather than false.
		Assert.Equal((1234.5m, true, false, (bool?)null), (first.Nonemployee_compensation_, first.Payer_sales_5000_more, first.VOID_, first.CORRECTED_));
		// With no encryption methods set, the TIN is stored as plain text and its _enc column
		// holds an empty string.
		Assert.Equal(("12-3456789", ""), (Rows("WHERE Id = 1").Rows[0]["PAYERS_TIN_"], Rows("WHERE Id = 1").Rows[0]["PAYERS_TIN__enc"]));

		first.RECIPIENTS_first_name_ = "Carol";
		Assert.True(_operations.Update(List(first)).Success);
		_1099_NEC reloaded = new _1099_NEC { Id = 1 };
		// Only record 1 was updated; reading row 2 straight from the table shows that Update left
		// Bob unchanged.
		_operations.Select(List(reloaded, new _1099_NEC { Id = 2 }));
		Assert.Equal("Carol", reloaded.RECIPIENTS_first_name_);
		Assert.Equal("Bob", Rows("WHERE Id = 2").Rows[0]["RECIPIENTS_first_name_"]);

		Assert.True(_operations.Delete(List(first)).Success);
		Assert.Equal(new object[] { 2L }, Rows("").AsEnumerable().Select(row => row["Id"]));
	}

	[Fact]
	public void InsertAndSelect_WhereTheCultureWritesADecimalComma_KeepTheAmounts()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// German formatting writes 1234.5 as 1234,5; the amount must still come back as 1234.5.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Assert.True(_operations.Insert(List(PrintTests.Record(1, "Alice"))).Success);
			_1099_NEC loaded = new _1099_NEC { Id = 1 };
			Assert.True(_operations.Select(List(loaded)).Success);
			Assert.Equal(1234.5m, loaded.Nonemployee_compensation_);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void WithEncryptionMethods_TheTINsAreStoredOnlyEncryptedAndLoadedDecrypted()
	{
		// Select hands the host's methods the records' TINs, null when only the Id is set.
		_operations.SetEncryptionMethods(tin => tin == null ? null : "enc:" + new string(tin.Reverse().ToArray()),
			stored => stored == null ? null : new string(stored.Substring(4).Reverse().ToArray()));
		Assert.True(_operations.Insert(List(PrintTests.Record(1, "Alice"))).Success);

		DataRow row = Rows("WHERE Id = 1").Rows[0];
		// The test encryptor reverses the text and adds a prefix, so 12-3456789 is stored as
		// enc:9876543-21 and the plain column is left empty.
		Assert.Equal(("", "enc:9876543-21"), (row["PAYERS_TIN_"], row["PAYERS_TIN__enc"]));
		Assert.Equal(("", "enc:1234-56-789"), (row["RECIPIENTS_TIN_"], row["RECIPIENTS_TIN__enc"]));
		_1099_NEC loaded = new _1099_NEC { Id = 1 };
		Assert.True(_operations.Select(List(loaded)).Success);
		Assert.Equal(("12-3456789", "987-65-4321"), (loaded.PAYERS_TIN_, loaded.RECIPIENTS_TIN_));
	}

	[Fact]
	public void Insert_OfAThousandRecordsOrMore_SavesEveryChunk()
	{
		// 1200 records go past a thousand, so the row count shows that rows beyond the first
		// thousand are saved too.
		List<object> records = Enumerable.Range(1, 1200).Select(id => (object)PrintTests.Record(id, "R" + id)).ToList();
		Assert.True(_operations.Insert(records).Success);
		Assert.Equal(1200, Rows("").Rows.Count);
	}

	[Theory, InlineData(1), InlineData(1200)]
	public void Insert_OfAnIdAlreadySaved_Fails(int count)
	{
		// Id 7 is saved first. With count 1200 the batch runs from 7 to 1206 and still starts with
		// that Id, so SQLite's UNIQUE error must reach the result in both cases.
		_operations.Insert(List(PrintTests.Record(7, "Saved")));
		DatabaseOperationResult result = _operations.Insert(Enumerable.Range(7, count).Select(id => (object)PrintTests.Record(id, "New")).ToList());
		Assert.False(result.Success);
		Assert.Contains("UNIQUE", result.Exception.Message);
	}

	[Fact]
	public void EveryOperation_BeforeSetConnection_Throws()
	{
		// This instance never gets a connection, so each of the four operations must throw this
		// exact message.
		_1099_NEC_DatabaseOperations unconnected = new _1099_NEC_DatabaseOperations();
		foreach (Func<List<object>, DatabaseOperationResult> operation in new Func<List<object>, DatabaseOperationResult>[] { unconnected.Select, unconnected.Insert, unconnected.Update, unconnected.Delete })
			Assert.Equal("SetConnection must be called before other methods", Assert.Throws<Exception>(() => operation(List(PrintTests.Record(1, "Alice")))).Message);
	}
}
