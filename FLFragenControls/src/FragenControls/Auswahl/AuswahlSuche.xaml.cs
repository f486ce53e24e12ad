using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DorteTia.Auswahldefinition;

namespace Dortetia.FragenControls.Auswahl
{
    /// <summary>
    /// Suchfeld der Fragen; "Suchen" oder die Eingabetaste stellt die Suchanfrage.
    /// </summary>
    public partial class AuswahlSuche : UserControl
    {
        public event EventHandler<SearchRequestEventArgs> SearchRequest;

        public AuswahlSuche()
        {
            InitializeComponent();
        }

        private void btnSuchen_Click(object sender, RoutedEventArgs e)
        {
            Suchen();
        }

        private void txtSuchbegriff_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                Suchen();
        }

        private void Suchen()
        {
            if (!string.IsNullOrWhiteSpace(txtSuchbegriff.Text))
                SearchRequest?.Invoke(this, new SearchRequestEventArgs(new SearchDefinition { SearchString = txtSuchbegriff.Text.Trim() }));
        }
    }

    /// <summary>
    /// Suchfeld der Vokabeln: gesucht wird im deutschen und im englischen Wort.
    /// </summary>
    public class AuswahlSucheVokabeln : AuswahlSuche
    {
        public AuswahlSucheVokabeln()
        {
            tbBeschriftung.Text = "Vokabeln suchen (Deutsch oder Englisch):";
        }
    }
}
