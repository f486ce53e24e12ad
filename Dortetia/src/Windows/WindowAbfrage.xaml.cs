/*
 * Runs the quiz window for one question catalog. The constructor binds the catalog, restores the
 * per-catalog auto-play flags and the window size, and subscribes to events of the question
 * visualizer, the catalog and the overview tab. Button clicks and visualizer events move the
 * current question through its control modes. After such changes SetButtonState recomputes which
 * navigation and audio buttons are enabled or visible, while mode changes also feed points and
 * progress into the status and statistic expanders and may start audio playback. On closing,
 * window state, size, expander states and auto-play flags are stored, the subscriptions are
 * removed and the catalog is disposed asynchronously.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using FLTheorie;
using Dortetia.Controls.Controls;
using Dortetia.License;
using Dortetia.FragenControls.FragenControls;
using Dortetia.Common.Fragen;
using Dortetia.FragenControls.FragenData;
using DorteTia.Benutzer;
using DorteTia.Auswahldefinition;

namespace Dortetia.Windows
{
    /// <summary>
    /// Interaction logic for WindowAbfrage.xaml
    /// </summary>
    public partial class WindowAbfrage : Window
    {
        /// <summary>
        /// Assigned by the constructor that takes a catalog and set to null in Dispose; handlers
        /// that use it without a null check rely on that constructor having been used.
        /// </summary>
        private FragenKatalog Katalog { get; set; }
        /// <summary>
        /// Set to true only by ButtonGoToAuswertungClicked, so after the window closes the caller
        /// can tell an evaluation request from any other way of closing, where it stays false.
        /// </summary>
        public bool BeendetMitAuswertung { get; set; }

        // Nur für XAML !
        internal WindowAbfrage()
        {

        }

        /// <summary>
        /// The catalog must already have a current question, because
        /// Katalog.AktuelleFrage.CurrentControlMode is read before any event is wired.
        /// </summary>
        internal WindowAbfrage(FragenKatalog katalog)
        {
            // Must run first: every named control used below is created by InitializeComponent.
            InitializeComponent();

            // Icons werden für Kundenanpassung ausgestauscht, und werden daher sonst nicht richtig geladen
            KundenDesignLoader.SetWindowIcon(this);
            // Copies the icon only after SetWindowIcon has replaced it, so the questions tab shows
            // the same customized image as the window.
            this.tabIconFragen.Source = this.Icon;

            this.Katalog = katalog;
            // XAML bindings of the window resolve against the catalog itself.
            DataContext = Katalog;

            // Setzte die Überschrift des Katalogs
            Title = KundenDesignLoader.ProductName + " - " + Katalog.Titel;

            // When the window opens on a question that is still unanswered, both evaluation
            // buttons are hidden.
            if (Katalog.AktuelleFrage.CurrentControlMode == eFragenControlMode.QUESTION)
            {
                btnAuswertung1.Visibility = btnAuswertung2.Visibility = System.Windows.Visibility.Hidden;
            }


            // Das ExpanderControl mit den Theorielinks mit Status versehen
            if (LicenseRightsManager.IsTheorieAllowed == true)
            {
                // Without the theory license explLinks keeps the state it has from XAML.
                explLinks.IsLicenced = true;
                explLinks.Visibility = System.Windows.Visibility.Visible;
            }

            // Must run before SetButtonState and before the Loaded event, because AutoPlayAudio in
            // AbfrageWindow_Loaded reads the checkbox states filled in here.
            LoadUserSettings();
            SetButtonState();

            // Befehle Registrieren
            fragenVizualizer.ControlModeChangedEvent += this.VizualizerControlModeChangedEvent;
            // Each of these subscriptions, and the two below, is removed again in
            // AbfrageWindow_Closed; a handler added here needs a matching removal there.
            fragenVizualizer.AnkreuzControlChecked += this.AnkreuzControlWurdeAngekreuzt;
            fragenVizualizer.TextEingabeChanged += this.FreitextMaskeDatenGeaendert;
            fragenVizualizer.JumpToNextQuestionWished += this.JumpToNextQuestionWishedByVisualizer;

            // Bei Änderung der aktuellen Frage die Buttons zurücksetzen
            katalog.PropertyChanged += this.SetBtnStateIfAktuelleFrageChanged;

            // Bei Sprung von der Übersicht aus müssen die Fragen-Tabs aufgerufen werden
            ucOverview.JumpsToSpecialQuestion += this.JumpsToSpecialQuestionByOverview;


            // Fenstergröße laden
            this.Width = Properties.Settings.Default.WinAbfrage_Size.Width;
            // Size comes from settings here, but the window state is applied later in
            // AbfrageWindow_Loaded.
            this.Height = Properties.Settings.Default.WinAbfrage_Size.Height;
        }

        private void AbfrageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Compares against the WindowState.ToString() value written in AbfrageWindow_Closing;
            // any other stored text, including an empty one, opens the window in Normal state.
            if (Properties.Settings.Default.WinAbfrage_WindowState == "Maximized")
            {
                WindowState = System.Windows.WindowState.Maximized;
            }
            else
            {
                WindowState = System.Windows.WindowState.Normal;
            }
            // Restores the three expanders; their ExpandingChanged handlers below write any later
            // change back into the same settings.
            this.expStatistic.ChangeExpanding(Properties.Settings.Default.WinAbfrage_ExpStatisticIsExpanded);
            this.expStatus.ChangeExpanding(Properties.Settings.Default.WinAbfrage_ExpStatusIsExpanded);
            this.expTime.ChangeExpanding(Properties.Settings.Default.WinAbfrage_ExpTimeIsExpanded);

            // SHOW_CORRECTION is passed as the last mode, so a question that is already resolved
            // reads the question first, as on a fresh display.
            this.AutoPlayAudio(eFragenControlMode.SHOW_CORRECTION);

            // The resolve-all button is offered only while the current question is unanswered;
            // BtnResolveAll_Click hides it again after use.
            if (Katalog.AktuelleFrage.CurrentControlMode == eFragenControlMode.QUESTION)
            {
                btnResolveAll.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                btnResolveAll.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void LoadUserSettings()
        {
            Benutzerverwaltung verwaltung = Benutzerverwaltung.Instance;
            Benutzerdaten benutzerdaten = verwaltung.Benutzerdaten;

            if (Katalog != null)
            {
                // Keys carry the catalog title, so every catalog keeps its own auto-play flags,
                // defaulting to false when nothing is stored; AbfrageWindow_Closing writes the
                // same keys.
                cbAutoPlayFrage.IsChecked = benutzerdaten.GetDaten<bool>("SETTING_AutoPlayQuestion" + Katalog.Titel, false);
                cbAutoPlayAntwort.IsChecked = benutzerdaten.GetDaten<bool>("SETTING_AutoPlayAnswer" + Katalog.Titel, false);
            }
        }

        /// <summary>
        /// Maps a knowledge level to points: Wissend gives maxPunkte, HalbWissend gives half
        /// rounded to even, and every other level gives 0. Halving an int leaves only .0 or .5, so
        /// the rounding mode decides odd maxima: 5 gives 2.5 and then 2, 7 gives 3.5 and then 4, 3
        /// gives 1.5 and then 2.
        /// </summary>
        internal static int GetPunkte(eKenntnisstand kenntnisstand, int maxPunkte)
        {
            switch (kenntnisstand)
            {
                case eKenntnisstand.HalbWissend:
                    return (int)Math.Round((double)maxPunkte / 2, 0, MidpointRounding.ToEven);
                case eKenntnisstand.Wissend: return maxPunkte;
                default: return 0;
            }
        }

        private void VizualizerControlModeChangedEvent(eFragenControlMode mode)
        {
            // For CORRECTION_TREE_IO the last knowledge level and the points GetPunkte derives
            // from it are recorded under the question number first, and only then are the status
            // bars, the progress data and the radar statistic refreshed.
            if (mode == eFragenControlMode.CORRECTION_TREE_IO)
            {
                Katalog.GetAuswertungsstand().UpdateFragenstand(Katalog.AktuelleFrage.Nummer, Katalog.AktuelleFrage.FragenInfo.LetzterKenntnisstand, GetPunkte(Katalog.AktuelleFrage.FragenInfo.LetzterKenntnisstand, Katalog.AktuelleFrage.Punkte));

                // Die entsprechenden KenntnisstandBalken müssen geupdated werden
                expStatus.UpdateDatenDerAktuellenFrage();
                expStatistic.UpdateProgressData();

                // Der KenntnisstandBalken für das Radar muss geupdated werden
                expStatistic.KenntnisstandStatistik = Katalog.StatistikAktuell;
                // Needed here because this mode change comes from the visualizer and not from
                // ButtonNextClick, which updates the buttons itself.
                SetButtonState();
            }
            else if (mode == eFragenControlMode.SHOW_CORRECTION)
            {
                // ProgressBarAlle war vorher schon eingeflogen und hat beim Anzeigen der Korrektur jetzt die restlichen Fragen eingeflogen
                // Jetzt wird noch einmal refresht
                expStatistic.UpdateProgressData();
            }
        }

        /// <summary>
        /// Regelt die Verwendung der Buttons
        /// </summary>
        void SetButtonState()
        {
            if (Katalog != null)
            {
                eFragenControlMode controlMode = Katalog.AktuelleFrage.CurrentControlMode;

                // Back is disabled on the first question and Jump on the last one.
                btnBack.IsEnabled = !Katalog.IsErsteFrage;
                btnJump.IsEnabled = !Katalog.IsLetzteFrage;
                // Away from the last question Next is enabled in every mode except
                // CORRCTION_FREE_IO. On the last question it is enabled only in modes that are not
                // yet corrected, because on a corrected question Next falls through to
                // ButtonJumpClick. Example: last question in QUESTION mode gives enabled, since
                // Next shows the correction; last question in SHOW_CORRECTION gives disabled.
                btnNext.IsEnabled = (btnJump.IsEnabled && (controlMode != eFragenControlMode.CORRCTION_FREE_IO)) ||
                    (!btnJump.IsEnabled && controlMode != eFragenControlMode.SHOW_CORRECTION && controlMode != eFragenControlMode.CORRECTION_TREE_IO && controlMode != eFragenControlMode.CORRCTION_FREE_IO);

                // Vocabulary input without entered data keeps Next disabled;
                // FreitextMaskeDatenGeaendert enables it again once text is typed.
                if (controlMode == eFragenControlMode.VOCABULARY_INPUT && !Katalog.AktuelleFrage.IsDatenVorhanden)
                {
                    btnNext.IsEnabled = false;
                }

                // Audio buttons appear only when audio for the question is fully available and the
                // license allows it; the answer button is then disabled in these three modes and
                // enabled in every other.
                if (Katalog.AktuelleFrage.SprachAusgabe.IsAllAvailable && LicenseRightsManager.IsAudioSupportAllowed)
                {
                    btnPlayQuestion.Visibility = System.Windows.Visibility.Visible;
                    gBtnPlayAnswer.Visibility = System.Windows.Visibility.Visible;

                    switch (controlMode)
                    {
                        case eFragenControlMode.VOCABULARY_INPUT:
                        case eFragenControlMode.CORRCTION_FREE_IO:
                        case eFragenControlMode.QUESTION:
                            btnPlayAnswer.IsEnabled = false;
                            break;
                        default:
                            btnPlayAnswer.IsEnabled = true;
                            break;
                    }
                }
                else
                {
                    gBtnPlayAnswer.Visibility = System.Windows.Visibility.Hidden;
                    btnPlayQuestion.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        private void AnkreuzControlWurdeAngekreuzt(IFrageBase frage)
        {
            // A null question is ignored, and in QUESTION or SHOW_CORRECTION mode Next keeps the
            // state SetButtonState gave it; in other modes it follows whether the question has
            // data.
            if (frage != null && frage.CurrentControlMode != eFragenControlMode.QUESTION &&
                frage.CurrentControlMode != eFragenControlMode.SHOW_CORRECTION)
            {
                btnNext.IsEnabled = frage.IsDatenVorhanden;
            }
        }

        private void FreitextMaskeDatenGeaendert(IFrageBase frage)
        {
            // Other question types leave Next enabled; vocabulary and free-text questions need an
            // answer that is not only whitespace, so "  " trims to "" and disables Next.
            bool nextIsEnabled = true;
            if (frage is FrageVokabel)
            {
                nextIsEnabled = !String.IsNullOrEmpty((frage as FrageVokabel).UserAntwort.Trim());
            }
            else if (frage is FrageFreitext)
            {
                nextIsEnabled = !String.IsNullOrEmpty((frage as FrageFreitext).UserAntwort.Trim());
            }
            btnNext.IsEnabled = nextIsEnabled;
        }

        void JumpToNextQuestionWishedByVisualizer(IFrageBase frage)
        {
            // The null arguments are harmless because ButtonJumpClick does not read sender or e.
            ButtonJumpClick(null, null);
        }

        /// <summary>
        /// Gehe einen Schritt zurück
        /// </summary>
        void ButtonBackClick(Object sender, RoutedEventArgs e)
        {
            if (Katalog != null)
            {
                // No button update here; SetBtnStateIfAktuelleFrageChanged does it when the
                // catalog reports a change of AktuelleFrage.
                Katalog.GoBack();
            }
        }

        /// <summary>
        /// Zeige Korrektur an oder gehe zur nächsten Frage, wenn die Korrektur bereits angezeigt wird
        /// </summary>
        void ButtonNextClick(Object sender, RoutedEventArgs e)
        {
            if (Katalog != null)
            {
                IFrageBase frage = Katalog.AktuelleFrage;
                // The mode is captured before any change and later handed to AutoPlayAudio as the
                // previous mode. Example: QUESTION becomes SHOW_CORRECTION, and
                // AutoPlayAudio(QUESTION) then plays only the answer, if answer auto-play is on.
                eFragenControlMode mode = frage.CurrentControlMode;

                switch (mode)
                {
                    case eFragenControlMode.QUESTION:
                        frage.SetControlMode(eFragenControlMode.SHOW_CORRECTION);

                        // UpdateProgressData von header steuern, damit ProgressBar für Alle Archiv Korrekt Falsch aktualisiert wird.
                        expStatistic.UpdateProgressData();
                        break;
                    case eFragenControlMode.VOCABULARY_INPUT: // Bei Vokabel muss man "weiter" drücken, für die Korrektur
                        frage.SetControlMode(eFragenControlMode.CORRCTION_FREE_IO);
                        break;
                    // SetButtonState keeps Next disabled in this mode, so this case only prevents
                    // the default branch from jumping ahead.
                    case eFragenControlMode.CORRCTION_FREE_IO:
                        break;
                    default: // Ist absolut korrigiert, es kann weitergegangen werden
                        // After the jump, SetButtonState and AutoPlayAudio below act on the new
                        // current question, while lastMode still holds the mode of the question
                        // just left.
                        ButtonJumpClick(sender, e);
                        break;
                }

                SetButtonState();

                AutoPlayAudio(mode);
            }
        }

        /// <summary>
        /// Gehe zur nächsten Frage
        /// </summary>
        void ButtonJumpClick(Object sender, RoutedEventArgs e)
        {
            if (Katalog != null)
            {
                Katalog.GoForward();
            }
        }

        private void SetBtnStateIfAktuelleFrageChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the current question matters: buttons and status are refreshed and
            // any running playback is stopped.
            if (e.PropertyName == "AktuelleFrage")
            {
                SetButtonState();

                this.expStatus.UpdateDatenDerAktuellenFrage();

                EnsurePlayerStopped();
            }
        }

        private void JumpsToSpecialQuestionByOverview()
        {
            // Switches to the questions tab so that the question picked in the overview becomes
            // visible.
            tcTabs.SelectedItem = tiFragen;
        }

        void BtnPlayQuestionClick(Object sender, RoutedEventArgs e)
        {
            // The click of cbAutoPlayFrage reaches this handler as a routed event; returning keeps
            // a toggle of auto-play from also playing the question.
            if (e.Source == this.cbAutoPlayFrage)
            {
                return;
            }

            if (Katalog != null)
            {
                Katalog.AktuelleFrage.SprachAusgabe.PlayQuestion(false);
            }
        }

        void BtnPlayAnswerClick(Object sender, RoutedEventArgs e)
        {
            // Same as for the question button: toggling cbAutoPlayAntwort must not play the
            // answer.
            if (e.Source == this.cbAutoPlayAntwort)
            {
                return;
            }

            if (Katalog != null)
            {
                Katalog.AktuelleFrage.SprachAusgabe.PlayAnswer(false);
            }
        }

        /// <summary>
        /// Picks what to play from the current mode and the previous one, and plays nothing unless
        /// the question's audio is fully available and at least one auto-play box is checked.
        /// QUESTION and VOCABULARY_INPUT play only the question. SHOW_CORRECTION plays question and
        /// answer, or just the question, when it was already shown that way, and otherwise only the
        /// answer. CORRECTION_TREE_IO plays the answer only when coming from VOCABULARY_INPUT.
        /// </summary>
        void AutoPlayAudio(eFragenControlMode lastMode)
        {
            IFrageBase frage = Katalog.AktuelleFrage;
            if (frage != null && frage.SprachAusgabe.IsAllAvailable)
            {
                bool auto_Frage = this.cbAutoPlayFrage.IsChecked ?? false;
                bool auto_Antwort = this.cbAutoPlayAntwort.IsChecked ?? false;

                bool play_both = auto_Frage && auto_Antwort;

                if (auto_Frage || auto_Antwort)
                {
                    if (frage.CurrentControlMode == eFragenControlMode.VOCABULARY_INPUT || frage.CurrentControlMode == eFragenControlMode.QUESTION)
                    {
                        if (auto_Frage) // Nur auto_Frage haben wollen!
                        {
                            frage.SprachAusgabe.PlayQuestion(true);
                        }
                    }
                    else if (frage.CurrentControlMode == eFragenControlMode.SHOW_CORRECTION)
                    {
                        // Example: only the answer box is checked and the question was already
                        // corrected; neither branch below applies, so nothing plays.
                        if (lastMode == eFragenControlMode.SHOW_CORRECTION)
                        {
                            if (play_both)
                            {
                                frage.SprachAusgabe.PlayQuestionAndAnswer(true, true);
                            }
                            else if (auto_Frage)
                            {
                                frage.SprachAusgabe.PlayQuestion(true);
                            }
                        }
                        else if (auto_Antwort)
                        {
                            frage.SprachAusgabe.PlayAnswer(true);
                        }
                    }
                    else if(frage.CurrentControlMode == eFragenControlMode.CORRECTION_TREE_IO)
                    {
                        if (auto_Antwort && lastMode == eFragenControlMode.VOCABULARY_INPUT) // Die antwort ist normalerweise bei der Korrektur autoplay.... Jedoch gibt es bei der Vokabelabfrage ein Problem dabei
                        {
                            frage.SprachAusgabe.PlayAnswer(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Klickt auf "Alle Auflösen", um alle Fragen aufzulösen
        /// </summary>
        private void BtnResolveAll_Click(object sender, RoutedEventArgs e)
        {
            // Every question of the catalog is switched to SHOW_CORRECTION, whatever mode it is
            // in.
            foreach (IFrageBase frage in Katalog.AlleFragen)
            {
                frage.SetControlMode(eFragenControlMode.SHOW_CORRECTION);
            }

            // The button is shown again only by AbfrageWindow_Loaded, which means only when the
            // window is opened again.
            btnResolveAll.Visibility = System.Windows.Visibility.Hidden; // Nun sind alle Fragen aufgelöst

            expStatistic.UpdateProgressData();
            SetButtonState();
        }

        /// <summary>
        /// Stops playback of the question that is current at the time of the call; used on every
        /// question change and on closing.
        /// </summary>
        private void EnsurePlayerStopped()
        {
            if (Katalog != null)
            {
                Katalog.AktuelleFrage.SprachAusgabe.Stop();
            }
        }

        /// <summary>
        /// Beendet das Fenster, wenn auf die Auswertung geklickt wurde. Die Auswertung wird gestartet.
        /// </summary>
        private void ButtonGoToAuswertungClicked(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            // Callers read this flag in addition to DialogResult to learn that the evaluation was
            // requested.
            this.BeendetMitAuswertung = true;
            this.Close();
        }

        /// <summary>
        /// Das Fenster wird ohne Auswertung beendet
        /// </summary>
        private void ButtonCloseClicked(object sender, RoutedEventArgs e)
        {
            // BeendetMitAuswertung stays false on this path.
            this.DialogResult = false;
            Close();
        }

        private void WindowLayoutUpdated(object sender, EventArgs e)
        {
        }

        private void WindowMouseDown(Object sender, MouseButtonEventArgs e)
        {
        }

        private void AbfrageWindow_Closing(object sender, CancelEventArgs e)
        {
            // Speichere, ob das Fenster im Vollbildmodus ist
            Properties.Settings.Default.WinAbfrage_WindowState = this.WindowState.ToString( );

            // Merke..
            if (this.WindowState == System.Windows.WindowState.Normal)
            {
                // Size is saved only in Normal state, so a maximized or minimized window does not
                // overwrite the stored normal size; fractional sizes are truncated to int.
                Properties.Settings.Default.WinAbfrage_Size = new System.Drawing.Size((int)this.Width, (int)this.Height);
            }

            // Speichere AutoPlay-Einstellungen für diesen Katalog :
            try
            {
                // Errors while saving user data are swallowed, so closing continues and the player
                // below is still stopped.
                Benutzerverwaltung verwaltung = Benutzerverwaltung.Instance;
                Benutzerdaten benutzerdaten = verwaltung.Benutzerdaten;

                benutzerdaten.SaveDaten("SETTING_AutoPlayQuestion" + Katalog.Titel, this.cbAutoPlayFrage.IsChecked);
                benutzerdaten.SaveDaten("SETTING_AutoPlayAnswer" + Katalog.Titel, this.cbAutoPlayAntwort.IsChecked);

                // The visualizer stores its own user settings as part of the same try block.
                this.fragenVizualizer.SaveUserSettings();
            }
            catch
            {
            }

            EnsurePlayerStopped();
        }

        /// <summary>
        /// Read back in AbfrageWindow_Loaded through expStatus.ChangeExpanding.
        /// </summary>
        private void expStatus_ExpandingChanged(bool isExpanded)
        {
            //Merke;
            Properties.Settings.Default.WinAbfrage_ExpStatusIsExpanded = isExpanded;
        }

        /// <summary>
        /// Read back in AbfrageWindow_Loaded through expStatistic.ChangeExpanding.
        /// </summary>
        private void expStatistic_ExpandingChanged(bool isExpanded)
        {
            // Merke
            Properties.Settings.Default.WinAbfrage_ExpStatisticIsExpanded = isExpanded;
        }

        /// <summary>
        /// Read back in AbfrageWindow_Loaded through expTime.ChangeExpanding.
        /// </summary>
        private void ctrlTime_ExpandingChanged(bool isExpanded)
        {
            //Speichere
            Properties.Settings.Default.WinAbfrage_ExpTimeIsExpanded = isExpanded;
        }

        private void cbAutoPlayFrage_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void cbAutoPlayAntwort_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ctrlLinks_ZusatzInfoLinkClicked(FrageZusatzInfo info)
        {
            // Hands the clicked additional info and this window to WindowTheorieBrowser.ShowInfo.
            WindowTheorieBrowser.ShowInfo(info, this);
        }

        private void AbfrageWindow_Closed(object sender, EventArgs e)
        {
            // Removes exactly the subscriptions made in the constructor; any exception is ignored
            // so that Dispose is still scheduled below.
            try
            {
                //Controller entkoppeln
                fragenVizualizer.ControlModeChangedEvent -= this.VizualizerControlModeChangedEvent;
                fragenVizualizer.AnkreuzControlChecked -= this.AnkreuzControlWurdeAngekreuzt;
                fragenVizualizer.TextEingabeChanged -= this.FreitextMaskeDatenGeaendert;
                fragenVizualizer.JumpToNextQuestionWished -= this.JumpToNextQuestionWishedByVisualizer;

                Katalog.PropertyChanged -= this.SetBtnStateIfAktuelleFrageChanged;

                ucOverview.JumpsToSpecialQuestion -= this.JumpsToSpecialQuestionByOverview;
            }
            catch (Exception)
            {
            }
            new Action(this.Dispose).BeginInvoke(null, this); // Dispose async aufrufen. Die infoList verzögert sonst ungemein.
        }

        /// <summary>
        /// A private method, not an IDisposable implementation. It disposes the catalog, clears the
        /// reference and forces a full collection, swallowing any exception. After it has run,
        /// Katalog is null and the null-guarded handlers do nothing.
        /// </summary>
        private void Dispose()
        {
            try
            {
                this.Katalog.Dispose();
                this.Katalog = null;
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            }
            catch { }
            
        }
    }
}
