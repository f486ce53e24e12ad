using System;
using System.Collections.Generic;
using System.Data;
using Dortetia.Common.Helper;
using DorteTia.Auswahldefinition;
using DorteTia.Datenbank;

namespace Dortetia.Pruefung
{
    internal class PruefungDefinition
    {
        internal DataRow Fragebogen { get; set; }

        internal DataRow[] TeilFragebogen { get; set; }

        internal Dictionary<int, List<int>> FragenNr { get; set; }

        /// <summary>
        /// Liefert eine Liste mit den Nummern welche sich in dem definitionsobjekt befinden.
        /// </summary>
        internal int[] GetFragenNrListe()
        {
            List<int> fragenNrListe = new List<int>();
            // Sub-sheets with no ID or no entry in FragenNr are skipped silently; the resulting
            // numbers follow the order of TeilFragebogen.
            foreach (var teilFragebogen in TeilFragebogen)
            {
                try
                {
                    int nr = teilFragebogen.GetDataAsInt("ID");
                    fragenNrListe.AddRange(FragenNr[nr]);
                }
                catch (Exception)
                {
                }
            }
            return fragenNrListe.ToArray();
        }

        /// <summary>
        /// Liefert die benötigte Zeit um die Pürfung vollständig zu durchlaufen in Minuten.
        /// </summary>
        /// <returns>Gesamtdauer in Minuten</returns>
        internal int GetZeit()
        {
            // Adds up the Zeit of each sub-sheet; sub-sheets whose value cannot be read count as
            // zero.
            int dauer = 0;
            foreach (var teilFragebogen in TeilFragebogen)
            {
                try
                {
                    dauer += teilFragebogen.GetDataAsInt("Zeit");
                }
                catch (Exception)
                {
                }
            }
            return dauer;
        }
    }

    /// <summary>
    /// Klasse zum Erstellen festgelegter Prüfungsbögen
    /// </summary>
    internal static class PruefungsGenerator
    {
        /// <summary>
        /// Erzeugt ein Definitionsobjekt für einen Prüfungsbogen
        /// </summary>
        /// <param name="a_fragebogenNr">Die ID des zuPrüfenden Fragebogens</param>
        internal static PruefungDefinition CreatePruefungsDefinition(int a_fragebogenNr)
        {
            PruefungDefinition pruefung = new PruefungDefinition();
            pruefung.Fragebogen = Datenbankverwaltung.GetInstance().GetPruefungInfoRow(a_fragebogenNr);
            List<DataRow> teilFragebogen;
            // The sub-sheet rows are returned through the out parameter, and the dictionary maps
            // each sub-sheet ID to its question numbers.
            Dictionary<int, List<int>> sortierterFragenpool = Datenbankverwaltung.GetInstance().ErstelleFragennummernNachPruefungsNr(a_fragebogenNr, out teilFragebogen);
            pruefung.TeilFragebogen = teilFragebogen.ToArray();
            pruefung.FragenNr = sortierterFragenpool;
            return pruefung;
        }

        internal static Fragendefinition CreateFragenDefinition(PruefungDefinition a_pruefungsDefinition)
        {
            // The exam uses a direct list of question numbers, so the knowledge and date filters
            // in the generator are applied only when this definition sets them.
            return new Fragendefinition()
            {
                AuswahlModus = eAuswahlModus.FragenNr, //direkte Auswahl
                Auswahl = a_pruefungsDefinition.GetFragenNrListe(),
                IstZeitWertung = true
            };
        }
    }
}
