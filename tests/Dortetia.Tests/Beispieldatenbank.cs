/*
 * Builds a sample .fsdb database for the tests. It creates an empty file, SR3.fsdb, in the given
 * folder or in a fresh temporary one, runs Daten/Beispieldatenbank.sql from the program folder
 * statement by statement over one open connection, and returns the file's full path.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;

namespace Dortetia.Tests
{
    /// <summary>
    /// Baut aus Daten/Beispieldatenbank.sql eine .fsdb-Datei (ueber den SQL-Server-Compact-Platzhalter).
    /// </summary>
    internal static class Beispieldatenbank
    {
        internal static string Erstellen(string ordner = null)
        {
            // Without a folder, each call gets a new folder named by a fresh GUID; a given folder
            // that already holds SR3.fsdb makes CreateDatabase throw.
            ordner = ordner ?? Path.Combine(Path.GetTempPath(), "dortetia-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            string datei = Path.Combine(ordner, "SR3.fsdb");
            string verbindung = "Data Source=" + datei;
            using (var engine = new SqlCeEngine(verbindung))
                engine.CreateDatabase();
            string skript = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Daten", "Beispieldatenbank.sql"));
            using (var con = new SqlCeConnection(verbindung))
            {
                con.Open();
                // A statement ends only at a semicolon directly before a line break, so a
                // semicolon elsewhere in a line stays inside its statement.
                foreach (string anweisung in skript.Split(new[] { ";\n", ";\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Lines starting with "--" are dropped, so a statement headed by comments
                    // still runs, and a piece made only of comments is skipped below.
                    string sql = string.Join("\n", Array.FindAll(anweisung.Split('\n'), z => !z.TrimStart().StartsWith("--"))).Trim();
                    if (sql.Length == 0)
                        continue;
                    using (var cmd = new SqlCeCommand(sql, con))
                        cmd.ExecuteNonQuery();
                }
            }
            return datei;
        }
    }
}
