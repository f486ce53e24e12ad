/*
 * Pairs a rating (Kenntnisstand) with the FlowDocument that shows a correction.
 */
using System.Windows.Documents;
using DorteTia.Auswahldefinition;

namespace Dortetia.FragenControls.VocCorrector
{
    public class CorrectionResult
    {
        public eKenntnisstand Kenntnisstand { get; set; }

        public FlowDocument ResultDoc { get; set; }
    }
}
