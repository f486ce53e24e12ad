using System.Windows;
using System.Windows.Controls;
using FLTheorie;

namespace Dortetia.Theorie.Controls
{
	/// <summary>
	/// The theory documents of Theorie/theorieliste.xml; the chosen one opens with the shell.
	/// </summary>
	public partial class TheorieBrowser : UserControl
	{
		public TheorieBrowser()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Set before InitByLicencing when the licence or a theory list allows the theory.
		/// </summary>
		public static bool IsLicenced { get; set; }

		/// <summary>
		/// Lists the documents when IsLicenced; otherwise the list stays empty.
		/// </summary>
		public void InitByLicencing()
		{
			lbDokumente.ItemsSource = IsLicenced ? TheorieListe.Lesen(TheorieListe.Standardpfad) : null;
		}

		private void LbDokumente_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			btnOeffnen.IsEnabled = lbDokumente.SelectedItem != null;
		}

		private void BtnOeffnen_Click(object sender, RoutedEventArgs e)
		{
			TheorieDokument dokument = lbDokumente.SelectedItem as TheorieDokument;
			if (dokument != null)
				WindowTheorieBrowser.Oeffnen(dokument.Datei, Window.GetWindow(this));
		}
	}
}
