using System;
using DorteTia.Auswahldefinition;

namespace Dortetia.FragenControls.Auswahl
{
    /// <summary>
    /// Eine Suchanfrage der Suchfelder an das Hauptfenster.
    /// </summary>
    public class SearchRequestEventArgs : EventArgs
    {
        public SearchRequestEventArgs(SearchDefinition searchDefinition)
        {
            SearchDefinition = searchDefinition;
        }

        public SearchDefinition SearchDefinition { get; private set; }
    }
}
