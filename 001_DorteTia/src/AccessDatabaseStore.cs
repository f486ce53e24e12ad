using System;
using System.Windows.Forms;
using System.Data.OleDb;

internal sealed class AccessDatabaseStore : IDataStore, IDisposable
{
	/// <summary>
	/// Files handled by this store use this extension, given without a dot.
	/// </summary>
	private const string FileExtension = "mdb";

	private OleDbConnection connection;

	private string databasePath;

	private string databaseName;
}
