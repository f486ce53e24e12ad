using Dortetia;
using Dortetia.Common.Auswertung;
using Dortetia.Common.Helper;
using Dortetia.FragenControls.Auswahl;
using DorteTia.Auswahldefinition;
using DorteTia.Benutzer;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace DorteTia.Datenbank
{
	public partial class Datenbankverwaltung
	{
		#region Tabellen lesen

		/// <summary>
		/// Folder of the database that CheckDatabase found; the media folder sits in it.
		/// </summary>
		internal static string Datenbankordner { get { return Path.GetDirectoryName(gefundeneDatenbank); } }

		/// <summary>
		/// The rows of a cached table, to read only; none when the table is absent.
		/// </summary>
		internal IEnumerable<DataRow> Zeilen(string name)
		{
			DataTable tabelle = Tabelle(name);
			return tabelle == null ? Enumerable.Empty<DataRow>() : tabelle.Rows.Cast<DataRow>();
		}

		/// <summary>
		/// A new table with the chosen rows of a table; an empty table when it is absent.
		/// </summary>
		DataTable Kopie(string name, Func<DataRow, bool> auswahl)
		{
			DataTable tabelle = Tabelle(name);
			if (tabelle == null)
				return new DataTable(name);
			DataTable kopie = tabelle.Clone();
			foreach (DataRow zeile in tabelle.Rows.Cast<DataRow>().Where(auswahl))
				kopie.ImportRow(zeile);
			return kopie;
		}

		/// <summary>
		/// The numbers of the questions that pass the filter, ascending.
		/// </summary>
		List<int> FragenNr(Func<DataRow, bool> auswahl)
		{
			return Zeilen("Frage").Where(auswahl).Select(frage => frage.GetDataAsInt("Nr")).OrderBy(nr => nr).ToList();
		}

		/// <summary>
		/// A new table with the question rows of these numbers, in their order (unknown numbers are
		/// left out), the topic name as column Name and, in vocabulary mode, the FrageVokabel columns.
		/// </summary>
		DataTable ErstelleFragenTabelle(IEnumerable<int> nummern)
		{
			DataTable fragen = Tabelle("Frage");
			Dictionary<int, DataRow> frageNachNr = fragen.Rows.Cast<DataRow>().ToDictionary(frage => frage.GetDataAsInt("Nr"));
			Dictionary<int, string> themaNachId = Zeilen("Thema").ToDictionary(thema => thema.GetDataAsInt("ID"), thema => thema.GetDataAsString("Name"));
			DataTable vokabeln = IsVokabelEnabled ? Tabelle("FrageVokabel") : new DataTable();
			Dictionary<int, DataRow> vokabelNachNr = vokabeln.Rows.Cast<DataRow>().ToDictionary(vokabel => vokabel.GetDataAsInt("VokNr"));
			DataTable ergebnis = fragen.Clone();
			ergebnis.Columns.Add("Name", typeof(string));
			foreach (DataColumn spalte in vokabeln.Columns)
				ergebnis.Columns.Add(spalte.ColumnName, spalte.DataType);
			foreach (int nr in nummern)
			{
				DataRow frage, vokabel;
				string thema;
				if (!frageNachNr.TryGetValue(nr, out frage))
					continue;
				object[] werte = new object[ergebnis.Columns.Count];
				frage.ItemArray.CopyTo(werte, 0);
				if (themaNachId.TryGetValue(frage.GetDataAsInt("ThemaID"), out thema))
					werte[fragen.Columns.Count] = thema;
				if (vokabelNachNr.TryGetValue(nr, out vokabel))
					vokabel.ItemArray.CopyTo(werte, fragen.Columns.Count + 1);
				ergebnis.Rows.Add(werte);
			}
			return ergebnis;
		}

		#endregion

		#region Themen

		/// <summary>
		/// The topic tree; with virtual topics on, the parts of a large topic are its sub-topics.
		/// </summary>
		public ThemaContainerModel GetThemen()
		{
			List<ThemaViewModel> themen = new List<ThemaViewModel>();
			foreach (DataRow thema in Zeilen("Thema"))
			{
				int id = thema.GetDataAsInt("ID");
				string name = thema.GetDataAsString("Name");
				List<ThemaViewModel> teile = VirtuelleTeile(FragenNrDesThemas(id)).Select((nummern, i) => MitKenntnisstand(new ThemaViewModel(VirtualThemenHelper.GetVirtualId(id, i + 1),
					name + " " + (i + 1), string.Format("Fragen {0} bis {1}", nummern.First(), nummern.Last()), new ThemaViewModel[0]))).ToList();
				themen.Add(MitKenntnisstand(new ThemaViewModel(id, name, thema.GetDataAsString("Kurzbeschreibung"), teile)));
			}
			return new ThemaContainerModel(themen);
		}

		/// <summary>
		/// The user's knowledge of the topic, rated by ThemenStatistikManager, as image and tooltip.
		/// </summary>
		ThemaViewModel MitKenntnisstand(ThemaViewModel thema)
		{
			List<eKenntnisstand> stufen = FragenNrDesThemas(thema.Id).Select(nr => Benutzerverwaltung.Instance.Benutzerdaten.GetFragenInfo(nr).GetKentnisstand()).ToList();
			eKenntnisstand stand = ThemenStatistikManager.GetKenntnisstand(stufen);
			string bild = stand == eKenntnisstand.Gut ? "SmileyOK" : stand == eKenntnisstand.GehtSo ? "SmileyGehtSo" : stand == eKenntnisstand.Schlecht ? "SmileyFalsch" : "IconUnbearbeitet";
			thema.KenntnisImage = new BitmapImage(new Uri("pack://application:,,,/FLDesign;component/CentralDesign/Images/" + bild + ".png"));
			thema.KenntnisToolTip = "Kenntnisstand: " + stand.AsString();
			return thema;
		}

		/// <summary>
		/// With virtual topics on, a topic of at least VirtualThemenAnzahlMin questions is split,
		/// by ascending number, into parts of VirtualThemenAnzahlDefault questions; otherwise it has no parts.
		/// </summary>
		List<List<int>> VirtuelleTeile(List<int> nummernDesThemas)
		{
			DataRow einstellungen = GetEinstellungenRow();
			int anzahl = einstellungen.GetDataAsInt("VirtualThemenAnzahlDefault");
			List<List<int>> teile = new List<List<int>>();
			if (!VirtualThemenHelper.IsActive || anzahl <= 0 || nummernDesThemas.Count < einstellungen.GetDataAsInt("VirtualThemenAnzahlMin"))
				return teile;
			for (int i = 0; i < nummernDesThemas.Count; i += anzahl)
				teile.Add(nummernDesThemas.Skip(i).Take(anzahl).ToList());
			return teile;
		}

		/// <summary>
		/// The question numbers of a topic, ascending; of a virtual topic only its part.
		/// </summary>
		List<int> FragenNrDesThemas(int id)
		{
			int themaId = VirtualThemenHelper.GetIdFromVirtualId(id);
			int teil = VirtualThemenHelper.GetTeilFromVirtualId(id);
			List<int> nummern = FragenNr(frage => frage.GetDataAsInt("ThemaID") == themaId);
			return teil == 0 ? nummern : VirtuelleTeile(nummern).ElementAtOrDefault(teil - 1) ?? new List<int>();
		}

		#endregion

		#region Fragen

		public int GetMinimaleFragenNr()
		{
			return FragenNr(frage => true).DefaultIfEmpty().First();
		}

		public int GetMaximaleFragenNr()
		{
			return FragenNr(frage => true).DefaultIfEmpty().Last();
		}

		/// <summary>
		/// A new table of the selected questions on each call, since callers remove rows from it.
		/// Topics, ranges and exam sheets give ascending numbers; lists of numbers keep their order.
		/// </summary>
		public DataTable ErstelleAuswahlNurFragen(Fragendefinition def)
		{
			IEnumerable<int> nummern;
			switch (def.AuswahlModus)
			{
				case eAuswahlModus.Themengebiete:
					nummern = def.Auswahl.SelectMany(FragenNrDesThemas).Distinct().OrderBy(nr => nr);
					break;
				case eAuswahlModus.Von_Bis:
					nummern = FragenNr(frage => frage.GetDataAsInt("Nr") >= def.Auswahl[0] && frage.GetDataAsInt("Nr") <= def.Auswahl[1]);
					break;
				case eAuswahlModus.Pruefung:
					nummern = Zeilen("Teilfragebogen").Where(teil => def.Auswahl.Contains(teil.GetDataAsInt("FragebogenID")))
						.SelectMany(teil => FragenNrDesTeils(teil.GetDataAsInt("ID"))).Distinct().OrderBy(nr => nr);
					break;
				default:
					nummern = def.Auswahl;
					break;
			}
			return ErstelleFragenTabelle(nummern);
		}

		/// <summary>
		/// The questions whose text or answers (in vocabulary mode: German or English word) match
		/// the search string as a LIKE pattern; null and the error text when the pattern cannot be run.
		/// </summary>
		public DataTable SearchFragen(SearchDefinition def, out int count, out string err)
		{
			count = 0;
			err = null;
			try
			{
				DataTable fragen = ErstelleFragenTabelle(FragenNr(frage => true));
				string[] spalten = IsVokabelEnabled ? new[] { "Deutsch", "Englisch" }
					: new[] { "Frage", "Musterantwort" }.Concat(Enumerable.Range(1, 7).Select(i => "Alternative" + i)).ToArray();
				string muster = "'%" + def.SearchString.Replace("'", "''") + "%'";
				string filter = string.Join(" OR ", spalten.Where(fragen.Columns.Contains).Select(spalte => "[" + spalte + "] LIKE " + muster));
				DataTable ergebnis = fragen.Clone();
				foreach (DataRow zeile in fragen.Select(filter))
					ergebnis.ImportRow(zeile);
				count = ergebnis.Rows.Count;
				return ergebnis;
			}
			catch (Exception ex)
			{
				err = ex.Message;
				return null;
			}
		}

		/// <summary>
		/// The Hilfetext rows of a question; never null.
		/// </summary>
		public DataTable GetZusatzInfos(int fragenNr)
		{
			return Kopie("Hilfetext", hilfe => hilfe.GetDataAsInt("FrageNr") == fragenNr);
		}

		#endregion

		#region Pruefungen

		/// <summary>
		/// Name and Kurzbeschreibung of each exam sheet, by Fragebogen.ID.
		/// </summary>
		public Dictionary<int, string[]> GetPruefungen()
		{
			return Zeilen("Fragebogen").ToDictionary(bogen => bogen.GetDataAsInt("ID"),
				bogen => new[] { bogen.GetDataAsString("Name"), bogen.GetDataAsString("Kurzbeschreibung") });
		}

		/// <summary>
		/// The Fragebogen row, or null when there is none with this ID.
		/// </summary>
		public DataRow GetPruefungInfoRow(int fragebogenNr)
		{
			return Kopie("Fragebogen", bogen => bogen.GetDataAsInt("ID") == fragebogenNr).Rows.Cast<DataRow>().FirstOrDefault();
		}

		/// <summary>
		/// The Teilfragebogen rows of the sheet ordered by ID and, by Teilfragebogen.ID, their
		/// question numbers; an auto-generated part keeps AutogeneratedAnzahl numbers drawn at random.
		/// </summary>
		public Dictionary<int, List<int>> ErstelleFragennummernNachPruefungsNr(int fragebogenNr, out List<DataRow> teilFragebogen)
		{
			teilFragebogen = Kopie("Teilfragebogen", teil => teil.GetDataAsInt("FragebogenID") == fragebogenNr).Rows.Cast<DataRow>()
				.OrderBy(teil => teil.GetDataAsInt("ID")).ToList();
			Dictionary<int, List<int>> fragenNr = new Dictionary<int, List<int>>();
			foreach (DataRow teil in teilFragebogen)
			{
				List<int> nummern = FragenNrDesTeils(teil.GetDataAsInt("ID"));
				if (teil.GetDataAsBool("AutogeneratedEnabled"))
					lock (zufall)
						while (nummern.Count > teil.GetDataAsInt("AutogeneratedAnzahl"))
							nummern.RemoveAt(zufall.Next(nummern.Count));
				fragenNr[teil.GetDataAsInt("ID")] = nummern;
			}
			return fragenNr;
		}

		/// <summary>
		/// The existing question numbers in the TeilgruppenFragenNr ranges of a Teilfragebogen, range by range.
		/// </summary>
		List<int> FragenNrDesTeils(int teilId)
		{
			List<int> alle = FragenNr(frage => true);
			return Zeilen("TeilgruppenFragenNr").Where(bereich => bereich.GetDataAsInt("TeilgruppenID") == teilId)
				.SelectMany(bereich => alle.Where(nr => nr >= bereich.GetDataAsInt("FragenNrMin") && nr <= bereich.GetDataAsInt("FragenNrMax")))
				.Distinct().ToList();
		}

		#endregion

		#region Anlagen

		public bool IsAnlagenVorhanden()
		{
			return !string.IsNullOrEmpty(GetAnlagenFilename());
		}

		/// <summary>
		/// Datei of the first Anlage row, relative to the media folder; null without one.
		/// </summary>
		public string GetAnlagenFilename()
		{
			return Zeilen("Anlage").Select(anlage => anlage.GetDataAsString("Datei")).FirstOrDefault();
		}

		#endregion
	}
}
