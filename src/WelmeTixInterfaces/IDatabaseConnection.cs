using System.Data.SqlClient;

namespace WelmeTixInterfaces
{
	/// <summary>
	/// The connection (and the transaction, if any) that the host hands to the data operations.
	/// </summary>
	public interface IDatabaseConnection
	{
		SqlConnection Connection { get; }
		SqlTransaction Transaction { get; }
	}
}
