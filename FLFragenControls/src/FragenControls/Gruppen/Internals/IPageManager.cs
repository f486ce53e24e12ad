using System;
using System.Windows.Controls;

namespace Dortetia.FragenControls.Gruppen.Internals
{
    /// <summary>
    /// One page of the group wizard: its control and which buttons it allows.
    /// </summary>
    interface IPageManager
    {
        Control PageCtrl { get; }
        bool BtnBack { get; }
        bool BtnNext { get; }
        bool BtnReady { get; }
        void Switch(bool on);
        event Action<IPageManager> DataChangedEvent;
    }
}
