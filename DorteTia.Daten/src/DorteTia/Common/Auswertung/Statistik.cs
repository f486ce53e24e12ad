using System;
using System.Collections.Generic;
using System.Linq;
using DorteTia.Auswahldefinition;

namespace Dortetia.Common.Auswertung
{
	/// <summary>
	/// The result of one section of an exam sheet.
	/// </summary>
	public class TeilpruefungStatistik
	{
		public string Name { get; set; }

		public int Nr { get; set; }

		public eKenntnisstand Kenntnisstand { get; set; }

		public string Wertungstext { get; set; }

		/// <summary>
		/// Number of questions per level, one bar each (StatistikKonverter.Convert).
		/// </summary>
		public List<KeyValuePair<string, int>> Statistik { get; set; }
	}

	public static class StatistikKonverter
	{
		/// <summary>
		/// A zero count for every level.
		/// </summary>
		public static Dictionary<eKenntnisstand, int> CreateEmptyDict()
		{
			return Enum.GetValues(typeof(eKenntnisstand)).Cast<eKenntnisstand>().Distinct().ToDictionary(stand => stand, stand => 0);
		}

		/// <summary>
		/// The counts as bars for a chart: level name and count, in the order of the levels.
		/// </summary>
		public static List<KeyValuePair<string, int>> Convert(Dictionary<eKenntnisstand, int> dict)
		{
			return dict.OrderBy(eintrag => eintrag.Key).Select(eintrag => new KeyValuePair<string, int>(eintrag.Key.AsString(), eintrag.Value)).ToList();
		}

		public static string AsString(this eKenntnisstand stand)
		{
			switch (stand)
			{
				case eKenntnisstand.Gut: return "Gut";
				case eKenntnisstand.GehtSo: return "Geht so";
				case eKenntnisstand.Schlecht: return "Schlecht";
				case eKenntnisstand.Unbekannt: return "Unbekannt";
				case eKenntnisstand.DREIMAL_RICHTIG: return "Dreimal richtig";
				default: return stand.ToString();
			}
		}
	}
}
