using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Dortetia.Common.Auswertung;
using Dortetia.Statistic.Manager;
using DorteTia.Auswahldefinition;

namespace Dortetia.Statistic.Controls
{
	/// <summary>
	/// The history of the evaluated runs (AuswertungsstandManager), newest first, with the choice
	/// of a run and of the levels whose questions are repeated. It follows the manager, so a run
	/// added meanwhile shows up.
	/// </summary>
	public partial class StatisticAbfragenCtrl : UserControl
	{
		public StatisticAbfragenCtrl()
		{
			InitializeComponent();
			AuswertungsstandManager.Instance.AuswertungsstaendeChanged += (sender, e) => Aktualisieren();
		}

		/// <summary>
		/// Raised when the run or the levels chosen change.
		/// </summary>
		public event EventHandler SelectionChanged;

		public AuswertungsStand SelectedAuswertungsStand
		{
			get { return lvStaende.SelectedItem == null ? null : (AuswertungsStand)((StatistikZeile)lvStaende.SelectedItem).Daten; }
		}

		public eKenntnisstandAuswahl SelectedKenntnisstandAuswahl
		{
			get { return ctrlAuswahl.Auswahl; }
		}

		/// <summary>
		/// A run is chosen and has questions at the chosen levels.
		/// </summary>
		public bool IsSelected
		{
			get { return SelectedAuswertungsStand != null && AuswertungsstandManager.GetFragenNr(SelectedAuswertungsStand, SelectedKenntnisstandAuswahl).Length > 0; }
		}

		private void StatisticAbfragenCtrl_Loaded(object sender, RoutedEventArgs e)
		{
			Aktualisieren();
		}

		private void Aktualisieren()
		{
			lvStaende.ItemsSource = AuswertungsstandManager.Instance.Auswertungsstaende.Reverse()
				.Select(stand => new StatistikZeile(stand.StartAsString, AuswertungsstandManager.GetStatistik(stand), stand)).ToList();
		}

		private void Auswahl_Changed(object sender, EventArgs e)
		{
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
