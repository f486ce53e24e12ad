using System;
using System.Data.SqlServerCe;

internal sealed class SqlCeDatabaseStore : IDataStore, IDisposable
{
	/// <summary>
	/// Files handled by this store use this extension, given without a dot.
	/// </summary>
	private const string FileExtension = "fsdb";

	private SqlCeConnection connection;
}
