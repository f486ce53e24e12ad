using System;
using System.Data;

namespace Dortetia.Common.Helper
{
	/// <summary>
	/// Reads columns of a question database row; DBNull and a missing column give null, 0 or false.
	/// Access, SQL Server Compact and SQLite type their integers differently, so any integer type is accepted.
	/// </summary>
	public static class DataRowExtensions
	{
		public static string GetDataAsString(this DataRow row, string column)
		{
			object value = GetValue(row, column);
			return value == null ? null : Convert.ToString(value);
		}

		public static int GetDataAsInt(this DataRow row, string column)
		{
			object value = GetValue(row, column);
			if (value == null)
				return 0;
			if (value is string text)
			{
				int result;
				return int.TryParse(text, out result) ? result : 0;
			}
			return Convert.ToInt32(value);
		}

		public static bool GetDataAsBool(this DataRow row, string column)
		{
			object value = GetValue(row, column);
			if (value == null)
				return false;
			if (value is bool flag)
				return flag;
			if (value is string text)
				return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
			return Convert.ToInt64(value) != 0;
		}

		private static object GetValue(DataRow row, string column)
		{
			if (row == null || !row.Table.Columns.Contains(column))
				return null;
			object value = row[column];
			return value == DBNull.Value ? null : value;
		}
	}
}
