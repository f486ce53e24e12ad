using Dortetia.Common.Helper;
using Dortetia.FragenControls.Gruppen;
using DorteTia.Benutzer;
using DorteTia.Datenbank;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Dortetia.Database.Gruppen
{

	/// <summary>
	/// Base for group managers, which map target and already held certificates to a group.
	/// </summary>
	public abstract class GruppenmanagerBase
	{
		#region Constants

		/// <summary>
		/// Key under which the group settings are stored.
		/// </summary>
		protected const string Key_GruppenSettings = "Gruppen_Settings";

		#endregion Constants

		/// <summary>
		/// Every character of the platform newline is a split separator, so "\r\n" yields empty
		/// entries between lines.
		/// </summary>
		protected readonly char[] StringSeparator = System.Environment.NewLine.ToCharArray();

		/// <summary>
		/// Separator used when composing group names.
		/// </summary>
		internal const string GroupSeparator = "-";
		internal string groupName;

		/// <summary>
		/// Names of the chosen target certificates, and the Beschreibung of the group they give
		/// (null when none); set by Aktualisieren.
		/// </summary>
		string _zielScheinNamen;
		string _gruppenBeschreibung;

		/// <summary>
		/// ScheinID to Name, from table GruppenScheinInfo.
		/// </summary>
		Dictionary<string, string> _scheinNamen;

		/// <summary>
		/// Copy of table Gruppen.
		/// </summary>
		DataTable _gruppen;

		#region Properties

		/// <summary>
		/// Certificates that are prerequisites for the chosen target certificates.
		/// </summary>
		public abstract List<GruppenScheinInfo> GetVoraussetzungsScheine(string[] a_gewaehlteZielScheine);

		/// <summary>
		/// Returns false when no group matches the given target and held certificates.
		/// </summary>
		public abstract bool TryGetGruppe(string[] ziel, string[] vorhandeneScheine, out SelectedGroupInfo gruppe);

		public string GruppenDescription { get { return _gruppenBeschreibung; } }

		public string ZielScheinDescription { get { return _zielScheinNamen; } }

		#endregion Properties

		#region Methods

		public abstract void SaveGruppenSettings(GruppenSettings a_settings);

		/// <summary>
		/// Reads the group tables and the saved choice again (at start, after
		/// Benutzerverwaltung.Laden). A database without groups gives empty tables.
		/// </summary>
		public void Reload()
		{
			_gruppen = Datenbankverwaltung.GetInstance().GetGruppenTabelle("Gruppen");
			_scheinNamen = new Dictionary<string, string>();
			foreach (DataRow row in Datenbankverwaltung.GetInstance().GetGruppenTabelle("GruppenScheinInfo").Rows)
				_scheinNamen[row.GetDataAsString("ScheinID")] = row.GetDataAsString("Name");
			Aktualisieren();
		}

		/// <summary>
		/// Every target certificate of the groups, each once.
		/// </summary>
		public List<GruppenScheinInfo> GetAlleZielScheine()
		{
			return _gruppen.Rows.Cast<DataRow>().SelectMany(row => Scheine(row, "ZielSchein")).Distinct().Select(Schein).ToList();
		}

		/// <summary>
		/// The saved choice; nothing saved gives empty arrays.
		/// </summary>
		public GruppenSettings GetGruppenSettings()
		{
			return Benutzerverwaltung.Instance.Benutzerdaten.GetDaten<GruppenSettings>(Key_GruppenSettings, null) ?? new GruppenSettings();
		}

		public void ClearGruppenSettings()
		{
			SaveGruppenSettings(new GruppenSettings());
		}

		/// <summary>
		/// Stores the choice in the user data and makes it the current group.
		/// </summary>
		protected void Speichern(GruppenSettings a_settings)
		{
			Benutzerverwaltung.Instance.Benutzerdaten.SaveDaten(Key_GruppenSettings, a_settings);
			Aktualisieren();
		}

		void Aktualisieren()
		{
			GruppenSettings settings = GetGruppenSettings();
			SelectedGroupInfo gruppe;
			_gruppenBeschreibung = TryGetGruppe(settings.ScheinZiel, settings.ScheinVorhanden, out gruppe) ? gruppe.Beschreibung : null;
			_zielScheinNamen = string.Join(", ", settings.ScheinZiel.Select(id => Schein(id).Name));
		}

		/// <summary>
		/// The groups whose target certificates are exactly a_ziele.
		/// </summary>
		protected IEnumerable<DataRow> GruppenMitZiel(string[] a_ziele)
		{
			return _gruppen.Rows.Cast<DataRow>().Where(row => Scheine(row, "ZielSchein").SetEquals(a_ziele));
		}

		/// <summary>
		/// The ScheinIDs of a multi-line column.
		/// </summary>
		protected HashSet<string> Scheine(DataRow row, string spalte)
		{
			return new HashSet<string>((row.GetDataAsString(spalte) ?? "").Split(StringSeparator, StringSplitOptions.RemoveEmptyEntries));
		}

		/// <summary>
		/// A new entry; a certificate missing from GruppenScheinInfo is named by its ID.
		/// </summary>
		protected GruppenScheinInfo Schein(string id)
		{
			string name;
			return new GruppenScheinInfo { ID = id, Name = _scheinNamen.TryGetValue(id, out name) ? name : id };
		}

		#endregion Methods
	}
}
