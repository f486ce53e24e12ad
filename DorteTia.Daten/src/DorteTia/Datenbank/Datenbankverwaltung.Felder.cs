/*
 * Holds the database manager's shared state: singleton lock, random source, connection strings,
 * deleted topic IDs and lazily read feature flags.
 */
using DorteTia.Datenbank;
using Dortetia.Common.Helper;
using System;
using System.Collections.Generic;

namespace DorteTia.Datenbank
{
	public partial class Datenbankverwaltung : IDisposable
	{
		#region singleton

		static readonly object lockSingleton = new object();
		static Datenbankverwaltung instance = null;

		#endregion

		static readonly Random zufall = new Random();


		#region Programmtyp

		public string programmTyp { get; private set; }
		string ProgrammTypSimultan { get; set; }

		#endregion

		string _connectionStringRead;
		string _connectionString;

		int[] _IDsGeloeschterThemen;

		IDataStore _datenZugriff;

		#region Einrichten Gruppen

		bool? _gruppenEnabled;
		object _gruppenLock = new object();

		#endregion

		static Dictionary<int, bool> unterThemenFinalState;

		object _vokabelLock = new object();

		Dictionary<string, bool> vokabelFinalState;

		#region Properties

		/// <summary>
		/// Read once from the single GruppenExtInfo row, then cached in _gruppenEnabled; the lock
		/// keeps concurrent first reads from racing.
		/// </summary>
		public bool IsGruppenEnabled { get { lock (_gruppenLock) return (_gruppenEnabled ?? (_gruppenEnabled = EinzigeZeile("GruppenExtInfo").GetDataAsBool("IsEnabled"))).Value; } }

		/// <summary>
		/// A missing FrageVokabel table gives null, and null &gt; 0 is false, so no table counts as
		/// no vocabulary.
		/// </summary>
		bool HasVokabeln { get { lock (_vokabelLock) return Tabelle("FrageVokabel")?.Rows.Count > 0; } }

		/// <summary>
		/// Short-circuits: the info row is read only when vocabulary rows exist.
		/// </summary>
		public bool IsVokabelEnabled { get { return HasVokabeln && GetInfoRow().GetDataAsBool("IstVokabelAktiv"); } }

		public static bool IsUsbStickContext { get; set; }

		#endregion
	}
}
