// Stand-in for System.Data.SqlClient, SQL Server's client: no SQL Server can be had here. It holds only the
// members that the plug-in calls and hands their work on to SQLite through Microsoft.Data.Sqlite, so its
// connection string is SQLite's ("Data Source=<file>"). Each command's T-SQL is rewritten to SQLite's dialect
// (ToSqlite), and a table-valued parameter becomes a temporary table made from its table type.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
	public class SqlConnection : IDisposable
	{
		internal readonly SqliteConnection Sqlite;

		public SqlConnection(string connectionString)
		{
			Sqlite = new SqliteConnection(connectionString);
		}

		public string ConnectionString => Sqlite.ConnectionString;
		public ConnectionState State => Sqlite.State;
		public void Open() => Sqlite.Open();
		public void Dispose() => Sqlite.Dispose();
	}

	/// <summary>A transaction that the host may hand in; the plug-in only passes it on to its commands.</summary>
	public class SqlTransaction
	{
	}

	public class SqlParameter
	{
		/// <summary>SQLite types a value by itself: a DataTable value makes a table-valued (Structured) parameter.</summary>
		public SqlParameter(string parameterName, SqlDbType dbType)
		{
			ParameterName = parameterName;
		}

		public string ParameterName { get; }
		public object Value { get; set; }
		/// <summary>The table type of a table-valued (Structured) parameter, as "Schema.Type".</summary>
		public string TypeName { get; set; }
	}

	public class SqlParameterCollection : List<SqlParameter>
	{
		public SqlParameter AddWithValue(string parameterName, object value)
		{
			SqlParameter parameter = new SqlParameter(parameterName, SqlDbType.Variant) { Value = value };
			Add(parameter);
			return parameter;
		}
	}

	public class SqlCommand : IDisposable
	{
		public SqlConnection Connection { get; set; }
		public SqlTransaction Transaction { get; set; }
		public CommandType CommandType { get; set; }
		public string CommandText { get; set; }
		public SqlParameterCollection Parameters { get; } = new SqlParameterCollection();

		public int ExecuteNonQuery() => Run(command => command.ExecuteNonQuery());

		public void Dispose()
		{
		}

		/// <summary>Runs the command on SQLite, each table-valued parameter copied into a temporary table for the time of the run.</summary>
		internal T Run<T>(Func<SqliteCommand, T> execute)
		{
			string sql = ToSqlite(CommandText);
			List<string> tempTables = new List<string>();
			using SqliteCommand command = Connection.Sqlite.CreateCommand();
			try
			{
				foreach (SqlParameter parameter in Parameters)
				{
					string name = parameter.ParameterName.TrimStart('@');
					if (parameter.Value is DataTable rows)
					{
						tempTables.Add(name);
						CopyToTempTable(name, parameter.TypeName, rows);
						sql = Regex.Replace(sql, "@" + name + @"\b", "temp.[" + name + "]");
					}
					else
					{
						command.Parameters.AddWithValue("@" + name, parameter.Value ?? DBNull.Value);
					}
				}
				command.CommandText = sql;
				return execute(command);
			}
			finally
			{
				foreach (string name in tempTables)
					Execute("DROP TABLE IF EXISTS temp.[" + name + "]");
			}
		}

		private void Execute(string sql)
		{
			using SqliteCommand command = Connection.Sqlite.CreateCommand();
			command.CommandText = sql;
			command.ExecuteNonQuery();
		}

		/// <summary>Makes temp.[name] from the table type's table and fills it from the rows by column position.</summary>
		private void CopyToTempTable(string name, string typeName, DataTable rows)
		{
			Execute("CREATE TEMP TABLE [" + name + "] AS SELECT * FROM [" + typeName + "] WHERE 0");
			List<string> columnTypes = new List<string>();
			using (SqliteCommand types = Connection.Sqlite.CreateCommand())
			{
				types.CommandText = "SELECT type FROM pragma_table_info(@typeName) ORDER BY cid";
				types.Parameters.AddWithValue("@typeName", typeName);
				using SqliteDataReader reader = types.ExecuteReader();
				while (reader.Read())
					columnTypes.Add(reader.GetString(0).ToUpperInvariant());
			}

			using SqliteCommand insert = Connection.Sqlite.CreateCommand();
			insert.CommandText = "INSERT INTO temp.[" + name + "] VALUES (" +
				string.Join(", ", rows.Columns.Cast<DataColumn>().Select(column => "@p" + column.Ordinal)) + ")";
			foreach (DataRow row in rows.Rows)
			{
				insert.Parameters.Clear();
				for (int i = 0; i < rows.Columns.Count; i++)
				{
					object value = row[i];
					// A DataTable of strings holds a flag as "True"/"False"; SQL Server's BIT takes them, SQLite stores them as text.
					if (columnTypes[i].StartsWith("BIT") && value is string text && bool.TryParse(text, out bool flag))
						value = flag ? 1 : 0;
					insert.Parameters.AddWithValue("@p" + i, value);
				}
				insert.ExecuteNonQuery();
			}
		}

		/// <summary>Rewrites the T-SQL that the plug-in and its schema script use into SQLite's dialect.</summary>
		internal static string ToSqlite(string sql)
		{
			if (sql.Contains("sys.table_types"))
				return "SELECT name AS ColumnName FROM pragma_table_info(@schemaName || '.' || @tableTypeName) ORDER BY cid";

			sql = Regex.Replace(sql, @"\[([^\]]+)\]\.\[([^\]]+)\]", "[$1.$2]");
			sql = Regex.Replace(sql, @"^\s*(GO|CREATE SCHEMA\b.*)\s*$", "", RegexOptions.Multiline | RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"CREATE TYPE (\S+) AS TABLE", "CREATE TABLE $1", RegexOptions.IgnoreCase);

			Match update = Regex.Match(sql, @"^UPDATE (\w+) SET (.*) FROM (\S+) \1 INNER JOIN (\S+) (\w+) ON (.*)$", RegexOptions.Singleline);
			if (update.Success)
			{
				string alias = update.Groups[1].Value;
				string set = Regex.Replace(update.Groups[2].Value, @"\b" + alias + @"\.(\[\w+\]) =", "$1 =");
				return $"UPDATE {update.Groups[3]} AS {alias} SET {set} FROM {update.Groups[4]} AS {update.Groups[5]} WHERE {update.Groups[6]}";
			}

			Match delete = Regex.Match(sql, @"^DELETE (\w+) FROM (\S+) \1 INNER JOIN (\S+) (\w+) ON (.*)$", RegexOptions.Singleline);
			if (delete.Success)
				return $"DELETE FROM {delete.Groups[2]} AS {delete.Groups[1]} WHERE EXISTS (SELECT 1 FROM {delete.Groups[3]} AS {delete.Groups[4]} WHERE {delete.Groups[5]})";

			return sql;
		}
	}

	public class SqlDataAdapter : IDisposable
	{
		private readonly SqlCommand _command;

		public SqlDataAdapter(SqlCommand command)
		{
			_command = command;
		}

		/// <summary>
		/// Adds a table of the command's results to the data set. SQLite reports a value's storage class, not its
		/// column's type, so each column is typed from its declared type, as SQL Server would give it.
		/// </summary>
		public int Fill(DataSet dataSet)
		{
			return _command.Run(command =>
			{
				using SqliteDataReader reader = command.ExecuteReader();
				DataTable table = dataSet.Tables.Add();
				for (int i = 0; i < reader.FieldCount; i++)
					table.Columns.Add(reader.GetName(i), ClrType(reader.GetDataTypeName(i)));
				while (reader.Read())
				{
					DataRow row = table.NewRow();
					for (int i = 0; i < reader.FieldCount; i++)
						row[i] = reader.IsDBNull(i) ? DBNull.Value : Convert.ChangeType(reader.GetValue(i), table.Columns[i].DataType, CultureInfo.InvariantCulture);
					table.Rows.Add(row);
				}
				return table.Rows.Count;
			});
		}

		private static Type ClrType(string declaredType)
		{
			declaredType = declaredType.ToUpperInvariant();
			if (declaredType.StartsWith("BIGINT")) return typeof(long);
			if (declaredType.StartsWith("BIT")) return typeof(bool);
			if (declaredType.StartsWith("DECIMAL")) return typeof(decimal);
			return typeof(string);
		}

		public void Dispose()
		{
		}
	}
}
