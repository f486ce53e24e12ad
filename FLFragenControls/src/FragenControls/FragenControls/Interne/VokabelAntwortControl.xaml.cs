/*
 * Shows the answer area for a vocabulary question in one of four modes chosen by SetToMode: only
 * the answer label, the correct answer, the input box, or the correction with a border style for
 * the last knowledge level. The DataContext supplies the FrageVokabel, whose corrected answer
 * fills the read-only rich text box. Return in the input box either switches the question itself
 * to correction mode or, when IsDatenVorhanden is false, raises JumpToNextVokabelRequired, which
 * Return in the answer box raises too. Text changes are passed on through
 * UserTextEingabeHasChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Dortetia.Common.Fragen;
using Dortetia.FragenControls.FragenData;

namespace Dortetia.FragenControls.FragenControls.Interne
{
    /// <summary>
    /// Interaction logic for VokabelAntwortControl.xaml
    /// </summary>
    public partial class VokabelAntwortControl : UserControl
    {
        /// <summary>
        /// Both events pass the current question, which is null when the DataContext is not a
        /// FrageVokabel.
        /// </summary>
        public event Action<IFrageBase> UserTextEingabeHasChanged;
        public event Action<IFrageBase> JumpToNextVokabelRequired;

        public VokabelAntwortControl()
        {
            this.InitializeComponent();

            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                // Dadurch kann die Breite angepasst werden:
                this.Width = Double.NaN;
                this.Height = Double.NaN;
            }
        }

        private FrageVokabel CurrentAufgabe { get; set; }

        /// <summary>
        /// Any other DataContext sets CurrentAufgabe to null and leaves the shown answer unchanged.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.CurrentAufgabe = e.NewValue as FrageVokabel;

            if (this.CurrentAufgabe != null)
            {
                this.rtfSystemAntwort.Document = this.CurrentAufgabe.CorrectedAntwort;
            }
        }

        public TextBox UserAntwortBox
        {
            get { return this.tbUserAntwort; }
        }

        /// <summary>
        /// MitKorrektur and Korrektur read CurrentAufgabe.CorrectedAntwort, so they need a
        /// FrageVokabel as DataContext beforehand; values not listed leave the layout unchanged.
        /// </summary>
        public void SetToMode(eFragenControlMode mode)
        {
            switch (mode)
            {
                case eFragenControlMode.OnlyAskText:
                    this.labelKorrektur.Text = Properties.Resources.STR_Antwort;
                    this.antwortSystem.Visibility = Visibility.Collapsed;
                    this.borderUserAntwort.Visibility = Visibility.Collapsed;
                    break;
                case eFragenControlMode.MitKorrektur:
                    this.antwortSystem.Visibility = Visibility.Visible;
                    this.borderUserAntwort.Visibility = Visibility.Collapsed;
                    // MitKorrektur always shows the OK style, whatever the knowledge level.
                    this.antwortSystem.Style = this.Resources["borderAntwortStyle_OK"] as Style;
                    this.rtfSystemAntwort.Document = CurrentAufgabe.CorrectedAntwort;
                    break;
                case eFragenControlMode.MitAntwortEingabe:
                    this.antwortSystem.Visibility = Visibility.Collapsed;
                    this.borderUserAntwort.Visibility = Visibility.Visible;
                    this.tbUserAntwort.Focus();
                    break;
                case eFragenControlMode.Korrektur:
                    this.antwortSystem.Visibility = Visibility.Visible;
                    this.borderUserAntwort.Visibility = Visibility.Collapsed;
                    this.antwortSystem.Style = this.GetCurrentStyleForBorder();
                    this.rtfSystemAntwort.Document = CurrentAufgabe.CorrectedAntwort;
                    this.rtfSystemAntwort.Focus();
                    break;
            }
        }

        /// <summary>
        /// Maps the last knowledge level to a border style; any level other than Falsch, GehtSo or
        /// OK gets the Unklar style.
        /// </summary>
        private Style GetCurrentStyleForBorder()
        {
            switch (CurrentAufgabe.FragenInfo.LetzterKenntnisstand)
            {
                case global::DorteTia.Auswahldefinition.eKenntnisstand.Falsch:
                    return this.Resources["borderAntwortFreiTextStyle_Falsch"] as Style;
                case global::DorteTia.Auswahldefinition.eKenntnisstand.GehtSo:
                    return this.Resources["borderAntwortFreiTextStyle_GehtSo"] as Style;
                case global::DorteTia.Auswahldefinition.eKenntnisstand.OK:
                    return this.Resources["borderAntwortStyle_OK"] as Style;
                default:
                    return this.Resources["borderAntwortFreiTextStyle_Unklar"] as Style;
            }
        }

        private void tbUserAntwort_KeyDown(object sender, KeyEventArgs e)
        {
            // Return counts only while the question itself is in answer-input mode; in any other
            // mode the key is ignored.
            if (e.Key == Key.Return && this.CurrentAufgabe != null && this.CurrentAufgabe.CurrentControlMode == eFragenControlMode.MitAntwortEingabe)
            {
                //Von diesem Controll aus keine InputAdvanced auslösen!
                if (this.CurrentAufgabe.IsDatenVorhanden)
                {
                    //Verursacht den Wechsel in den Korrektur-Mode
                    this.CurrentAufgabe.SetControlMode(eFragenControlMode.Korrektur);
                }
                else
                {
                    //Erst mal öffentlich machen, daß es weiter gehen soll
                    this.WishJumpToNextVokabel();
                }
            }
        }

        private void tbUserAntwort_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.UserTextEingabeHasChanged != null)
            {
                this.UserTextEingabeHasChanged.Invoke(this.CurrentAufgabe);
            }
        }

        private void rtfSystemAntwort_KeyDown(object sender, KeyEventArgs e)
        {
            //Für Analyse (rtfSystemAntwort readonly)
            if (e.Key == Key.Return)
            {
                this.WishJumpToNextVokabel();
            }
        }

        /// <summary>
        /// Does nothing when no one has subscribed.
        /// </summary>
        private void WishJumpToNextVokabel()
        {
            // Wenn dieses Event wirklich eine Implementierung hat, sollte das
            // JumpToNextTask-Event schon im Controller-Code verkettet worden sein
            if (this.JumpToNextVokabelRequired != null)
            {
                this.JumpToNextVokabelRequired.Invoke(this.CurrentAufgabe);
            }
        }
    }
}
