/*
 * Shows the group description from the Gruppenverwaltung singleton in testText and reloads it
 * after a wizard run that ends with true and after the group settings are cleared.
 */
using System.Windows;
using System.Windows.Controls;
using Dortetia.Database.Gruppen;

namespace Dortetia.FragenControls.Gruppen
{
    /// <summary>
    /// Interaction logic for CurrentGroupControl.xaml
    /// </summary>
    public partial class CurrentGroupControl : UserControl
    {
        /// <summary>
        /// Must be set before the wizard button is clicked, because the click handler throws
        /// InvalidOperationException when it is null.
        /// </summary>
        public Window Owner { get; set; }

        public CurrentGroupControl()
        {
            InitializeComponent();
            InitControlAusGruppenDaten();
        }

        private void InitControlAusGruppenDaten()
        {
            testText.Text = Gruppenverwaltung.Instance.GruppenDescription;
        }

        private void btnStartWizard_Click(object sender, RoutedEventArgs e)
        {
            if (Owner == null)
                throw new System.InvalidOperationException("Bitte zuerst dem Control ein Fenster als Owner zuweisen, bevor der Wizzard aufgerufen wird");
            WindowWizard wizard = new WindowWizard(Owner, new GruppenBindingData());
            // ShowDialog returns a nullable bool, so the text is reloaded only on an explicit
            // true, which the wizard sets when its selection is finished.
            bool? mit_fragenauswahl = wizard.ShowDialog();
            if ((mit_fragenauswahl.HasValue) && (mit_fragenauswahl.Value))
                InitControlAusGruppenDaten();
        }

        private void btnClearGruppe_Click(object sender, RoutedEventArgs e)
        {
            // The reload after clearing keeps testText in step with the cleared settings.
            Gruppenverwaltung.Instance.ClearGruppenSettings();
            InitControlAusGruppenDaten();
        }

    }
}
