using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DorteTia.Auswahldefinition;

namespace Dortetia.Statistic.Controls
{
	/// <summary>
	/// The choice of the knowledge levels whose questions are repeated; all but Gut at first.
	/// </summary>
	public partial class KenntnisstandAuswahlCtrl : UserControl
	{
		public KenntnisstandAuswahlCtrl()
		{
			InitializeComponent();
		}

		public event EventHandler AuswahlChanged;

		public eKenntnisstandAuswahl Auswahl
		{
			get
			{
				return wpStufen.Children.OfType<CheckBox>().Where(stufe => stufe.IsChecked == true)
					.Aggregate(eKenntnisstandAuswahl.Keiner, (auswahl, stufe) => auswahl | (eKenntnisstandAuswahl)Enum.Parse(typeof(eKenntnisstandAuswahl), (string)stufe.Tag));
			}
		}

		private void Stufe_Changed(object sender, RoutedEventArgs e)
		{
			AuswahlChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
