using System;
using System.Collections.Generic;
using System.Data;

/// <summary>
/// Common contract for the Access and SQL Server Compact stores. Disposing releases the connection.
/// </summary>
internal interface IDataStore : IDisposable
{
	void Open();

	bool Exists(string name);

	DataTable LoadTable(string name);

	List<int> ListIds(string name);

	object GetValue(string query);
}

/// <summary>
/// Shared by both stores: a name without blanks stands for a whole table.
/// </summary>
internal static class DataStoreSql
{
	internal static string SelectText(string name)
	{
		return name.IndexOf(' ') < 0 ? "SELECT * FROM [" + name + "]" : name;
	}
}
