/*
 * Runs a timed exam over a question catalog. The questions are shown a page at a time through a
 * fixed set of visualizer slots in spFragenContainer. The number of slots defines how many
 * questions fit on a page, and the CurrentPage setter refills them. A one-second timer updates the
 * remaining time and triggers evaluation when the time runs out. A ScaleTransform animation
 * shrinks the progress bar over the same span. Submitting switches every question into evaluation
 * mode. The evaluation button then writes each question's result and points into the catalog's
 * evaluation state and closes with DialogResult true. Window size and state are restored from and
 * saved to the application settings.
 */
using System;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using CommonLib.Generics;
using DorteTia;
using DorteTia.Auswahldefinition;
using DorteTia.Benutzer;
using Dortetia.Common.Fragen;
using Dortetia.FragenControls.FragenControls;
using FlCommon.Generics;
using Dortetia.Properties;
using System.Windows.Forms;
using System.Threading;

namespace Dortetia.Windows
{
    public partial class WindowPruefung
    {
        #region addons

        private FragenKatalog Katalog
        {
            get;
            set;
        }

        /// <summary>
        /// The slot count comes from the child controls placed in the container, not from a
        /// setting; every child counts, even one that is not a question visualizer.
        /// </summary>
        private int MaxQuestionPerPage
        {
            get { return spFragenContainer.Children.Count; }
        }

        private bool IsFirstPage
        {
            get { return CurrentPage == 0; }
        }

        private bool IsLastPage
        {
            get { return CurrentPage == PagesCount - 1; }
        }

        /// <summary>
        /// The setter ignores any value at or beyond PagesCount. Because the type is unsigned,
        /// decrementing from 0 wraps to uint.MaxValue and is also ignored. Each accepted assignment
        /// reloads the page, even when the value is unchanged.
        /// </summary>
        private uint CurrentPage
        {
            get
            {
                return _currentPage;
            }
            set
            {
                if (value < PagesCount)
                {
                    _currentPage = value;
                    LoadQuestionSet(value);
                }
            }
        }

        private uint _currentPage;

        /// <summary>
        /// The value is computed lazily and cached in _pages, with 0 meaning not yet computed. For
        /// example, 23 questions in 5 slots give 4.6, rounded up to 5 pages. For an empty catalog
        /// the result stays 0, so it is recomputed on every call and CurrentPage = 0 is rejected.
        /// </summary>
        private uint PagesCount
        {
            get
            {
                if (_pages == 0)
                {
                    if (MaxQuestionPerPage < 1)
                        throw new InvalidOperationException("Es muss mindestens eine Frage auf der Seite angezeigt werden !!!");

                    double pages = (double)Katalog.AlleFragen.Count / MaxQuestionPerPage;
                    _pages = (uint)Math.Ceiling(pages);
                }

                return _pages;
            }
        }

        private uint _pages;

        /// <summary>
        /// True when every question is corrected, which includes an empty catalog. An exception
        /// while iterating is swallowed and also yields true.
        /// </summary>
        private bool IsAusgewertet
        {
            get
            {
                try
                {
                    // wenn eine Frage nicht korrigiert ist,
                    // gibt es auf jeden Fall noch die Möglichkeit zur Auswertung
                    foreach (IFrageBase fb in Katalog.AlleFragen)
                    {
                        if (!fb.IsCorrected)
                            return false;
                    }
                }
                catch
                {
                }

                return true;
            }
        }

        #endregion

        /// <summary>
        /// The timer is only created here and not started; AnimateTimeProgressData enables it. Its
        /// Elapsed event fires on a thread-pool thread, not on the UI thread.
        /// </summary>
        public WindowPruefung()
        {
            try
            {
                InitializeComponent();
                LoadUserSettings();
                InitToolTips();
                KundenDesignLoader.SetWindowIcon(this);
                System.Windows.Controls.Panel.SetZIndex(spFragenContainer, 10);
                // The transform animated by TimeInMinutes is attached here, so scaling it shrinks
                // the visible bar.
                borderProgress.RenderTransform = ProgressTransformator;

                timer = new System.Timers.Timer(1000);
                timer.Elapsed += TimerTicks;
            }
            catch (Exception ex)
            {
                ErrorHandling.CommonExceptionHandling(ex);
            }
        }

        /// <summary>
        /// The parameterless constructor runs first. The page is loaded only after the null check,
        /// because LoadQuestionSet reads Katalog.
        /// </summary>
        public WindowPruefung(FragenKatalog katalog)
            :
                this()
        {
            Katalog = katalog;
            if (Katalog == null)
            {
                throw new InvalidOperationException("Fragenkatalog darf nicht null sein!!!");
            }
            DataContext = Katalog;
            CurrentPage = 0;
        }

