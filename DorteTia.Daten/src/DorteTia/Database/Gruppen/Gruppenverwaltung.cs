using Dortetia.Common.Helper;
using DorteTia.Datenbank;

namespace Dortetia.Database.Gruppen
{
	public static class Gruppenverwaltung
	{
		static readonly object lockSingleton = new object();
		/// <summary>
		/// Created lazily under lockSingleton.
		/// </summary>
		static GruppenmanagerBase _instance = null;

		#region Properties

		public static GruppenmanagerBase Instance { get { lock (lockSingleton) return _instance ?? (_instance = Erstellen()); } }

		#endregion Properties

		/// <summary>
		/// The manager for GruppenExtInfo.Modus; a database without groups gives Kombinieren over
		/// empty tables. Reload must be called before use (App does so at start).
		/// </summary>
		static GruppenmanagerBase Erstellen()
		{
			if (Datenbankverwaltung.GetInstance().GetGruppenExtInfoRow().GetDataAsInt("Modus") == (int)eGruppenModus.Summe)
				return new GruppenmanagerSumme();
			return new GruppenmanagerKombinieren();
		}
	}
}
