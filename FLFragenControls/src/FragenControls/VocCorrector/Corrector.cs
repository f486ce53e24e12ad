/*
 * Rates a typed vocabulary answer and builds the feedback document. DoCorrection takes the rating
 * from KorrekturKern.Bewerte and shows the user's answer above the expected ones, while GetAnswer
 * shows only the expected answers. Both get the expected part from Loesung, which joins every
 * expected answer for the given direction with semicolons.
 */
using System.Data;
using System.Windows.Documents;
using DorteTia.Auswahldefinition;

namespace Dortetia.FragenControls.VocCorrector
{
    /// <summary>
    /// Corrects a typed vocabulary answer (KorrekturKern) and shows the result as a document.
    /// </summary>
    public static class Corrector
    {
        public static CorrectionResult DoCorrection(string userAntwort, DataRow row, eAbfrageRichtung richtung)
        {
            var dokument = new FlowDocument(new Paragraph(new Run("Ihre Antwort: " + userAntwort)));
            dokument.Blocks.Add(Loesung(row, richtung));
            // The rating and the document are built independently; the document shows the answer
            // exactly as typed.
            return new CorrectionResult { Kenntnisstand = KorrekturKern.Bewerte(userAntwort, row, richtung), ResultDoc = dokument };
        }

        public static FlowDocument GetAnswer(DataRow row, eAbfrageRichtung richtung)
        {
            return new FlowDocument(Loesung(row, richtung));
        }

        private static Paragraph Loesung(DataRow row, eAbfrageRichtung richtung)
        {
            return new Paragraph(new Run("Richtig: " + string.Join("; ", KorrekturKern.GetErwarteteAntworten(row, richtung, true))));
        }
    }
}
