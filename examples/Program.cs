// The host's part, which the plug-in's program does in real use: loads the plug-in, finds its 1099-NEC 2026 classes
// by their attributes, creates them and runs their jobs on the records and print parameters of a JSON job file.
//   pdf <job.json> <folder>       PrintToPDF on every print class, each PDF saved under its [Print] name
//   print <job.json>              Print on every print class (to whatever lp is on PATH)
//   setup <connection>            runs the shipped schema script
//   insert|select|update|delete <job.json> <connection>   the database class's call on the job's records
//   --key <text>                  (with the database commands) keeps the TINs encrypted with AES, keyed by the text
using System.Data.SqlClient;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using RalriTo.Forms2026;
using WelmeTixInterfaces;

List<string> arguments = args.ToList();
int keyAt = arguments.IndexOf("--key");
byte[] key = keyAt < 0 ? null : SHA256.HashData(Encoding.UTF8.GetBytes(arguments[keyAt + 1]));
if (keyAt >= 0) arguments.RemoveRange(keyAt, 2);

JsonSerializerOptions json = new JsonSerializerOptions
{
	WriteIndented = true,
	DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
	Converters = { new JsonStringEnumConverter() },
};
Assembly plugin = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "Forms2026_1099NEC.dll"));
List<Type> forms = plugin.GetTypes().Where(type => type.GetCustomAttribute<FormTypeAttribute>()?.FormType == "1099-NEC"
	&& type.GetCustomAttribute<FormYearAttribute>()?.Year == 2026).ToList();
List<Type> printClasses = forms.Where(type => type.GetCustomAttribute<PrintAttribute>() != null).ToList();
Type dataClass = forms.Single(type => type.GetCustomAttribute<DataOperationsAttribute>() != null);

try
{
	Job job = arguments[0] == "setup" ? null : JsonSerializer.Deserialize<Job>(File.ReadAllText(arguments[1]), json);
	switch (arguments[0])
	{
		case "pdf":
			Directory.CreateDirectory(arguments[2]);
			foreach (Type printClass in printClasses)
			{
				using Stream pdf = ((IPrint)Activator.CreateInstance(printClass)).PrintToPDF(job.Forms, job.Parameters);
				string path = Path.Combine(arguments[2], printClass.GetCustomAttribute<PrintAttribute>().FileName);
				using (FileStream file = File.Create(path)) pdf.CopyTo(file);
				Console.WriteLine(path);
			}
			break;
		case "print":
			foreach (Type printClass in printClasses)
			{
				((IPhysicalPrint)Activator.CreateInstance(printClass)).Print(job.Forms, job.Parameters);
				Console.WriteLine("printed " + printClass.GetCustomAttribute<PrintAttribute>().FileName);
			}
			break;
		case "setup":
			string schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Forms2026_1099-NEC", "Forms2026_1099-NEC.sql"));
			using (SqlConnection connection = new SqlConnection(arguments[1]))
			{
				connection.Open();
				new SqlCommand { Connection = connection, CommandText = schema }.ExecuteNonQuery();
			}
			Console.WriteLine("schema created");
			break;
		default:
			List<object> items = arguments[0] == "select"
				? job.Records.Select(record => (object)new _1099_NEC { Id = record.Id }).ToList()
				: job.Forms;
			IDatabaseOperations data = (IDatabaseOperations)Activator.CreateInstance(dataClass);
			using (SqlConnection connection = new SqlConnection(arguments[2]))
			{
				data.SetConnection(new HostConnection(connection, null));
				if (key != null) data.SetEncryptionMethods(Encrypt, Decrypt);
				DatabaseOperationResult result = arguments[0] switch
				{
					"insert" => data.Insert(items),
					"select" => data.Select(items),
					"update" => data.Update(items),
					"delete" => data.Delete(items),
					_ => throw new Exception("unknown command " + arguments[0]),
				};
				Console.WriteLine("Success: " + result.Success + (result.Success ? "" : " (" + result.Exception.Message + ")"));
				if (arguments[0] == "select" && result.Success) Console.WriteLine(JsonSerializer.Serialize(items.Cast<_1099_NEC>(), json));
				return result.Success ? 0 : 1;
			}
	}
	return 0;
}
catch (Exception error)
{
	Console.Error.WriteLine(error.Message);
	return 1;
}

string Encrypt(string text)
{
	if (text == null) return null;
	using Aes aes = Aes.Create();
	aes.Key = key;
	return Convert.ToBase64String(aes.IV.Concat(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV)).ToArray());
}

string Decrypt(string stored)
{
	if (string.IsNullOrEmpty(stored)) return stored;
	byte[] bytes = Convert.FromBase64String(stored);
	using Aes aes = Aes.Create();
	aes.Key = key;
	return Encoding.UTF8.GetString(aes.DecryptCbc(bytes[16..], bytes[..16]));
}

/// <summary>A job file: the print parameters and the 1099-NEC records.</summary>
class Job
{
	public PrintParameters Parameters { get; set; } = new PrintParameters();
	public List<_1099_NEC> Records { get; set; } = new List<_1099_NEC>();
	[JsonIgnore] public List<object> Forms => Records.Cast<object>().ToList();
}

/// <summary>The connection that the host hands to the database class.</summary>
record HostConnection(SqlConnection Connection, SqlTransaction Transaction) : IDatabaseConnection;
