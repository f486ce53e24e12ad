using System.Windows;
using Dortetia.Common.Auswertung;
using Dortetia.Common.Fragen;

namespace Dortetia.Controls.Controls
{
	/// <summary>
	/// Status of the current question of the catalogue in the DataContext: position, number,
	/// topic, points and the last grade.
	/// </summary>
	public partial class CtrlExpandStatus : CtrlExpandBase
	{
		public CtrlExpandStatus()
		{
			InitializeComponent();
		}

		private void CtrlExpandStatus_Loaded(object sender, RoutedEventArgs e)
		{
			UpdateDatenDerAktuellenFrage();
		}

		/// <summary>
		/// Reads the current question again (after a change of question or a grade).
		/// </summary>
		public void UpdateDatenDerAktuellenFrage()
		{
			FragenKatalog katalog = DataContext as FragenKatalog;
			if (katalog == null || katalog.AktuelleFrage == null)
				return;

			IFrageBase frage = katalog.AktuelleFrage;
			tbPosition.Text = "Frage " + (katalog.AlleFragen.IndexOf(frage) + 1) + " von " + katalog.AnzahlFragen;
			tbNummer.Text = "Nr. " + frage.Nummer;
			tbThema.Text = frage.Thema;
			tbPunkte.Text = "Punkte: " + frage.Punkte;
			tbKenntnisstand.Text = "Letzte Bewertung: " + frage.FragenInfo.LetzterKenntnisstand.AsString();
		}
	}
}
