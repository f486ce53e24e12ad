/*
 * Builds a repetition question catalogue from a past evaluation. It copies the evaluation's
 * question definition and keeps only the questions whose current knowledge level matches the
 * requested selection flags. The narrowed definition then goes to FragenkatalogGenerator with a
 * fixed title. Questions absent from the knowledge dictionary are treated as Unbeantwortet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorteTia.Auswahldefinition;
using Dortetia.Common.Fragen;
using Dortetia.Common.Auswertung;

namespace Dortetia.FragenkatalogTools
{
    static class FragenkatalogGeneratorWiederholung
    {
        internal static eKenntnisstand GetKenntnisstandFromDict(Dictionary<int, eKenntnisstand> dict, int fragennummer)
        {
            if (dict.ContainsKey(fragennummer))
            {
                return dict[fragennummer];
            }
            return eKenntnisstand.Unbeantwortet;
        }

        internal static FragenKatalog CreateFragenKatalog(AuswertungsStand auswertungsStand, eKenntnisstandAuswahl kenntnisstandAuswahl, eFragenControlMode fragenControlMode)
        {
            // The filter works on a clone, so the reassignments of Auswahl and AuswahlModus below
            // do not touch the evaluation's own Fragendefinition object.
            var fd = auswertungsStand.Fragendefinition.Clone();
            int[] auswahl = fd.Auswahl;
            Dictionary<int, eKenntnisstand> dict = auswertungsStand.KenntnisstandAktuell;
            List<int> auswahlZusammenstellung = new List<int>();
            for (int i = 0; i < auswahl.Length; i++)
            {
                eKenntnisstand kenntnisstand = GetKenntnisstandFromDict(dict, auswahl[i]);
                // The level is cast to the selection flag type and tested bitwise: with two flags
                // set, questions at either level are kept, in their original order.
                if ((kenntnisstandAuswahl & (eKenntnisstandAuswahl)kenntnisstand) != 0)
                {
                    auswahlZusammenstellung.Add(auswahl[i]);
                }
            }
            fd.AuswahlModus = eAuswahlModus.Nachkategorisiert;
            // If no question matches, the catalogue is created with an empty selection.
            fd.Auswahl = auswahlZusammenstellung.ToArray();

            var title = "Wiederholung";
            var untertitle = String.Format("Wiederholung der Abfrage von {0} ", auswertungsStand.StartAsString);
            var fk = FragenkatalogGenerator.CreateFragenkatalog(title, fd, fragenControlMode);
            // The subtitle is set after creation and names the start of the evaluation being
            // repeated.
            fk.UnterTitel = untertitle;
            return fk;
        }
    }
}
