/*
 * Page managers tell the wizard window which control belongs to a step and which of the back, next
 * and ready buttons it allows. NoPageManager has no control, allows only next and never raises its
 * event. FirstPageManager wraps the first question page, passes each check change on as
 * DataChangedEvent, and uses GruppenData.Frage2Enabled to choose between moving on and finishing.
 */
using System.Windows.Controls;
using Dortetia.Database.Gruppen;
using System;


namespace Dortetia.FragenControls.Gruppen.Internals
{
    class NoPageManager : IPageManager
    {
        public Control PageCtrl { get { return null; } }

        public bool BtnBack { get { return false; } }

        public bool BtnNext { get { return true; } }

        public bool BtnReady { get { return false; } }

        public void Switch(bool on)
        {
            
        }
        
        public event Action<IPageManager> DataChangedEvent;
    }

    class FirstPageManager : IPageManager
    {
        private readonly WizardFrageControl Page;
        private readonly GruppenBindingData GruppenData;
        
        public Control PageCtrl { get { return Page; } }
        public event Action<IPageManager> DataChangedEvent;


        public FirstPageManager(GruppenBindingData gruppenData,WizardFrageControl page)
        {
            GruppenData = gruppenData;
            
            Page = page;
            Page.CheckChangedEvent += OnCheckChanged;

        }

        public bool BtnBack { get { return false; } }

        public bool BtnNext { 
            get 
            {
                // Next needs a selection and an enabled second question, while BtnReady needs the
                // same selection with Frage2Enabled false, so with something chosen exactly one of
                // the two is true.
                return Page.IstEinigeFragenGewaehlt && GruppenData.Frage2Enabled;
            } 
        }

        public bool BtnReady { 
            get
            {
                return Page.IstEinigeFragenGewaehlt && !GruppenData.Frage2Enabled;;   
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
