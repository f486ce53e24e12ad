/*
 * Runs a three-step wizard over a GruppenBindingData that is set as DataContext. On Loaded it
 * creates the page managers in the order first, second, last, and their DataChangedEvent refreshes
 * the data and the buttons. Back and next move CurrentPage and redraw the pages: every page up to
 * the current one is visible, and the pages before it are switched off. Ready asks the data
 * whether the selection is finished and, if so, closes with DialogResult true.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Dortetia.FragenControls.Gruppen.Internals;
using Dortetia.Controls.Controls;
using CommonLib.Generics;

namespace Dortetia.FragenControls.Gruppen
{
    /// <summary>
    /// Interaction logic for WindowWizard.xaml
    /// </summary>
    public partial class WindowWizard : System.Windows.Window
    {
        private const int FirstPage = 0;
        private readonly List<IPageManager> Pages;
        private int CurrentPage;

        public GruppenBindingData GruppenData { get { return DataContext as GruppenBindingData; } }
        private int LastPage { get { return Pages.Count - 1; } }

        public WindowWizard(Window owner, GruppenBindingData gruppenData)
        {
            InitializeComponent();
            
            // Pages stays empty until Window_Loaded, so the update methods, which index
            // Pages[CurrentPage], must not run before then.
            Pages = new List<IPageManager>(4);
            CurrentPage = FirstPage;

            Owner = owner;
            
            DataContext = gruppenData;
            ctlHeader.Titel = Title;
            ctlHeader.UnterTitel = gruppenData.Beschreibung;
        }
        

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Owner!=null)
                Icon= Owner.Icon;
            InitPages();
            UpdatePageState();
        }

        private void InitPages()
        {
            Pages.Add(new FirstPageManager(GruppenData, frage1));
            Pages.Add(new SecondPageManager(GruppenData, frage2));
            Pages.Add(new LastPageManager(frage3));

            foreach (IPageManager page in Pages)
            {
                page.DataChangedEvent += UpdatePageState;
            }
        }

        #region Button
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentPage>FirstPage)
                CurrentPage--;
            UpdatePageState();
        }
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Next stops at LastPage so that CurrentPage stays a valid index, and the data is
            // refreshed before the buttons are re-evaluated.
            if (CurrentPage<LastPage)
                CurrentPage++;

            GruppenData.Refresh();
            UpdatePageState();
        }
        private void btnReady_Click(object sender, RoutedEventArgs e)
        {
            
            GruppenData.Refresh();

            string message;
            bool isfinish=GruppenData.IsFinish(out message);

            // Any message from IsFinish is shown, even when the wizard stays open because isfinish
            // is false.
            if (!string.IsNullOrEmpty(message))
                NewMessageBox.Show(message, "Fragenauswahlassistent", System.Windows.Forms.MessageBoxIcon.Information);
            
            if (isfinish)
            {
                //Falls die Fragenauswahl geklappt hat .. dann Dialog mit true schließen
                DialogResult = true;
                Close();
            }   
        }
        #endregion
        
        #region FrageStateHandler
        /// <summary>
        /// Handles DataChangedEvent by refreshing only the data and the buttons, leaving visibility
        /// and switch states as they are.
        /// </summary>
        private void UpdatePageState(IPageManager page)
        {
            GruppenData.Refresh();

            UpdateButtonState();
        }

        /// <summary>
        /// With CurrentPage 1, all three pages are collapsed and switched on, then frage1 and
        /// frage2 become visible and only frage1 is switched off, so the current page stays
        /// editable.
        /// </summary>
        private void UpdatePageState()
        {
            frage1.Visibility =Visibility.Collapsed;
            frage2.Visibility =Visibility.Collapsed;
            frage3.Visibility =Visibility.Collapsed;
            
            frage1.Switch(true);
            frage2.Switch(true);
            frage3.Switch(true);

            for (int i = FirstPage; i <= CurrentPage; i++)
            {
                // A manager may have no control, as NoPageManager shows, hence the null check.
                if (Pages[i].PageCtrl!=null)
                    Pages[i].PageCtrl.Visibility= Visibility.Visible;
            }
            for (int i = FirstPage; i < CurrentPage; i++)
            {
                if (Pages[i].PageCtrl!=null)
                    Pages[i].Switch(false);
            }

            UpdateButtonState();
        }
        
        private void UpdateButtonState()
        {
            IPageManager page = Pages[CurrentPage];
            
            btnBack.IsEnabled = page.BtnBack;
            btnNext.IsEnabled = page.BtnNext;
            btnReady.IsEnabled = page.BtnReady;
        }
        #endregion
    }
}
