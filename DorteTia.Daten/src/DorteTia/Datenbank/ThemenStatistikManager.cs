using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dortetia;
using DorteTia.Auswahldefinition;

namespace DorteTia.Datenbank
{
    public static class ThemenStatistikManager
    {
        /// <summary>
        /// Percentage thresholds for topic ratings, from 0 to 100. GUT is above GEHTSO.
        /// </summary>
        public const int GEHTSO_PROZENT = 65;
        public const int GUT_PROZENT = 90;
        public const int UNBEANTWORTET_PROZENT = 60;

        /// <summary>
        /// The rating of a topic from the levels of its questions: Unbekannt when it has none or
        /// UNBEANTWORTET_PROZENT of them or more are unanswered; else Gut when GUT_PROZENT or more
        /// are known (Gut); GehtSo when GEHTSO_PROZENT or more are known at least partly (Gut or
        /// GehtSo); else Schlecht.
        /// </summary>
        public static eKenntnisstand GetKenntnisstand(ICollection<eKenntnisstand> a_stufen)
        {
            // A level is counted by its bit of eKenntnisstandAuswahl, so DREIMAL_RICHTIG counts as Gut.
            bool Mindestens(int prozent, eKenntnisstandAuswahl auswahl) =>
                a_stufen.Count(stand => ((eKenntnisstandAuswahl)stand & auswahl) != 0) * 100 >= prozent * a_stufen.Count;

            if (a_stufen.Count == 0 || Mindestens(UNBEANTWORTET_PROZENT, eKenntnisstandAuswahl.Unbekannt))
                return eKenntnisstand.Unbekannt;
            if (Mindestens(GUT_PROZENT, eKenntnisstandAuswahl.Gut))
                return eKenntnisstand.Gut;
            if (Mindestens(GEHTSO_PROZENT, eKenntnisstandAuswahl.Gut | eKenntnisstandAuswahl.Mittelmaessig))
                return eKenntnisstand.GehtSo;
            return eKenntnisstand.Schlecht;
        }
    }
}
