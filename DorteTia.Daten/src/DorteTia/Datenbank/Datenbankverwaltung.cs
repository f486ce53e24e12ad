using Dortetia.Common.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace DorteTia.Datenbank
{
	public partial class Datenbankverwaltung
	{
		#region Datenbank finden und pruefen

		/// <summary>
		/// Tables every job reads; a database without one of them is not usable.
		/// </summary>
		static readonly string[] NOETIGE_TABELLEN = { "Info", "Thema", "Frage" };

		/// <summary>
		/// The file that the last successful CheckDatabase found, opened by Init.
		/// </summary>
		static string gefundeneDatenbank;

		/// <summary>
		/// Cache of the tables read so far, by name. Callers get copies, never these tables.
		/// </summary>
		readonly Dictionary<string, DataTable> _tabellen = new Dictionary<string, DataTable>();

		public static Datenbankverwaltung GetInstance()
		{
			lock (lockSingleton)
			{
				if (instance == null)
					instance = new Datenbankverwaltung();
				return instance;
			}
		}

		/// <summary>
		/// Finds the database for the program type (the /db: argument, else "programType.fsdb" or
		/// "programType.mdb" beside the program), opens it and checks its tables. Never throws.
		/// </summary>
		public static bool CheckDatabase(string programType)
		{
			return CheckDatabase(programType, Environment.GetCommandLineArgs());
		}

		internal static bool CheckDatabase(string programType, string[] args)
		{
			try
			{
				string pfad = FindeDatenbank(programType, args);
				if (pfad == null)
					return false;
				using (IDataStore store = OeffneStore(pfad))
				{
					foreach (string tabelle in NOETIGE_TABELLEN)
						if (!store.Exists(tabelle))
							return false;
					if (store.LoadTable("Info").Rows.Count == 0)
						return false;
				}
				gefundeneDatenbank = pfad;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		static string FindeDatenbank(string programType, string[] args)
		{
			foreach (string arg in args)
			{
				if (arg.StartsWith("/db:", StringComparison.OrdinalIgnoreCase))
				{
					string pfad = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, arg.Substring(4).Trim('"')));
					return File.Exists(pfad) ? pfad : null;
				}
			}
			foreach (string endung in new[] { ".fsdb", ".mdb" })
			{
				string pfad = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, programType + endung);
				if (File.Exists(pfad))
					return pfad;
			}
			return null;
		}

		static IDataStore OeffneStore(string pfad)
		{
			IDataStore store;
			if (SqlCeDatabaseStore.IsHandled(pfad))
				store = new SqlCeDatabaseStore(pfad, IsUsbStickContext);
			else if (AccessDatabaseStore.IsHandled(pfad))
				store = new AccessDatabaseStore(pfad);
			else
				throw new NotSupportedException("Unbekanntes Datenbankformat: " + pfad);
			store.Open();
			return store;
		}

		#endregion

		#region Oeffnen und Schliessen

		/// <summary>
		/// Opens the database that CheckDatabase found for this program type.
		/// </summary>
		public void Init(string programTyp)
		{
			lock (_tabellen)
			{
				if (gefundeneDatenbank == null && !CheckDatabase(programTyp))
					throw new FileNotFoundException("Es wurde keine gültige Datenbank für '" + programTyp + "' gefunden.");
				programmTyp = programTyp;
				_tabellen.Clear();
				_gruppenEnabled = null;
				_datenZugriff?.Dispose();
				_datenZugriff = OeffneStore(gefundeneDatenbank);
			}
		}

		/// <summary>
		/// Closes the connection; tables already read stay usable, others read as empty.
		/// </summary>
		public void Dispose()
		{
			lock (_tabellen)
			{
				_datenZugriff?.Dispose();
				_datenZugriff = null;
			}
		}

		/// <summary>
		/// The whole table, read once; an absent table gives null. Safe from several threads.
		/// </summary>
		internal DataTable Tabelle(string name)
		{
			lock (_tabellen)
			{
				DataTable tabelle;
				if (!_tabellen.TryGetValue(name, out tabelle))
				{
					if (_datenZugriff == null)
						return null;
					tabelle = _datenZugriff.Exists(name) ? _datenZugriff.LoadTable(name) : null;
					_tabellen[name] = tabelle;
				}
				return tabelle;
			}
		}

		/// <summary>
		/// The only row of a single-row table, or null when the table is absent or empty.
		/// </summary>
		DataRow EinzigeZeile(string name)
		{
			return Zeilen(name).FirstOrDefault();
		}

		#endregion

		#region Info und Einstellungen

		public DataRow GetInfoRow()
		{
			return EinzigeZeile("Info");
		}

		/// <summary>
		/// Null when the database has no Einstellungen.
		/// </summary>
		public DataRow GetEinstellungenRow()
		{
			return EinzigeZeile("Einstellungen");
		}

		#endregion
	}
}
