/*
 * Reads tables, ID lists and single values from an .mdb database file over one OLE DB connection
 * built in the constructor. Open must succeed before the other members are used; on failure it
 * shows an error box naming the database file and rethrows. LoadTable and ListIds pass the name
 * through DataStoreSql.SelectText, so a bare table name becomes SELECT * FROM [name] while text
 * with a blank runs as a query. Dispose releases the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Data.OleDb;

internal sealed class AccessDatabaseStore : IDataStore, IDisposable
{
	private const string FileExtension = "mdb";

	private OleDbConnection connection;

	private string databasePath;

	private string databaseName;

	internal AccessDatabaseStore(string path)
	{
		databasePath = path;
		databaseName = Path.GetFileNameWithoutExtension(path);
		connection = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path);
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
		try
		{
			connection.Open();
		}
		catch (Exception ex)
		{
			MessageBox.Show("Die Datenbank '" + databaseName + "' konnte nicht geöffnet werden:\r\n" + ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
			throw;
		}
	}

	public bool Exists(string name)
	{
		// The restrictions filter catalog, schema, table name and type, so only a plain table with
		// exactly this name matches, not views or system tables.
		DataTable tables = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, name, "TABLE" });
		return tables != null && tables.Rows.Count > 0;
	}

	/// <summary>
	/// A bare table name loads the whole table; any other text is run as a query.
	/// </summary>
	public DataTable LoadTable(string name)
	{
		DataTable table = new DataTable(name);
		using (OleDbDataAdapter adapter = new OleDbDataAdapter(new OleDbCommand(DataStoreSql.SelectText(name), connection)))
			adapter.Fill(table);
		return table;
	}

	public List<int> ListIds(string name)
	{
		List<int> ids = new List<int>();
		using (OleDbCommand cmd = new OleDbCommand(DataStoreSql.SelectText(name), connection))
		using (IDataReader reader = cmd.ExecuteReader())
			while (reader.Read())
				ids.Add(Convert.ToInt32(reader.GetValue(0)));
		return ids;
	}

	public object GetValue(string query)
	{
		using (OleDbCommand cmd = new OleDbCommand(query, connection))
			return cmd.ExecuteScalar();
	}

	public void Dispose()
	{
		connection.Dispose();
	}
}