        #region event handler

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The timer starts here rather than in the constructor, because the setter sizes the
            // bar from borderProgressMask.RenderSize, which is only measured once layout has run.
            TimeInMinutes = Katalog.ZeitVorgabeInMinuten;

            //Damit das Prozentfeld nicht erst auf 100% stehen muss, ehe es angezeigt wird 
            // wird der Tick manuell aufgerufen
            TimerTicks(null, null);
            scroller.ScrollToTop();
        }

        #endregion

        #region UI Funktionalitäten

        /// <summary>
        /// lade Werte, die der Benutzer im letzten Progammlauf ausgewählt hat
        /// </summary>
        private void LoadUserSettings()
        {
            Width = Settings.Default.WinPruefung_Size.Width;
            Height = Settings.Default.WinPruefung_Size.Height;

            // The state is stored as the enum name, so any stored value other than "Maximized",
            // including "Minimized", opens the window in Normal state.
            if (Settings.Default.WinPruefung_WindowState == WindowState.Maximized.ToString())
                WindowState = WindowState.Maximized;
            else
                WindowState = WindowState.Normal;
        }

        private void InitToolTips()
        {
            btnAuswertung.ToolTip = "Zur Auswertung: Sie erhalten eine Übersicht zu der Korrektur";
            System.Windows.Controls.ToolTipService.SetInitialShowDelay(this.btnAuswertung, 1500);
            
            btnAbgeben.ToolTip = "Prüfungsbogen abgeben: Die Fragen werden korrigiert";
            System.Windows.Controls.ToolTipService.SetInitialShowDelay(this.btnAbgeben, 1500);
            
            btnClose.ToolTip = "Prüfung ohne Auswertung abbrechen";
            System.Windows.Controls.ToolTipService.SetInitialShowDelay(this.btnClose, 1500);
            
            btnBack.ToolTip = "Zur vorherigen Seite";
            System.Windows.Controls.ToolTipService.SetInitialShowDelay(this.btnBack, 1500);
            
            btnNext.ToolTip = "Zur nächsten Seite";
            System.Windows.Controls.ToolTipService.SetInitialShowDelay(this.btnNext, 1500);
            
        }

        /// <summary>
        /// Fragenkatalog verarbeiten
        /// </summary>
        /// <param name="pageNumber"></param>
        private void LoadQuestionSet(uint pageNumber)
        {
            btnBack.IsEnabled = !IsFirstPage;
            btnNext.IsEnabled = !IsLastPage;

            // Slot dataPos shows question i. For example, page 2 with 5 slots fills slots 0 to 4
            // with questions 10 to 14, labelled "Prüfungsfrage: 11/23" and so on for 23 questions.
            // Slots past the catalog's end are collapsed and lose their DataContext.
            int questionNumber = (int)(pageNumber * MaxQuestionPerPage);
            int maxQuestions = Katalog.AlleFragen.Count;
            int dataPos = 0;

            // Datacontext des Anzeigecontrols setzen
            for (int i = questionNumber; i < questionNumber + MaxQuestionPerPage; i++)
            {
                var frageAnzeige = spFragenContainer.Children[dataPos] as FragenVisualizerPruefung;
                if (frageAnzeige != null)
                {
                    // ist die Position inerhalt des Katalogs
                    if (maxQuestions > i)
                    {
                        frageAnzeige.DataContext = Katalog.AlleFragen[i];
                        frageAnzeige.HeaderPruefungsNummer.Text = string.Format("Prüfungsfrage: {0}/{1}", i + 1,
                                                                                maxQuestions);
                        frageAnzeige.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        frageAnzeige.DataContext = null;
                        frageAnzeige.Visibility = Visibility.Collapsed;
                    }
                }

                dataPos++;
            }

            labelSeiten.Content = pageNumber + 1 + "/" + PagesCount;

            scroller.ScrollToTop();
        }


        #region Progressbehandlung

        /// <summary>
        /// Holds -1 until Window_Loaded sets the catalog's time limit.
        /// </summary>
        private double _time = -1;

        // Zeitfortschrittsanzeige
        internal double TimeInMinutes
        {
            get
            {
                return _time;
            }
            set
            {
                _time = value;
                // Passing null removes the running animation, so ScaleX returns to its base value
                // of 1. The new animation therefore starts again from a full bar.
                ProgressTransformator.BeginAnimation(ScaleTransform.ScaleXProperty, null);

                // Start is the Start of the Parent minus the width of the progressbar
                borderProgress.Width = (int)(borderProgressMask.RenderSize.Width - 1);

                AnimateTimeProgressData(value);
            }
        }

