using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Dortetia.Common.Auswertung;
using Dortetia.Common.Fragen;
using Dortetia.Statistic.Manager;
using DorteTia.Auswahldefinition;

namespace Dortetia.Statistic.Windows
{
	/// <summary>
	/// The result of a quiz or exam run, per level and (for an exam of several parts) per part,
	/// and the choice what to repeat: the levels, the parts, and whether to learn or to quiz.
	/// Closing it chooses nothing (NixMachen).
	/// </summary>
	public partial class WindowAuswertung : Window
	{
		private readonly AuswertungsStand _stand;
		private eAuswertungDialogResult _ergebnis = eAuswertungDialogResult.NixMachen;
		private eFragenControlMode _aktion = eFragenControlMode.Lernen;

		private WindowAuswertung(AuswertungsStand a_stand, string a_ergebnisText, List<TeilpruefungStatistik> a_teile)
		{
			InitializeComponent();
			_stand = a_stand;
			tbErgebnis.Text = string.IsNullOrEmpty(a_ergebnisText)
				? string.Format("Ergebnis der Abfrage vom {0}: {1} Punkte", a_stand.StartAsString, a_stand.PunkteAktuell.Values.Sum())
				: a_ergebnisText;
			Dictionary<eKenntnisstand, int> statistik = AuswertungsstandManager.GetStatistik(a_stand);
			icStatistik.Tag = (double)statistik.Values.Sum();
			icStatistik.ItemsSource = StatistikKonverter.Convert(statistik);
			if (a_teile != null)
			{
				gbTeile.Visibility = Visibility.Visible;
				foreach (TeilpruefungStatistik teil in a_teile)
				{
					string zaehler = string.Join(", ", teil.Statistik.Where(stufe => stufe.Value > 0).Select(stufe => stufe.Key + ": " + stufe.Value));
					spTeile.Children.Add(new CheckBox { Content = teil.Name + ": " + teil.Kenntnisstand.AsString() + teil.Wertungstext + " (" + zaehler + ")", Tag = teil.Nr, IsChecked = true, Margin = new Thickness(0, 2, 0, 2) });
				}
			}
			Auswahl_Changed(this, EventArgs.Empty);
		}

		#region static Methods

		/// <summary>
		/// The stand is not replaced. Closing the window returns NixMachen.
		/// </summary>
		public static eAuswertungDialogResult ShowDialog(Window a_owner, ref AuswertungsStand a_stand, out eKenntnisstandAuswahl a_auswahl, out eFragenControlMode a_aktion, string a_ergebnisText)
		{
			int[] teile;
			return Zeigen(a_owner, a_stand, a_ergebnisText, null, out a_auswahl, out a_aktion, out teile);
		}

		internal static eAuswertungDialogResult Zeigen(Window a_owner, AuswertungsStand a_stand, string a_ergebnisText, List<TeilpruefungStatistik> a_teile,
			out eKenntnisstandAuswahl a_auswahl, out eFragenControlMode a_aktion, out int[] a_teilfragebogenIds)
		{
			var fenster = new WindowAuswertung(a_stand, a_ergebnisText, a_teile) { Owner = a_owner };
			fenster.ShowDialog();
			a_auswahl = fenster.ctrlAuswahl.Auswahl;
			a_aktion = fenster._aktion;
			a_teilfragebogenIds = fenster.GewaehlteTeile;
			return fenster._ergebnis;
		}

		#endregion static Methods

		private int[] GewaehlteTeile
		{
			get { return spTeile.Children.OfType<CheckBox>().Where(teil => teil.IsChecked == true).Select(teil => (int)teil.Tag).ToArray(); }
		}

		/// <summary>
		/// A repeat needs questions: with parts, a level and a part chosen; without, questions of
		/// the run at the chosen levels.
		/// </summary>
		private void Auswahl_Changed(object sender, EventArgs e)
		{
			if (ctrlAuswahl == null || btnLernen == null)
				return;
			bool moeglich = gbTeile.Visibility == Visibility.Visible
				? ctrlAuswahl.Auswahl != eKenntnisstandAuswahl.Keiner && GewaehlteTeile.Length > 0
				: AuswertungsstandManager.GetFragenNr(_stand, ctrlAuswahl.Auswahl).Length > 0;
			btnLernen.IsEnabled = moeglich;
			btnAbfragen.IsEnabled = moeglich;
		}

		private void BtnLernen_Click(object sender, RoutedEventArgs e)
		{
			Wiederholen(eFragenControlMode.Lernen);
		}

		private void BtnAbfragen_Click(object sender, RoutedEventArgs e)
		{
			Wiederholen(eFragenControlMode.ReAbfrageStatistikEnabled);
		}

		private void Wiederholen(eFragenControlMode a_aktion)
		{
			_aktion = a_aktion;
			_ergebnis = eAuswertungDialogResult.Wiederholen;
			DialogResult = true;
		}
	}
}
