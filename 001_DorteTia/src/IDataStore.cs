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

	object GetValue(string name);
}
