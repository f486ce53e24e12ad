/*
 * Manages the second wizard page, whose CheckState is a nullable bool. Until something is checked,
 * neither next nor ready is enabled. After a check, the answer and GruppenData.Frage3Enabled
 * decide whether the wizard continues to the third page or can finish.
 */
using System;
using System.Windows.Controls;

namespace Dortetia.FragenControls.Gruppen.Internals
{
    class SecondPageManager : IPageManager
    {
        private readonly WizardBoolFragenControl Page;
        private readonly GruppenBindingData GruppenData;

        public Control PageCtrl { get { return Page; } }
        public event Action<IPageManager> DataChangedEvent;


        public SecondPageManager(GruppenBindingData gruppenData, WizardBoolFragenControl page)
        {
            GruppenData = gruppenData;
            Page = page;
            Page.CheckChangedEvent+= OnCheckChanged;

        }

        public bool BtnBack { get { return true; } }

        public bool BtnNext { 
            get 
            {
                // CheckState.Value is read only after IstUeberhauptEtwasEingecheckt holds, and
                // next is enabled only when the answer is true and the third question is enabled.
                if (Page.IstUeberhauptEtwasEingecheckt && GruppenData.Frage3Enabled)
                    return Page.CheckState.Value;
                else
                    return false;
            } 
        }

        public bool BtnReady { 
            get
            {
                // Ready applies when the answer is false or the third question is disabled, so a
                // true answer with Frage3Enabled gives next instead of ready.
                if (Page.IstUeberhauptEtwasEingecheckt)
                {
                    if (!Page.CheckState.Value)
                        return true;
                    if (!GruppenData.Frage3Enabled)
                    	return true;
                }
                return false;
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
