using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DorteTia.Auswahldefinition;
using Dortetia.Common.Auswertung;

namespace Dortetia.Common.Fragen
{
	/// <summary>
	/// The questions of one learning, quiz or exam run, the current question and the run's
	/// evaluation.
	/// </summary>
	public class FragenKatalog : INotifyPropertyChanged, IDisposable, IEnumerable<IFrageBase>
	{
		private IFrageBase _aktuelleFrage;

		public event PropertyChangedEventHandler PropertyChanged;

		public FragenKatalog(string titel, string unterTitel, ObservableCollection<IFrageBase> fragen, Fragendefinition def)
		{
			Titel = titel;
			UnterTitel = unterTitel;
			AlleFragen = fragen;
			// The evaluation keeps the numbers of the questions asked, so a repeat can pick from
			// them whatever the selection was made by; the filters that chose them are done.
			var standDefinition = def.Clone();
			standDefinition.AuswahlModus = eAuswahlModus.FragenNr;
			standDefinition.Auswahl = fragen.Select(frage => frage.Nummer).ToArray();
			standDefinition.Kenntnisstand = eKenntnisstandAuswahl.Alle;
			standDefinition.LetzterZugriffVorTagen = 0;
			AuswertungsStand = new AuswertungsStand(standDefinition);
			_aktuelleFrage = fragen.FirstOrDefault();
		}

		public string Titel { get; set; }

		public string UnterTitel { get; set; }

		public string Starthinweis { get; set; }

		public int ZeitVorgabeInMinuten { get; set; }

		public int ZeitOriginal => ZeitVorgabeInMinuten;

		public ObservableCollection<IFrageBase> AlleFragen { get; private set; }

		public int AnzahlFragen
		{
			get { return AlleFragen.Count; }
		}

		public IFrageBase AktuelleFrage
		{
			get { return _aktuelleFrage; }
			private set
			{
				_aktuelleFrage = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("AktuelleFrage"));
			}
		}

		/// <summary>
		/// Position of the current question; the list can be re-sorted in place.
		/// </summary>
		private int AktuellerIndex
		{
			get { return AlleFragen.IndexOf(AktuelleFrage); }
		}

		public bool IsErsteFrage
		{
			get { return AktuellerIndex <= 0; }
		}

		public bool IsLetzteFrage
		{
			get { return AktuellerIndex >= AlleFragen.Count - 1; }
		}

		public void GoBack()
		{
			if (!IsErsteFrage)
				AktuelleFrage = AlleFragen[AktuellerIndex - 1];
		}

		public void GoForward()
		{
			if (!IsLetzteFrage)
				AktuelleFrage = AlleFragen[AktuellerIndex + 1];
		}

		public void SetAktuelleFrage(IFrageBase frage)
		{
			if (AlleFragen.Contains(frage))
				AktuelleFrage = frage;
		}

		public AuswertungsStand AuswertungsStand { get; private set; }

		public AuswertungsStand GetAuswertungsstand() => AuswertungsStand;

		/// <summary>
		/// Number of questions per level in this run; a question not graded yet counts as Unbekannt.
		/// </summary>
		public List<KeyValuePair<string, int>> StatistikAktuell
		{
			get
			{
				var dict = StatistikKonverter.CreateEmptyDict();
				foreach (var frage in AlleFragen)
				{
					eKenntnisstand stand;
					dict[AuswertungsStand.KenntnisstandAktuell.TryGetValue(frage.Nummer, out stand) ? stand : eKenntnisstand.Unbekannt]++;
				}
				return StatistikKonverter.Convert(dict);
			}
		}

		public IEnumerator<IFrageBase> GetEnumerator()
		{
			return AlleFragen.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Releases the questions' pictures. The evaluation stays usable, because the windows read it
		/// after the quiz window has closed.
		/// </summary>
		public void Dispose()
		{
			foreach (var frage in AlleFragen)
				frage.Dispose();
		}
	}
}
