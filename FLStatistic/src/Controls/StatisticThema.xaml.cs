/*
 * Shows one row per topic of the given container: the topic's questions are selected from the
 * database, each is mapped to the current user's level, and these levels give the row's counts per
 * level and its rating text.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using Dortetia.Common.Auswertung;
using Dortetia.Common.Helper;
using Dortetia.FragenControls.Auswahl;
using Dortetia.Statistic.Manager;
using DorteTia.Auswahldefinition;
using DorteTia.Benutzer;
using DorteTia.Datenbank;

namespace Dortetia.Statistic.Controls
{
	/// <summary>
	/// The user's knowledge per top-level topic: the overall level of its questions (FragenInfo)
	/// and the rating by the thresholds of ThemenStatistikManager.
	/// </summary>
	public partial class StatisticThema : UserControl
	{
		public StatisticThema()
		{
			InitializeComponent();
		}

		public void SetData(ThemaContainerModel a_themen)
		{
			Benutzerdaten daten = Benutzerverwaltung.Instance.Benutzerdaten;
			// ToList runs each topic's database query here, once, instead of every time the list
			// enumerates its items.
			lvThemen.ItemsSource = a_themen.Themen.Select(thema =>
			{
				var definition = new Fragendefinition { AuswahlModus = eAuswahlModus.Themengebiete, Auswahl = new[] { thema.Id } };
				List<eKenntnisstand> stufen = Datenbankverwaltung.GetInstance().ErstelleAuswahlNurFragen(definition).Rows.Cast<DataRow>()
					.Select(frage => daten.GetFragenInfo(frage.GetDataAsInt("Nr")).GetKentnisstand()).ToList();
				// The topic object itself is kept as the row's Daten.
				return new StatistikZeile(thema.Title, AuswertungsstandManager.GetStatistik(stufen), thema) { Bewertung = ThemenStatistikManager.GetKenntnisstand(stufen).AsString() };
			}).ToList();
		}
	}
}
