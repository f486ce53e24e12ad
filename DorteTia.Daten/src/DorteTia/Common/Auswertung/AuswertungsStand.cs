using System;
using System.Collections.Generic;
using DorteTia.Auswahldefinition;

namespace Dortetia.Common.Auswertung
{
	/// <summary>
	/// The result of one quiz or exam run: what was asked, when it started, and the latest level
	/// and points of each question. Kept in the history, so it is serialisable.
	/// </summary>
	[Serializable]
	public class AuswertungsStand
	{
		public AuswertungsStand(Fragendefinition fragendefinition)
		{
			Fragendefinition = fragendefinition;
			Start = DateTime.Now;
			KenntnisstandAktuell = new Dictionary<int, eKenntnisstand>();
			PunkteAktuell = new Dictionary<int, int>();
		}

		public Fragendefinition Fragendefinition { get; private set; }

		public DateTime Start { get; private set; }

		public string StartAsString
		{
			get { return Start.ToString("dd.MM.yyyy HH:mm"); }
		}

		public Dictionary<int, eKenntnisstand> KenntnisstandAktuell { get; private set; }

		public Dictionary<int, int> PunkteAktuell { get; private set; }

		/// <summary>
		/// A question graded again replaces its earlier level and points.
		/// </summary>
		public void UpdateFragenstand(int fragenNr, eKenntnisstand stand, int punkte)
		{
			KenntnisstandAktuell[fragenNr] = stand;
			PunkteAktuell[fragenNr] = punkte;
		}
	}

	/// <summary>
	/// What the evaluation dialog asks for: nothing more (NixMachen, also called Close) or a repeat.
	/// </summary>
	public enum eAuswertungDialogResult
	{
		NixMachen = 0,
		Close = NixMachen,
		Wiederholen = 1,
	}
}
