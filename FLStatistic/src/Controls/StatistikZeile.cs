using System.Collections.Generic;
using DorteTia.Auswahldefinition;

namespace Dortetia.Statistic.Controls
{
	/// <summary>
	/// One row of the statistics lists: a run or a topic with its number of questions per level.
	/// </summary>
	public class StatistikZeile
	{
		public StatistikZeile(string a_name, Dictionary<eKenntnisstand, int> a_statistik, object a_daten)
		{
			Name = a_name;
			Gut = a_statistik[eKenntnisstand.Gut];
			GehtSo = a_statistik[eKenntnisstand.GehtSo];
			Schlecht = a_statistik[eKenntnisstand.Schlecht];
			Unbekannt = a_statistik[eKenntnisstand.Unbekannt];
			Anzahl = Gut + GehtSo + Schlecht + Unbekannt;
			Daten = a_daten;
		}

		public string Name { get; private set; }
		public int Anzahl { get; private set; }
		public int Gut { get; private set; }
		public int GehtSo { get; private set; }
		public int Schlecht { get; private set; }
		public int Unbekannt { get; private set; }
		public string Bewertung { get; set; }

		/// <summary>
		/// The run (AuswertungsStand) or topic of the row.
		/// </summary>
		public object Daten { get; private set; }
	}
}
