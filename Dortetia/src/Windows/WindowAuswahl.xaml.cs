/*
 * Runs the main selection window, where the user picks questions through tabs (free selection,
 * search, statistics-based repetition, exam sheets) and starts learning, querying, printing, audio
 * export or an exam on them. Each action button asks GetFragenkatalog for a catalog built from the
 * selected tab, then opens the matching modal window and calls InitData afterwards so themes,
 * licenses and button states are reloaded. On the free-selection tab every selection change is
 * handed to a BackgroundWorker that builds a catalog off the UI thread. The worker and the UI
 * share a pending-definition list, a busy flag and the last result, all guarded by one lock.
 * CheckButtonEnabled turns the selected tab and that shared result into button visibility and
 * enabled states.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonLib.Generics;
using Dortetia.Common.Auswertung;
using Dortetia.Common.Design;
using Dortetia.Common.Fragen;
using Dortetia.Common.Helper;
using Dortetia.Database;
using Dortetia.Database.Database;
using Dortetia.Database.Gruppen;
using Dortetia.FragenControls.Auswahl;
using Dortetia.FragenkatalogTools;
using Dortetia.License;
using Dortetia.Pruefung;
using Dortetia.Statistic.Manager;
using Dortetia.Statistic.Windows;
using Dortetia.Theorie.Controls;
using DorteTia.Auswahldefinition;
using DorteTia.Datenbank;
using Dortetia.Properties;
using FLPrinting;
namespace Dortetia.Windows
{
    public partial class WindowAuswahl
    {
        /// <summary>
        /// Pending definitions for the background calculation, newest at index 0; the worker takes
        /// only that entry and clears the rest, so intermediate selections are never calculated.
        /// </summary>
        private readonly List<Fragendefinition> _calcFragenDefList = new List<Fragendefinition>();
        /// <summary>
        /// Guards _calcFragenDefList, _calcIsWorking and the status UI updates made in
        /// CalcFragenkatalog and workerCreateFragenkatalog_ProgressChanged.
        /// </summary>
        private readonly object _calcFragendefLock = new object();
        /// <summary>
        /// True while the worker has taken a definition and a newer one may still follow; the UI
        /// handler drops any result reported while it is set.
        /// </summary>
        private bool _calcIsWorking = true;
        /// <summary>
        /// Wakes the worker. Several Set calls while the worker is busy collapse into one signal,
        /// which is enough because the list keeps only the newest definition that matters.
        /// </summary>
        private readonly AutoResetEvent _calcEvent = new AutoResetEvent(false);
        private readonly BackgroundWorker workerCreateFragenkatalog;
        /// <summary>
        /// Last catalog accepted by the UI from the worker, or null when the selection was empty or
        /// failed; it only drives the enabled state of the buttons on the Fragen tab.
        /// </summary>
        private FragenKatalog _calcResultFragenKatalog;

        private WindowAbfrage AbfrageWindow { get; set; }

        /// <summary>
        /// Starts the catalog worker before any data is loaded, so it is already waiting when the
        /// first definition arrives. InitData runs before SetFirstTab because InitLicense collapses
        /// tabs, and SetFirstTab must pick from the tabs that remain visible.
        /// </summary>
        public WindowAuswahl()
        {
            Splash splash = KundenDesignLoader.Splash;
            splash.Show();
            try
            {
                InitializeComponent();

                KundenDesignLoader.SetWindowIcon(this);
                workerCreateFragenkatalog = new BackgroundWorker();
                workerCreateFragenkatalog.DoWork += workerCreateFragenkatalog_DoWork;
                workerCreateFragenkatalog.ProgressChanged += workerCreateFragenkatalog_ProgressChanged;
                workerCreateFragenkatalog.WorkerReportsProgress = true;
                // The worker never finishes on its own; its DoWork loop waits on _calcEvent for
                // the lifetime of the window.
                workerCreateFragenkatalog.RunWorkerAsync();

                LoadUserSettings();
                InitToolTips();
                Title = KundenDesignLoader.ProductName;
                // The splash is closed before the first-run welcome dialog, which may be modal, is
                // shown.
                splash.Close();
                WindowFirstWelcome.ShowFirstTime();
                InitData();
                SetFirstTab();
            }
            catch (Exception ex)
            {
                FlCommon.Generics.ErrorHandling.CommonExceptionHandling(ex);
            }
        }

        /// <summary>
        /// Reads the extras tab caption and position from the settings row and moves tiExtras
        /// there. With 5 tabs and TabExtraPos 9, the position is clamped to 4; after removal 4
        /// items remain, so inserting at 4 puts the tab last. A position of 0 or less leaves the
        /// tab where it is.
        /// </summary>
        private void WindowAuswahl_OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                DataRow settings = Datenbankverwaltung.GetInstance().GetEinstellungenRow();
                if (settings == null)
                {
                    // Without a settings row the tab keeps its default caption and position.
                    return;
                }
                int tabExtraPos = settings.GetDataAsInt("TabExtraPos");
                string tabExtraName = settings.GetDataAsString("TabExtraName");
                if (!string.IsNullOrEmpty(tabExtraName))
                {
                    tiExtrasCaption.Text = tabExtraName;
                }
                if (tabExtraPos > 0)
                {
                    if (tabExtraPos > (tcTabs.Items.Count - 1))
                    {
                        tabExtraPos = tcTabs.Items.Count - 1;
                    }
                    tcTabs.Items.Remove(tiExtras);
                    tcTabs.Items.Insert(tabExtraPos, tiExtras);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Restores the window size and state saved by Window_Closing.
        /// </summary>
        private void LoadUserSettings()
        {
            Width = Settings.Default.WinAuswahl_Size.Width;
            Height = Settings.Default.WinAuswahl_Size.Height;
            // Only an exact stored size of 600 by 600 is enlarged to 800 by 700, and only when
            // theory is licensed; every other stored size is kept as is.
            if (Width == 600 && Height == 600 && LicenseRightsManager.IsTheorieAllowed)
            {
                Width = 800;
                Height = 700;
            }
            // Any stored state other than "Maximized", including "Minimized", opens the window in
            // the normal state.
            if (Settings.Default.WinAuswahl_WindowState == "Maximized")
            {
                WindowState = WindowState.Maximized;
            }
            else
            {
                WindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// Reloads all selection data from the database. It runs at startup and again after each
        /// query, exam or settings dialog, so the controls reflect changes made there.
        /// </summary>
        private void InitData()
        {
            // In vocabulary mode the vocabulary search replaces the normal search control, and
            // audio support is switched to vocabulary mode as well.
            if (Datenbankverwaltung.GetInstance().IsVokabelEnabled)
            {
                auswahlControl.IsVokabelnEnabled = true;
                auswahlSuche.Visibility = Visibility.Collapsed;
                auswahlSucheVokabeln.Visibility = Visibility.Visible;
                AudioSupport.IsVokabelMode = true;
            }
            ThemaContainerModel themaContainer = Datenbankverwaltung.GetInstance().GetThemen();
            Dictionary<int, string[]> pruefungen = Datenbankverwaltung.GetInstance().GetPruefungen();
            int minFragenNr = Datenbankverwaltung.GetInstance().GetMinimaleFragenNr();
            int maxFragenNr = Datenbankverwaltung.GetInstance().GetMaximaleFragenNr();
            auswahlControl.SetData(themaContainer, pruefungen, minFragenNr, maxFragenNr);
            ctrlStatistikThema.SetData(themaContainer);
            // The exam tab is shown only when the database has at least one exam and the
            // exam-sheet right is licensed.
            tiPruefung.Visibility = ((pruefungen.Count != 0) && LicenseRightsManager.IsAllowed(LicenseRights.PruefungsBoegen)) ? Visibility.Visible : Visibility.Collapsed;
            auswahlPruefung.SetData(pruefungen);
            InitTitel();
            InitLicense();
            CheckButtonEnabled();
        }

        /// <summary>
        /// Applies license rights to the tabs. Tabs are only collapsed here, never made visible
        /// again, except tiExtras, which becomes visible when theory is licensed or its list file
        /// exists and the command-line arguments do not deny it.
        /// </summary>
        private void InitLicense()
        {
            // Repetition and free selection are hidden when question selection is not licensed, or
            // when the database is in vocabulary mode without the vocabulary right.
            if (((Datenbankverwaltung.GetInstance().IsVokabelEnabled && !LicenseRightsManager.IsAllowed(LicenseRights.Vokabeln)) || !LicenseRightsManager.IsAllowed(LicenseRights.FragenAuswahl)))
            {
                tiStatistikAbfragen.Visibility = Visibility.Collapsed;
                tiFragen.Visibility = Visibility.Collapsed;
            }
            BildInfoLoader.HasLicenseKartenRight = LicenseRightsManager.IsAllowed(LicenseRights.KartenAufgaben);
            if (!LicenseRightsManager.IsAllowed(LicenseRights.Statistik))
            {
                tiStatistik.Visibility = Visibility.Collapsed;
            }
            if (LicenseRightsManager.IsTheorieAllowed || IsTheorieFileAvailable())
            {
                if (!ArgsHelper.IsTheorieDenied())
                {
                    tiExtras.Visibility = Visibility.Visible;
                }
                TheorieBrowser.IsLicenced = true;
                browser.InitByLicencing();
            }
        }

        /// <summary>
        /// Checks for Theorie\theorieliste.xml under the application base directory; any exception
        /// while building the path or probing the file counts as not available.
        /// </summary>
        private bool IsTheorieFileAvailable()
        {
            bool available = false;
            try
            {
                string theorieDir = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "Theorie");
                string theorieListe = Path.Combine(theorieDir, "theorieliste.xml");
                available = File.Exists(theorieListe);
            }
            catch (Exception)
            {
                available = false;
            }
            return available;
        }

        /// <summary>
        /// Selects the first tab, in tab order, whose Visibility is Visible; when none is visible
        /// the selection stays unchanged.
        /// </summary>
        private void SetFirstTab()
        {
            foreach (TabItem tab in tcTabs.Items)
            {
                if (tab.Visibility == Visibility.Visible)
                {
                    tcTabs.SelectedItem = tab;
                    break;
                }
            }
        }

        /// <summary>
        /// Any exception while reading the group description leaves the title control untouched.
        /// </summary>
        private void InitTitel()
        {
            try
            {
                ctrlTitel.UnterTitel = Gruppenverwaltung.Instance.ZielScheinDescription;
                ctrlTitel.Titel = KundenDesignLoader.ProductName;
            }
            catch { }
        }

        /// <summary>
        /// Every tooltip appears after a 1500 millisecond delay; the close button text is formatted
        /// with the Windows Forms product name.
        /// </summary>
        private void InitToolTips()
        {
            btnOptions.ToolTip = Properties.Resources.Str_Tt_BtnAppOptions;
            ToolTipService.SetInitialShowDelay(btnOptions, 1500);
            btnLernen.ToolTip = Properties.Resources.StrTt_BtnLernen;
            ToolTipService.SetInitialShowDelay(btnLernen, 1500);
            btnAbfragen.ToolTip = Properties.Resources.StrTt_BtnAbfragen;
            ToolTipService.SetInitialShowDelay(btnAbfragen, 1500);
            btnAudioExport.ToolTip = Properties.Resources.StrTt_BtnMP3Export;
            ToolTipService.SetInitialShowDelay(btnAudioExport, 1500);
            btnPruefung.ToolTip = Properties.Resources.StrTt_BtnPruefung;
            ToolTipService.SetInitialShowDelay(btnPruefung, 1500);
            btnClose.ToolTip = string.Format(Properties.Resources.StrTt_BtnCloseApplicationNamed, System.Windows.Forms.Application.ProductName);
            ToolTipService.SetInitialShowDelay(btnClose, 1500);
            iconInfofenster.ToolTip = Properties.Resources.StrTt_ImageInfo;
            ToolTipService.SetInitialShowDelay(iconInfofenster, 1500);
            iconHandbuch.ToolTip = Properties.Resources.StrTt_ImageHandbuch;
            ToolTipService.SetInitialShowDelay(iconHandbuch, 1500);
        }

        /// <summary>
        /// Builds a fresh catalog for the selected tab; the Fragen tab regenerates it from the
        /// current definition instead of reusing _calcResultFragenKatalog. Title and mode are not
        /// used for the exam tab. Any other tab, such as statistics or extras, returns null.
        /// </summary>
        private FragenKatalog GetFragenkatalog(string title, eFragenControlMode startingMode)
        {
            TabItem selectedTab = tcTabs.SelectedItem as TabItem;
            if (selectedTab == tiFragen)
            {
                Fragendefinition definition = auswahlControl.GetFragendefinition();
                return FragenkatalogGenerator.CreateFragenkatalog(title, definition, startingMode);
            }
            if (selectedTab == tiSuche)
            {
                Fragendefinition definition = listeSuche.GetFragendefinition();
                return FragenkatalogGenerator.CreateFragenkatalog(title, definition, startingMode);
            }
            if (selectedTab == tiStatistikAbfragen)
            {
                AuswertungsStand selectedAuswertungsStand = ctrlStatistikAbfrage.SelectedAuswertungsStand;
                eKenntnisstandAuswahl kenntnisAuswahl = ctrlStatistikAbfrage.SelectedKenntnisstandAuswahl;
                // Repetition catalogs come from the evaluation status and knowledge level chosen
                // in the statistics control.
                return FragenkatalogGeneratorWiederholung.CreateFragenKatalog(selectedAuswertungsStand, kenntnisAuswahl, startingMode);
            }
            if (selectedTab == tiPruefung)
            {
                return PruefungsRun.CreatePruefungsFragenkatalog(auswahlPruefung.GetSelectedThemaNr());
            }
            return null;
        }

        /// <summary>
        /// Queries the selected questions, possibly across several repetition rounds, then reloads
        /// the data with InitData.
        /// </summary>
        private void btnAbfragen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FragenKatalog fragenkatalog = GetFragenkatalog("Abfrage", eFragenControlMode.ReAbfrageStatistikEnabled);
                RunAbfragenLoop(fragenkatalog);
                InitData();
            }
            catch (Exception)
            {
                throw;
            }
        }
        private void btnAudioExport_Click(object sender, RoutedEventArgs e)
        {
            // The export title says vocabulary or questions depending on the database mode.
            string audioType = Datenbankverwaltung.GetInstance().IsVokabelEnabled ? "Vokabeln" : "Fragen";
            FragenKatalog fragenkatalog = GetFragenkatalog(string.Format("Export der {0} im Mp3-Format", audioType), eFragenControlMode.ReAbfrageStatistikEnabled);
            WindowAudioExport windowAudio = WindowAudioExport.Show(this, fragenkatalog);
            if (windowAudio != null)
            {
                if (windowAudio.SelectNotExportedRequested)
                {
                    // When the user asks for the questions whose audio was not exported, their
                    // task numbers become the new free selection.
                    auswahlControl.SetFragenSelectionByNumbers(windowAudio.NotExportedAufgabenNummern);
                    // The selection is shown on the Fragen tab, wherever OnLoaded moved tiExtras.
                    tcTabs.SelectedItem = tiFragen;
                }
            }
        }

        /// <summary>
        /// Refuses without the exam-sheet license. PruefungsRun.Start decides through doAbfrage
        /// whether the exam continues as a query loop on the catalog it returns; InitData runs in
        /// both cases.
        /// </summary>
        private void btnPruefung_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!LicenseRightsManager.IsAllowed(LicenseRights.PruefungsBoegen))
                {
                    CommonLib.Generics.NewMessageBox.Show("Es liegt keine Lizenz hierfür vor!", "Lizenz", System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                bool doAbfrage;
                FragenKatalog startFragenkatalog;
                PruefungsRun.Start(auswahlPruefung.GetSelectedThemaNr(), this, out doAbfrage, out startFragenkatalog);
                if (doAbfrage)
                {
                    RunAbfragenLoop(startFragenkatalog);
                }
                InitData();
            }
            catch (Exception ex)
            {
                // The message includes the full exception text, not just its message.
                System.Windows.Forms.MessageBox.Show(
                    "Die aktuelle Auswahl ist zu umfangreich. Bitte ändern Sie Ihre Auswahl, da folgender Fehler aufgetreten ist: " +
                    ex, "Fragenauswahl", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Repeats query and evaluation until the user ends it. Each round shows the query window
        /// modally; if it was closed without evaluation the loop stops at once. Otherwise the
        /// catalog's status is stored in the AuswertungsstandManager and the evaluation dialog is
        /// shown. Any result other than NixMachen builds a repetition catalog from the catalog's
        /// status with the chosen knowledge level and mode, and starts the next round with it.
        /// </summary>
        private void RunAbfragenLoop(FragenKatalog a_startFragenkatalog)
        {
            eAuswertungDialogResult dialogResult;
            do
            {
                AbfrageWindow = new WindowAbfrage(a_startFragenkatalog);
                AbfrageWindow.Owner = this;
                AbfrageWindow.ShowDialog();
                if (!AbfrageWindow.BeendetMitAuswertung)
                {
                    break;
                }
                AuswertungsStand uebungsstand = a_startFragenkatalog.GetAuswertungsstand();
                AuswertungsstandManager.Instance.Add(uebungsstand);
                eKenntnisstandAuswahl kenntnisAuswahl;
                eFragenControlMode aktion;
                dialogResult = WindowAuswertung.ShowDialog(this, ref uebungsstand, out kenntnisAuswahl, out aktion,
                                      string.Empty);
                if (dialogResult != eAuswertungDialogResult.NixMachen)
                {
                    a_startFragenkatalog = FragenkatalogGeneratorWiederholung.CreateFragenKatalog(
                        a_startFragenkatalog.GetAuswertungsstand(), kenntnisAuswahl, aktion);
                }
            } while (dialogResult != eAuswertungDialogResult.NixMachen);
        }

        /// <summary>
        /// Learning opens a single query window in Lernen mode with no evaluation or repetition
        /// rounds and no InitData afterwards.
        /// </summary>
        private void btnLernen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FragenKatalog fragenkatalog = GetFragenkatalog("Lernen", eFragenControlMode.Lernen);
                AbfrageWindow = new WindowAbfrage(fragenkatalog);
                AbfrageWindow.Owner = this;
                AbfrageWindow.ShowDialog();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Refuses without the print license; any exception while building the catalog or printing
        /// is reported as a selection that is too large, showing only the exception message.
        /// </summary>
        private void btnDrucken_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!LicenseRightsManager.IsAllowed(LicenseRights.Drucken))
                {
                    CommonLib.Generics.NewMessageBox.Show("Es liegt keine Lizenz hierfür vor!", "Lizenz", System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
                FragenKatalog fragenkatalog = GetFragenkatalog(string.Empty, eFragenControlMode.ReAbfrageStatistikEnabled);
                WindowPrinting window = new WindowPrinting {Owner = this};
                PrintFactory.SetFragenkatalog(window, fragenkatalog);
                window.ShowDialog();
            }
            catch (Exception exception)
            {
                System.Windows.Forms.MessageBox.Show(
                    "Die aktuelle Auswahl ist zu umfangreich. Bitte ändern Sie Ihre Auswahl, da folgender Fehler aufgetreten ist: " +
                    exception.Message, "Fragenauswahl", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Queues a definition for the background worker from the UI thread. Inserting at index 0
        /// makes it the one the worker takes next. The status text and progress bar switch to the
        /// busy state at once, while _calcResultFragenKatalog still holds the previous result until
        /// the worker reports a new one.
        /// </summary>
        private void CalcFragenkatalog(Fragendefinition definition)
        {
            lock (_calcFragendefLock)
            {
                textCreateFragenauswahl.Text = "Ihre Fragenauswahl wird erstellt...";
                progressbarCreateFragenauswahl.Visibility = Visibility.Visible;
                _calcFragenDefList.Insert(0, definition);
                _calcEvent.Set();
                CheckButtonEnabled();
            }
        }

        /// <summary>
        /// Loops for the window's lifetime: waits for _calcEvent, takes the newest definition under
        /// the lock, builds its catalog outside the lock and posts it to the UI. Example:
        /// selections A, B and C arrive while idle, so the list is [C, B, A]; the worker takes C
        /// and clears the list. If D arrives during generation, the list is [D], the flag stays
        /// true, C is reported but dropped by the UI, and the still-set event starts D.
        /// </summary>
        private void workerCreateFragenkatalog_DoWork(object sender, DoWorkEventArgs e)
        {
            bool threadLoop = true;
            while (threadLoop)
            {
                Fragendefinition definition;
                try
                {
                    _calcEvent.WaitOne();
                    lock (_calcFragendefLock)
                    {
                        if (_calcFragenDefList.Count > 0)
                        {
                            definition = _calcFragenDefList[0];
                            _calcFragenDefList.Clear();
                            // Marks the calculation as busy so no result posted before this one
                            // finishes is accepted.
                            _calcIsWorking = true;
                        }
                        else
                        {
                            // The event was set but every definition was already taken by an
                            // earlier pass, so this pass does nothing.
                            definition = null;
                        }
                    }
                    if (definition != null)
                    {
                        FragenKatalog fragenkatalog = FragenkatalogGenerator.CreateFragenkatalog(string.Empty, definition,
                                                                                                 eFragenControlMode
                                                                                                     .Lernen);
                        lock (_calcFragendefLock)
                        {
                            // The flag is cleared before reporting only when no newer definition
                            // arrived meanwhile, so the UI accepts this result.
                            if (_calcFragenDefList.Count == 0)
                            {
                                _calcIsWorking = false;
                            }
                        }
                        // ReportProgress runs workerCreateFragenkatalog_ProgressChanged on the
                        // thread that started the worker, the UI thread, so the handler may touch
                        // controls.
                        workerCreateFragenkatalog.ReportProgress(1, fragenkatalog);
                    }
                }
                catch (ThreadAbortException)
                {
                    // A thread abort ends the loop; ResetAbort stops the abort from propagating
                    // further, so DoWork returns normally.
                    threadLoop = false;
                    Thread.ResetAbort();
                }
                catch (Exception)
                {
                    // A failed calculation posts a report without a catalog; if the UI handler
                    // then finds no pending work, it shows the empty-selection message and clears
                    // the stored catalog.
                    workerCreateFragenkatalog.ReportProgress(1);
                }
                finally
                {
                    // Runs after every pass, including the pass that reported a result and one
                    // that found nothing to do. A newer definition keeps the flag set, so the
                    // outdated result is still discarded.
                    lock (_calcFragendefLock)
                    {
                        if (_calcFragenDefList.Count == 0)
                        {
                            _calcIsWorking = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a worker result only while _calcIsWorking is false, so outdated catalogs are
        /// dropped. A catalog with at least one question becomes the stored result; a null or empty
        /// one clears it. Either way the busy indicator is hidden and the buttons are re-evaluated.
        /// </summary>
        private void workerCreateFragenkatalog_ProgressChanged(object sender, ProgressChangedEventArgs args)
        {
            try
            {
                lock (_calcFragendefLock)
                {
                    FragenKatalog fragenkatalog = args.UserState as FragenKatalog;
                    if (!_calcIsWorking)
                    {
                        if (fragenkatalog != null && fragenkatalog.AlleFragen.Count > 0)
                        {
                            textCreateFragenauswahl.Text = string.Format("{0} Fragen ausgewählt!",
                                                                         fragenkatalog.AlleFragen.Count);
                            _calcResultFragenKatalog = fragenkatalog;
                        }
                        else
                        {
                            textCreateFragenauswahl.Text =
                                "Die Auswahl enthält keine Fragen, bitte wählen Sie Ihre Fragen!";
                            _calcResultFragenKatalog = null;
                        }
                        progressbarCreateFragenauswahl.Visibility = Visibility.Collapsed;
                        CheckButtonEnabled();
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sets button visibility and enabled state from the selected tab. Example: on the Fragen
        /// tab with a 12-question result, query, learn and print are visible and enabled, and the
        /// exam button is hidden. On a tab outside the four selection tabs, every action button is
        /// hidden or collapsed and print is disabled.
        /// </summary>
        private void CheckButtonEnabled()
        {
            bool normalModus = false;
            bool rightsForNormalModus = false;
            bool pruefungsModus = false;
            bool rightsForPruefungsModus = false;
            TabItem currTab = tcTabs.SelectedItem as TabItem;
            if (currTab == tiFragen)
            {
                normalModus = true;
                rightsForNormalModus = (_calcResultFragenKatalog != null && _calcResultFragenKatalog.AnzahlFragen > 0);
            }
            else if (currTab == tiSuche)
            {
                normalModus = true;
                rightsForNormalModus = listeSuche.IsSelected;
            }
            else if (currTab == tiStatistikAbfragen)
            {
                normalModus = true;
                rightsForNormalModus = ctrlStatistikAbfrage.IsSelected;
            }
            else if (currTab == tiPruefung)
            {
                pruefungsModus = true;
                rightsForPruefungsModus = auswahlPruefung.IsSelected;
            }

            // The null check lets the method run before btnAbfragen has been assigned; in that
            // case no button is touched.
            if (btnAbfragen != null)
            {
                btnAbfragen.IsEnabled = rightsForNormalModus;
                btnLernen.IsEnabled = rightsForNormalModus;
                Visibility visibility = normalModus ? Visibility.Visible : Visibility.Collapsed;
                btnAbfragen.Visibility = visibility;
                btnLernen.Visibility = visibility;
                // The exam button uses Hidden instead of Collapsed, so it keeps its layout space
                // while not shown.
                btnPruefung.Visibility = (pruefungsModus ? Visibility.Visible : Visibility.Hidden);
                btnPruefung.IsEnabled = rightsForPruefungsModus;
                btnDrucken.Visibility = ((normalModus || pruefungsModus) ? Visibility.Visible : Visibility.Collapsed);
                btnDrucken.IsEnabled = (rightsForNormalModus || rightsForPruefungsModus);
                // Audio export copies print's state before the print license check below, so a
                // missing print license collapses only the print button, not the audio export.
                if (AudioSupport.IsAudioSupportAvailable && LicenseRightsManager.IsAudioSupportAllowed)
                {
                    btnAudioExport.Visibility = btnDrucken.Visibility;
                    btnAudioExport.IsEnabled = btnDrucken.IsEnabled;
                }
                else
                {
                    btnAudioExport.Visibility = Visibility.Collapsed;
                }
                if (!LicenseRightsManager.IsAllowed(LicenseRights.Drucken))
                {
                    btnDrucken.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Each change of the free selection restarts the background calculation with the new
        /// definition.
        /// </summary>
        private void auswahlControl_SelectionChanged(object sender, EventArgs e)
        {
            Fragendefinition definition = auswahlControl.GetFragendefinition();
            CalcFragenkatalog(definition);
            CheckButtonEnabled();
        }

        private void ctrlStatistikAbfrage_SelectionChanged(object sender, EventArgs e)
        {
            CheckButtonEnabled();
        }

        private void auswahlPruefung_SelectionChanged(object sender, EventArgs e)
        {
            CheckButtonEnabled();
        }

        private void listeSuche_SelectionChanged(object sender, EventArgs e)
        {
            CheckButtonEnabled();
        }

        /// <summary>
        /// Switching to the Fragen tab recalculates its catalog, because the stored result may be
        /// stale. SelectionChanged is a bubbling routed event, so selection changes in list
        /// controls inside the tabs can also arrive here.
        /// </summary>
        private void tcTabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (tcTabs.SelectedItem == tiFragen)
            {
                Fragendefinition definition = auswahlControl.GetFragendefinition();
                CalcFragenkatalog(definition);
                CheckButtonEnabled();
            }
            else
            {
                CheckButtonEnabled();
            }
        }

        /// <summary>
        /// Saves the window state and, only in the normal state, the size truncated to whole
        /// pixels, so a maximized window keeps its last restore size. It then stores the search
        /// list settings and disposes the database instance.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Settings.Default.WinAuswahl_WindowState = WindowState.ToString();
            if (WindowState == WindowState.Normal)
            {
                Settings.Default.WinAuswahl_Size = new System.Drawing.Size((int)Width, (int)Height);
            }
            listeSuche.SetSettingsToUserSettings();
            Dortetia.FragenControls.Properties.Settings.Default.Save();
            Datenbankverwaltung.GetInstance().Dispose();
        }

        private void ButtonCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Reloads all data after the settings dialog, since options there can change database mode
        /// or licenses.
        /// </summary>
        private void ButtonOptionsClicked(object sender, RoutedEventArgs e)
        {
            WindowSettings window = new WindowSettings {Owner = this};
            window.ShowDialog();
            InitData();
        }
        private void OnInfoImageClick(object sender, MouseButtonEventArgs e)
        {
            Window infoWindow = KundenDesignLoader.AboutDialog;
            infoWindow.Owner = this;
            infoWindow.ShowDialog();
        }
        private void OnHelpImageClick(object sender, MouseButtonEventArgs e)
        {
            ExtAppStarter.OpenHandbuch();
        }
        /// <summary>
        /// Hover highlight for the info and handbook icons: 0.9 opacity under the mouse, 0.5
        /// otherwise; senders that are not an Image are ignored.
        /// </summary>
        private void OnImageMouseEnter(object sender, MouseEventArgs e)
        {
            Image image = sender as Image;
            if (image != null)
            {
                image.Opacity = 0.9;
            }
        }
        private void OnImageMouseLeave(object sender, MouseEventArgs e)
        {
            Image image = sender as Image;
            if (image != null)
            {
                image.Opacity = 0.5;
            }
        }

        /// <summary>
        /// Runs a database search; a null table means the search failed, so the list is cleared and
        /// the returned error text is shown. On success the rows become a Test-mode catalog whose
        /// subtitle names the search string.
        /// </summary>
        private void auswahlSuche_SearchRequest(object sender, SearchRequestEventArgs e)
        {
            int count;
            string err;
            DataTable dataTable = Datenbankverwaltung.GetInstance().SearchFragen(e.SearchDefinition, out count, out err);
            if (dataTable == null)
            {
                listeSuche.Clear();
                NewMessageBox.Show(
                    string.Format("Ihre Suche konnte nicht ausgeführt werden, da folgender Fehler auftrat: \r\n{0}", err),
                    "Suche",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning
                    );
                return;
            }
            string unterTitel = string.Format("Fragen mit folgenden Suchbegriffen: {0}.", e.SearchDefinition.SearchString);
            FragenKatalog fragenkatalog = FragenkatalogGenerator.CreateFragenkatalog(string.Empty, dataTable, eFragenControlMode.Test);
            fragenkatalog.UnterTitel = unterTitel;
            listeSuche.ShowSearchResult(fragenkatalog);
        }


        private void iconInfofenster_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Selects the clicked tab on mouse up if it is not already selected; with no
        /// SelectedValuePath, assigning the TabItem to SelectedValue selects that item. The
        /// handlers below do the same for their own tabs.
        /// </summary>
        private void tiFragen_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!tiFragen.IsSelected)
            {
                tcTabs.SelectedValue = tiFragen;
            }
        }

        private void tiSuche_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!tiSuche.IsSelected)
            {
                tcTabs.SelectedValue = tiSuche;
            }
        }

        private void tiPruefung_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!tiPruefung.IsSelected)
            {
                tcTabs.SelectedValue = tiPruefung;
            }
        }

        private void tiStatistikAbfragen_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!tiStatistikAbfragen.IsSelected)
            {
                tcTabs.SelectedValue = tiStatistikAbfragen;
            }
        }

        private void tiStatistik_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!tiStatistik.IsSelected)
            {
                tcTabs.SelectedValue = tiStatistik;
            }
        }
    }
}
