using System.Windows;
using DorteTia.Datenbank;

namespace Dortetia.Windows
{
    /// <summary>
    /// Programmoptionen: die Korrektur der Vokabeleingabe und die Gruppe der Fragenauswahl.
    /// </summary>
    public partial class WindowSettings : Window
    {
        public WindowSettings()
        {
            InitializeComponent();
            KundenDesignLoader.SetWindowIcon(this);

            Datenbankverwaltung db = Datenbankverwaltung.GetInstance();
            if (db.IsVokabelEnabled)
                ctrlCorrectionConfig.Load();
            else
                grpVokabeln.Visibility = Visibility.Collapsed;

            // Die Gruppe wird im Assistenten sofort gespeichert, daher gibt es fuer sie keinen Standard.
            if (db.IsGruppenEnabled)
                ctrlGruppe.Owner = this;
            else
                grpGruppe.Visibility = Visibility.Collapsed;

            btnStandard.IsEnabled = db.IsVokabelEnabled;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (grpVokabeln.Visibility == Visibility.Visible)
                ctrlCorrectionConfig.Save();
            DialogResult = true;
        }

        private void btnStandard_Click(object sender, RoutedEventArgs e)
        {
            ctrlCorrectionConfig.SetToDefault();
        }
    }
}