        /// <summary>
        /// Assigned as borderProgress.RenderTransform in the constructor, so its ScaleX sets the
        /// visible fraction of the bar.
        /// </summary>
        private System.Windows.Media.ScaleTransform ProgressTransformator = new System.Windows.Media.ScaleTransform();


        /// <summary>
        /// Sets the start time used by the timer's label and timeout check. The bar then animates
        /// from the current M11 (ScaleX) to 0 over the given minutes. With 30 minutes it shrinks
        /// linearly to nothing in 30 minutes. The timer and the animation run independently of each
        /// other.
        /// </summary>
        private void AnimateTimeProgressData(double minutes)
        {
            // reset animation
            StartTime = DateTime.Now;
            timer.Enabled = true;

            DoubleAnimation animation = new DoubleAnimation(
                ProgressTransformator.Value.M11,
                0,
                new Duration(
                    TimeSpan.FromMinutes(minutes)));

            ProgressTransformator.BeginAnimation(ScaleTransform.ScaleXProperty, animation);
        }

        #endregion

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only the unscaled width follows the mask; the running scale animation keeps the
            // remaining fraction.
            borderProgress.Width = (int)(borderProgressMask.RenderSize.Width - 1);
        }

        private void TimerTicks(object sender, ElapsedEventArgs e)
        {
            try
            {
                ThreadStart ts = SetTimeLabelAndCheckIfTimeIsOver;
                // The timer fires on a worker thread, so the update is marshalled to the UI
                // thread. The direct call from Window_Loaded already runs on that thread.
                tbProgressText.Dispatcher.Invoke(ts);
            }
            catch
            {
                // Wenn das Fenster beendet wird, dann wird auch der Dispatcher freigegeben.
                // Somit ist ein erneutes Suchen des ProgressText nicht möglich.
            }
        }

        private System.Timers.Timer timer;

        private DateTime StartTime;

        private void SetTimeLabelAndCheckIfTimeIsOver()
        {
            var diffSoFar = DateTime.Now - StartTime;
            var span = TimeSpan.FromMinutes(TimeInMinutes);

            // Remaining time is the limit minus the elapsed time. For example, 30 minutes with 75
            // seconds elapsed shows "28:45"; the minutes are truncated to whole numbers.
            var diffClock = (span - diffSoFar);
            string zeit = string.Format("{0}:{1}", ((int)diffClock.TotalMinutes).ToString("D2"), diffClock.Seconds.ToString("D2"));
            tbProgressText.Text = zeit;

            if (diffSoFar >= span)
            {
                // Stopping first disables the timer, so no further ticks arrive while the message
                // box is open and this branch runs only once.
                StopTime();

                // Zeit ist abgelaufen
                NewMessageBox.Show(
                    "Die Zeit ist leider abgelaufen! Die Aufgaben werden nun ausgewertet. ",
                    "Prüfungszeit beendet",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Asterisk,
                    Benutzerverwaltung.Instance.Benutzerdaten,
                    "MSBOX_PruefungZeitAbgelaufen");

                StarteAuswertung();
            }
        }

        /// <summary>
        /// The visualizer currently brought to the front, or null before the first click.
        /// </summary>
        private FragenVisualizerPruefung LastZindexedControl;

        /// <summary>
        /// The clicked visualizer is raised to Z-index 100. The previous one drops back to 2 and
        /// has its question and answer pictures shrunk to the common size. Clicking the same
        /// visualizer again, or a sender of another type, changes nothing.
        /// </summary>
        private void ChangeZindex(object sender, MouseButtonEventArgs e)
        {
            var currentVisualizer = sender as FragenVisualizerPruefung;

            if (LastZindexedControl == currentVisualizer)
                return;

            if (currentVisualizer != null)
            {
                if (LastZindexedControl != null)
                {
                    // Resize der Fragengröße bzw. Antwortgröße muss mit dem
                    // aktuellen Zindex Wechsel synchronisiert werden
                    if (LastZindexedControl.FrageAnzeige != null)
                    {
                        LastZindexedControl.ResizeFragePicBackToCommonSize();
                        LastZindexedControl.ResizeAntwortPicBackToCommonSize();
                    }

                    // restore last
                    System.Windows.Controls.Panel.SetZIndex(LastZindexedControl, 2);
                }

                System.Windows.Controls.Panel.SetZIndex(currentVisualizer, 100);

                // save current active window
                LastZindexedControl = currentVisualizer;
            }
        }

        #region button events

        private void ButtonBackClick(object sender, RoutedEventArgs e)
        {
            // On page 0 this wraps to uint.MaxValue, which the setter rejects. On the last page,
            // Next produces PagesCount, which is rejected as well.
            CurrentPage--;
        }

        private void ButtonNextClick(object sender, RoutedEventArgs e)
        {
            CurrentPage++;
        }

        private void ButtonAbgebenClicked(object sender, RoutedEventArgs e)
        {
            // Counts the questions without user input. When there are none, dr stays Yes and the
            // exam is submitted without asking.
            int noUserData = 0;

            foreach (IFrageBase fb in Katalog.AlleFragen)
            {
                if (!fb.IsDatenVorhanden)
                    noUserData += 1;
            }

            System.Windows.Forms.DialogResult dr = System.Windows.Forms.DialogResult.Yes;

            if (noUserData > 0)
            {
                string message = string.Format("Einige Fragen ({0}) wurden noch nicht bearbeitet. ", noUserData);
                if (noUserData == 1)
                    message = "Eine Frage wurde noch nicht bearbeitet. ";

                message += "Wollen Sie trotzdem jetzt schon abgeben?";

                dr =
                    NewMessageBox.Show(
                        message,
                        "Prüfungsbogen abgeben",
                        System.Windows.Forms.MessageBoxButtons.YesNo,
                        System.Windows.Forms.MessageBoxIcon.Question);
            }

            if (dr == System.Windows.Forms.DialogResult.Yes)
            {
                // Time stoppen ( weil wieder angehalten werden kann
                StopTime();

                StarteAuswertung();
            }
        }

        /// <summary>
        /// Shared by the timeout and the submit button. Once every question is corrected, a second
        /// call changes nothing.
        /// </summary>
        private void StarteAuswertung()
        {
            if (!IsAusgewertet)
            {
                btnAbgeben.IsEnabled = false;
                btnAuswertung.IsEnabled = true;

                foreach (IFrageBase fb in Katalog.AlleFragen)
                    fb.SetControlMode(eFragenControlMode.PruefungAuswerten);
            }
        }

        private void StopTime()
        {
            // Acts only while the timer runs, so later calls, for example from Window_Closing
            // after a submit, keep the frozen bar.
            if (timer.Enabled)
            {
                timer.Enabled = false;
                // Removing the animation resets ScaleX to 1, so the bar's width itself is set to
                // the remaining share. For example, 12 of 30 minutes left on a 400 px mask gives
                // 0.4 × 400 = 160 px.
                ProgressTransformator.BeginAnimation(ScaleTransform.ScaleXProperty, null);

                var diffSoFar = DateTime.Now - StartTime;
                var span = TimeSpan.FromMinutes(TimeInMinutes);

                var diffClock = (span - diffSoFar);
                if ( diffClock.TotalMinutes > 0)
                {
                    var remainingShare = diffClock.TotalMinutes / span.TotalMinutes;
                    int width = (int)(borderProgressMask.RenderSize.Width * remainingShare);
                    borderProgress.Width = width;
                }
                else
                {
                    borderProgress.Width = 0;
                }
            }
        }


        private void ButtonAuswertungClicked(object sender, RoutedEventArgs e)
        {
            if (!IsAusgewertet)
            {
                DialogResult answer = NewMessageBox.Show(
                    "Sie haben noch nicht alle Fragen überprüft. Nicht korrigierte Fragen\r\nwerden dann automatisch mit 'falsch' bewertet.\r\n\r\nMöchten Sie jetzt trotzdem zur Auswertung wechseln?",
                    "Auswertung",
                    System.Windows.Forms.MessageBoxButtons.YesNoCancel,
                    System.Windows.Forms.MessageBoxIcon.Question);

                // Both No and Cancel keep the user in the exam.
                if (answer != System.Windows.Forms.DialogResult.Yes)
                    return;
            }

            foreach (IFrageBase fb in Katalog.AlleFragen)
            {
                eKenntnisstand kenntnisstand = fb.CurrentKenntnisStand;

                // Nicht korrigierte Fragen werden auf falsch gesetzt
                if (!fb.IsCorrected || kenntnisstand == eKenntnisstand.Ungeklaert || kenntnisstand == eKenntnisstand.Unbeantwortet)
                    kenntnisstand = eKenntnisstand.Falsch;

                int punkte = WindowAbfrage.GetPunkte(kenntnisstand, fb.Punkte);
                Katalog.GetAuswertungsstand().UpdateFragenstand(fb.Nummer, kenntnisstand, punkte);
            }

            // Only this path closes with true; the close button returns false.
            DialogResult = true;
            Close();
        }

        private void ButtonCloseClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            StopTime();

            Settings.Default.WinPruefung_WindowState = WindowState.ToString();

            if (WindowState == System.Windows.WindowState.Normal)
                Settings.Default.WinPruefung_Size = new System.Drawing.Size((int)Width, (int)Height);
        }

        #endregion

        #endregion
    }
}
