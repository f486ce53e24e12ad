using System.Diagnostics;
using System.Windows;
using Dortetia.Common.Design;

namespace Dortetia.Design
{
	/// <summary>
	/// About window of the common design: product name, version, database date and contact link.
	/// </summary>
	public partial class AboutWindow : Window
	{
		public AboutWindow(IKundenDesign design)
		{
			InitializeComponent();
			Icon = design.AppIcon;
			tbProductName.Text = design.ProductName;
			if (design.DesignDaten != null)
			{
				tbVersion.Text = "Version: " + design.DesignDaten.FullSoftwareVersion;
				tbDatenbank.Text = "Datenbankstand: " + design.DesignDaten.DataBaseLastModification;
			}
			runKontakt.Text = design.KontaktLink;
		}

		private void LinkKontakt_Click(object sender, RoutedEventArgs e)
		{
			Process.Start(runKontakt.Text);
		}
	}
}
