using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Dortetia.Common.Fragen;

namespace Dortetia.Controls.Controls
{
	/// <summary>
	/// Progress through the catalogue in the DataContext and the number of questions per
	/// knowledge level in this run.
	/// </summary>
	public partial class CtrlExpandStatistic : CtrlExpandBase
	{
		public CtrlExpandStatistic()
		{
			InitializeComponent();
		}

		private void CtrlExpandStatistic_Loaded(object sender, RoutedEventArgs e)
		{
			UpdateProgressData();
			FragenKatalog katalog = DataContext as FragenKatalog;
			if (katalog != null)
				KenntnisstandStatistik = katalog.StatistikAktuell;
		}

		/// <summary>
		/// Questions per knowledge level (FragenKatalog.StatistikAktuell).
		/// </summary>
		public List<KeyValuePair<string, int>> KenntnisstandStatistik
		{
			set { icKenntnisstand.ItemsSource = value; }
		}

		/// <summary>
		/// Counts again the questions whose solution has been shown or graded.
		/// </summary>
		public void UpdateProgressData()
		{
			FragenKatalog katalog = DataContext as FragenKatalog;
			if (katalog == null)
				return;

			int bearbeitet = katalog.AlleFragen.Count(frage => frage.CurrentControlMode != eFragenControlMode.QUESTION && frage.CurrentControlMode != eFragenControlMode.VOCABULARY_INPUT);
			pbBearbeitet.Maximum = katalog.AnzahlFragen;
			pbBearbeitet.Value = bearbeitet;
			tbBearbeitet.Text = "Bearbeitet: " + bearbeitet + " von " + katalog.AnzahlFragen;
		}
	}
}
