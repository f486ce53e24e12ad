using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;

internal sealed class SqlCeDatabaseStore : IDataStore, IDisposable
{
	/// <summary>
	/// Files handled by this store use this extension, given without a dot.
	/// </summary>
	private const string FileExtension = "fsdb";

	private SqlCeConnection connection;

	/// <summary>
	/// A read-only store needs a writable temp path, e.g. on a write-protected USB stick.
	/// </summary>
	internal SqlCeDatabaseStore(string path, bool readOnly)
	{
		string connectionString = "Data Source=" + path;
		if (readOnly)
			connectionString += ";Mode=Read Only;Temp Path=" + Path.GetTempPath();
		connection = new SqlCeConnection(connectionString);
	}

	/// <summary>
	/// Whether the file belongs to this store, judged by its extension.
	/// </summary>
	internal static bool IsHandled(string path)
	{
		return string.Equals(Path.GetExtension(path), "." + FileExtension, StringComparison.OrdinalIgnoreCase);
	}

	public void Open()
	{
		connection.Open();
	}

	public bool Exists(string name)
	{
		try
		{
			using (SqlCeCommand cmd = new SqlCeCommand("SELECT * FROM [" + name + "] WHERE 1 = 0", connection))
			using (cmd.ExecuteReader())
				return true;
		}
		catch (DbException)
		{
			return false;
		}
	}

	/// <summary>
	/// A bare table name loads the whole table; any other text is run as a query.
	/// </summary>
	public DataTable LoadTable(string name)
	{
		DataTable table = new DataTable(name);
		using (SqlCeDataAdapter adapter = new SqlCeDataAdapter(DataStoreSql.SelectText(name), connection))
			adapter.Fill(table);
		return table;
	}

	public List<int> ListIds(string name)
	{
		List<int> ids = new List<int>();
		using (SqlCeCommand cmd = new SqlCeCommand(DataStoreSql.SelectText(name), connection))
		using (IDataReader reader = cmd.ExecuteReader())
			while (reader.Read())
				ids.Add(Convert.ToInt32(reader.GetValue(0)));
		return ids;
	}

	public object GetValue(string query)
	{
		using (SqlCeCommand cmd = new SqlCeCommand(query, connection))
			return cmd.ExecuteScalar();
	}

	public void Dispose()
	{
		connection.Dispose();
	}
}
