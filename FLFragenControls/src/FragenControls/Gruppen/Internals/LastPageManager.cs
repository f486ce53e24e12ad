/*
 * Manages the last wizard page, where back is always allowed, next never is, and ready depends on
 * whether any question on the page is chosen.
 */
using System.Windows.Controls;
using System;
using Dortetia.Database.Gruppen;

namespace Dortetia.FragenControls.Gruppen.Internals
{
    class LastPageManager : IPageManager
    {
        private readonly WizardFrageControl Page;
        
        public Control PageCtrl { get { return Page; } }
        public event Action<IPageManager> DataChangedEvent;

        public LastPageManager(WizardFrageControl page)
        {
            Page = page;
            // Each check change is relayed as DataChangedEvent so the window can re-evaluate its
            // buttons.
            Page.CheckChangedEvent += OnCheckChanged;
        }

        public bool BtnBack { get { return true; } }

        public bool BtnNext { 
            get 
            {
                return false;
            } 
        }

        public bool BtnReady { 
            get
            {
                        // The page state is read on every query, so the value is current whenever
                        // the window asks after a change.
                        return Page.IstEinigeFragenGewaehlt;
            }
        }


        private void OnCheckChanged(bool check)
        {
            if (DataChangedEvent != null)
                DataChangedEvent(this);
        }

        public void Switch(bool on)
        {
            Page.Switch(on);
        }
    }
}
