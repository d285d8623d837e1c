/*
 * Carries a database call's outcome: success, the exception on failure, and its SQL.
 */
using System;

namespace WelmeTixInterfaces
{
	public class DatabaseOperationResult
	{
		public DatabaseOperationResult(bool success, Exception exception, string sql)
		{
			Success = success;
			Exception = exception;
			Sql = sql;
		}

		public bool Success { get; }
		public Exception Exception { get; }
		public string Sql { get; }
	}
}
