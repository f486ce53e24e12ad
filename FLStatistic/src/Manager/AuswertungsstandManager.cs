using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dortetia.Common.Auswertung;
using DorteTia.Auswahldefinition;
using DorteTia.Benutzer;

namespace Dortetia.Statistic.Manager
{
	/// <summary>
	/// The history of the evaluated quiz and exam runs. It is kept in the user data
	/// (Benutzerverwaltung.Instance), so it is saved and loaded with them. Free of WPF types.
	/// </summary>
	public class AuswertungsstandManager
	{
		const string Key_Auswertungsstaende = "Statistik_Auswertungsstaende";

		public static AuswertungsstandManager Instance { get; } = new AuswertungsstandManager();

		AuswertungsstandManager()
		{
		}

		#region Properties

		/// <summary>
		/// The runs in the order they were added; read from the current user data on each call.
		/// </summary>
		public ReadOnlyCollection<AuswertungsStand> Auswertungsstaende
		{
			get { return Liste.AsReadOnly(); }
		}

		List<AuswertungsStand> Liste
		{
			get
			{
				Benutzerdaten daten = Benutzerverwaltung.Instance.Benutzerdaten;
				List<AuswertungsStand> liste = daten.GetDaten<List<AuswertungsStand>>(Key_Auswertungsstaende, null);
				if (liste == null)
					daten.SaveDaten(Key_Auswertungsstaende, liste = new List<AuswertungsStand>());
				return liste;
			}
		}

		#endregion Properties

		#region Events

		/// <summary>
		/// Raised when a run was added.
		/// </summary>
		public event EventHandler AuswertungsstaendeChanged;

		#endregion Events

		#region Methods

		public void Add(AuswertungsStand a_stand)
		{
			Liste.Add(a_stand);
			AuswertungsstaendeChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// The level of a question in the run; a question not graded counts as Unbeantwortet.
		/// </summary>
		public static eKenntnisstand GetKenntnisstand(AuswertungsStand a_stand, int a_fragenNr)
		{
			eKenntnisstand stand;
			return a_stand.KenntnisstandAktuell.TryGetValue(a_fragenNr, out stand) ? stand : eKenntnisstand.Unbeantwortet;
		}

		/// <summary>
		/// The numbers of the run's questions whose level is in the selection, in their order.
		/// </summary>
		public static int[] GetFragenNr(AuswertungsStand a_stand, eKenntnisstandAuswahl a_auswahl)
		{
			return a_stand.Fragendefinition.Auswahl.Where(nr => ((eKenntnisstandAuswahl)GetKenntnisstand(a_stand, nr) & a_auswahl) != 0).ToArray();
		}

		/// <summary>
		/// The number of questions per level Gut, GehtSo, Schlecht and Unbekannt (DREIMAL_RICHTIG
		/// counts as Gut).
		/// </summary>
		public static Dictionary<eKenntnisstand, int> GetStatistik(IEnumerable<eKenntnisstand> a_stufen)
		{
			var stufen = new Dictionary<eKenntnisstand, eKenntnisstandAuswahl>
			{
				{ eKenntnisstand.Gut, eKenntnisstandAuswahl.Gut },
				{ eKenntnisstand.GehtSo, eKenntnisstandAuswahl.Mittelmaessig },
				{ eKenntnisstand.Schlecht, eKenntnisstandAuswahl.Ungenuegend },
				{ eKenntnisstand.Unbekannt, eKenntnisstandAuswahl.Unbekannt },
			};
			return stufen.ToDictionary(stufe => stufe.Key, stufe => a_stufen.Count(stand => ((eKenntnisstandAuswahl)stand & stufe.Value) != 0));
		}

		/// <summary>
		/// GetStatistik of the run's questions.
		/// </summary>
		public static Dictionary<eKenntnisstand, int> GetStatistik(AuswertungsStand a_stand)
		{
			return GetStatistik(a_stand.Fragendefinition.Auswahl.Select(nr => GetKenntnisstand(a_stand, nr)));
		}

		#endregion Methods
	}
}
