/*
 * Builds question catalogues for a Fragendefinition. The catalogue overload that takes a
 * definition runs the steps in this order: it selects question rows from the database, drops rows
 * by the current user's last-asked age and knowledge level, turns the rows into question objects
 * in normal, reversed or shuffled order, and optionally picks a random direction per vocabulary
 * item. It then wraps the result in a FragenKatalog whose subtitle is a German sentence describing
 * the selection. The DataTable overload skips the database and rating steps and uses a newly
 * constructed definition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Dortetia.Common.Fragen;
using Dortetia.FragenControls;
using Dortetia.FragenControls.Auswahl;
using DorteTia.Auswahldefinition;
using DorteTia.Benutzer;
using DorteTia.Datenbank;

namespace Dortetia
{
    internal static class FragenkatalogGenerator
    {
        /// <summary>
        /// Builds the German tail of the subtitle from the knowledge levels, the minimum days since
        /// last query and the order. Each part starts with a comma, so the caller appends it
        /// directly after the selection text.
        /// </summary>
        private static string CreateBenutzerdefStringFromFragendefinition(DorteTia.Auswahldefinition.Fragendefinition def)
        {
            StringBuilder str = new StringBuilder();
            // Alle adds no text. Each set flag is listed; for example, Gut and Unbekannt gives
            // "Gut und Unbekannt".
            if (def.Kenntnisstand != eKenntnisstandAuswahl.Alle)
            {
                str.Append(", mit dem Kenntnisstand ");
                List<string> kenntnisstaende = new List<string>();
                if ((def.Kenntnisstand & eKenntnisstandAuswahl.Gut) != 0)
                    kenntnisstaende.Add("Gut");
                if ((def.Kenntnisstand & eKenntnisstandAuswahl.Mittelmaessig) != 0)
                    kenntnisstaende.Add("Mittelmäßig");
                if ((def.Kenntnisstand & eKenntnisstandAuswahl.Ungenuegend) != 0)
                    kenntnisstaende.Add("Ungenügend");
                if ((def.Kenntnisstand & eKenntnisstandAuswahl.Unbekannt) != 0)
                    kenntnisstaende.Add("Unbekannt");
                // Joins the names like a sentence. For three entries Gut, Mittelmäßig and
                // Unbekannt, i=1 adds ", " and i=2 adds " und ", giving "Gut, Mittelmäßig und
                // Unbekannt". A single entry gets no separator.
                for (int i = 0; i < kenntnisstaende.Count; i++)
                {
                    if (i == kenntnisstaende.Count - 1 && i != 0)
                        str.Append(" und ");
                    else if (i != 0)
                        str.Append(", ");
                    str.Append(kenntnisstaende[i]);
                }
            }
            // Zero or negative days means no age filter, so nothing is written.
            if (def.LetzterZugriffVorTagen > 0)
            {
                str.Append(string.Concat(", die vor mehr als ", def.LetzterZugriffVorTagen.ToString(), " Tagen zuletzt abgefragt wurden"));
            }
            // A value not matched by these cases adds no order text.
            switch (def.Reihenfolge)
            {
                case eReihenfolge.normal:
                    str.Append(", in Reihenfolge");
                    break;
                case eReihenfolge.umgekehrt:
                    str.Append(", in umgekehrter Reihenfolge");
                    break;
                case eReihenfolge.random:
                    str.Append(", in zufälliger Reihenfolge");
                    break;
            }
            return str.ToString();
        }

        /// <summary>
        /// Erstellt die Unterüberschrift welche Auswahl für den Fragenkatalog getroffen wurde.
        /// </summary>
        internal static string CreateStringFromFragendefinition(Fragendefinition def)
        {
            // The subtitle always starts with "Fragen ", then adds the selection part for the
            // mode, the user-defined tail and a final period.
            StringBuilder builder = new StringBuilder("Fragen ");
            bool isFirst = true;
            eAuswahlModus auswahlModus = def.AuswahlModus;
            switch (auswahlModus)
            {
                case eAuswahlModus.Themengebiete:
                    ThemaContainerModel themenbereich = Datenbankverwaltung.GetInstance().GetThemen();
                    builder.Append("der Themengebiete (");
                    HashSet<string> themenNames = new HashSet<string>();
                    foreach (int auswahlNummer in def.Auswahl)
                    {
                        // Selection numbers can be virtual theme IDs, so they are mapped back to
                        // real theme IDs before the lookup. IDs with no matching theme are
                        // skipped, and the HashSet keeps each title only once.
                        var correctedNr = VirtualThemenHelper.GetIdFromVirtualId(auswahlNummer);
                        var themenRow = themenbereich.Themen.FirstOrDefault(x => x.Id == correctedNr);
                        if (themenRow != null)
                            themenNames.Add(themenRow.Title);
                    }
                    // Aggregate throws on an empty sequence, so the join only runs when at least
                    // one title was found. Otherwise the result reads "der Themengebiete ()".
                    if (themenNames.Count > 0)
                        builder.Append(themenNames.Aggregate((a, b) => a + ", " + b));
                    builder.Append(")");
                    break;
                // The chosen numbers are not listed for this mode, only the fact that the user
                // picked them.
                case eAuswahlModus.FragenNr:
                    builder.Append("mit Fragennummern nach Benutzerauswahl ");
                    break;
                case eAuswahlModus.Von_Bis:
                    builder.Append("mit den Fragennummern von ");
                    // Expects Auswahl to hold the start number at index 0 and the end number at
                    // index 1.
                    builder.Append(def.Auswahl[0]);
                    builder.Append(" bis ");
                    builder.Append(def.Auswahl[1]);
                    break;
                case eAuswahlModus.Pruefung:
                    builder.Append("der Prüfungsbögen (");
                    foreach (int fragebogenNr in def.Auswahl)
                    {
                        // isFirst puts a comma before every number except the first. For example,
                        // 3 and 7 give "(3, 7)".
                        if (!isFirst)
                            builder.Append(", ");
                        isFirst = false;
                        builder.Append(fragebogenNr);
                    }
                    builder.Append(")");
                    break;
            }
            builder.Append(CreateBenutzerdefStringFromFragendefinition(def));
            builder.Append(".");
            return builder.ToString();
        }

        /// <summary>
        /// wenn aufgrund der Bewertung die Frage nicht verwendet wird
        /// wird sie aus der Auswahl genommen.
        /// </summary>
        private static DataTable ErstelleAuswahlMitBewertung(DataTable dt, DorteTia.Auswahldefinition.Fragendefinition def)
        {
            // Removes rows from the passed table itself and returns that same table. Each row's
            // "Nr" column must hold an int question number, which is used to look up the user's
            // record for that question.
            var benutzerverwaltung = Benutzerverwaltung.Instance;

            //Datum prüfen
            if (def.LetzterZugriffVorTagen > 0)
            {
                // Rows are walked from the end so that RemoveAt does not shift rows that have not
                // been checked yet.
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    // Keeps only questions last asked at least the given number of days ago. With
                    // a limit of 7, a question asked 3 days ago gives 3 < 7 and is removed.
                    if (benutzerverwaltung.Benutzerdaten.GetFragenInfo((int)dt.Rows[i]["Nr"]).GetLetzteAbfrageInTagen() < def.LetzterZugriffVorTagen)
                    {
                        dt.Rows.RemoveAt(i);
                    }
                }
            }

            //Bewertung prüfen
            if (def.Kenntnisstand != eKenntnisstandAuswahl.Alle && def.Kenntnisstand != eKenntnisstandAuswahl.Keiner)
            {
                // Alle and Keiner both skip this filter, so either one keeps every row that passed
                // the date check.
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    var kenntnis = benutzerverwaltung.Benutzerdaten.GetFragenInfo((int)dt.Rows[i]["Nr"]).GetKentnisstand();
                    // The user's knowledge value is cast to the flag enum and tested against the
                    // selected flags. With Gut and Unbekannt selected, a question rated
                    // Mittelmäßig gives 0 and is removed.
                    if ((def.Kenntnisstand & (eKenntnisstandAuswahl)kenntnis) == 0)
                        dt.Rows.RemoveAt(i);
                }
            }

            return dt;
        }

        private static System.Collections.ObjectModel.ObservableCollection<Dortetia.Common.Fragen.IFrageBase> CreateKatalogWithReihenfolge(DataTable table, Fragendefinition def, eFragenControlMode mode)
        {
            var itemsSource = new System.Collections.ObjectModel.ObservableCollection<Dortetia.Common.Fragen.IFrageBase>();
            // An empty table gives an empty collection without touching the factory.
            if (table.Rows.Count == 0)
                return itemsSource;
            switch (def.Reihenfolge)
            {
                case eReihenfolge.umgekehrt:
                    {
                        // Inserting every new item at index 0 reverses the row order. Rows A, B, C
                        // end up as C, B, A.
                        foreach (DataRow rowFrage in table.Rows)
                            itemsSource.Insert(0, FragenDatenFactory.CreateFrage(rowFrage, mode, def, FragenzusatzinfosLoader.CreateInfos));
                        break;
                    }
                case eReihenfolge.normal:
                    {
                        foreach (DataRow rowFrage in table.Rows)
                            itemsSource.Add(FragenDatenFactory.CreateFrage(rowFrage, mode, def, FragenzusatzinfosLoader.CreateInfos));
                        break;
                    }
                case eReihenfolge.random:
                    {
                        // Shuffles by first building the items in table order, then moving a
                        // randomly picked remaining item into a new list until none are left. Each
                        // item is moved exactly once. The generator is seeded with the current
                        // millisecond, 0 to 999.
                        foreach (DataRow rowFrage in table.Rows)
                            itemsSource.Add(FragenDatenFactory.CreateFrage(rowFrage, mode, def, FragenzusatzinfosLoader.CreateInfos));
                        Random zufall = new Random(DateTime.UtcNow.Millisecond);
                        var zufallsItemsSource = new System.Collections.ObjectModel.ObservableCollection<Dortetia.Common.Fragen.IFrageBase>();
                        while (itemsSource.Count > 0)
                        {
                            int i = zufall.Next(0, itemsSource.Count);
                            zufallsItemsSource.Add(itemsSource[i]);
                            itemsSource.RemoveAt(i);
                        }
                        itemsSource = zufallsItemsSource;
                        break;
                    }
            }
            return itemsSource;
        }

        /// <summary>
        /// A question is only in the catalogue if the database selection returns it and the rating
        /// filter keeps it. The order is applied afterwards, so the shuffle or reversal only covers
        /// the filtered rows.
        /// </summary>
        internal static FragenKatalog CreateFragenkatalog(string titel, Fragendefinition def, eFragenControlMode mode)
        {
            var auswahl = Datenbankverwaltung.GetInstance().ErstelleAuswahlNurFragen(def);
            auswahl = ErstelleAuswahlMitBewertung(auswahl, def);
            var katalog = FragenkatalogGenerator.CreateFragenkatalog(titel, auswahl, def, mode);
            katalog.UnterTitel = FragenkatalogGenerator.CreateStringFromFragendefinition(def);
            return katalog;
        }

        /// <summary>
        /// Uses a freshly constructed definition, so order and direction come from that
        /// definition's initial values. The subtitle stays empty.
        /// </summary>
        internal static FragenKatalog CreateFragenkatalog(string titel, DataTable datatable, eFragenControlMode mode)
        {
            Fragendefinition def = new Fragendefinition();
            return FragenkatalogGenerator.CreateFragenkatalog(titel, datatable, def, mode);
        }

        private static FragenKatalog CreateFragenkatalog(string titel, DataTable datatable, Fragendefinition def, eFragenControlMode mode)
        {
            try
            {
                var itemsSource = FragenkatalogGenerator.CreateKatalogWithReihenfolge(datatable, def, mode);
                // "zufällig" gives each vocabulary one of the two directions.
                if (def.AbfrageRichtung == eAbfrageRichtung.RandomPerVocabel)
                {
                    Random zufallsRichtung = new Random();
                    // Only FrageVokabel items change direction; other question types keep their
                    // direction.
                    foreach (var vokabel in itemsSource.OfType<Dortetia.FragenControls.FragenData.FrageVokabel>())
                        vokabel.ChangeRichtung(zufallsRichtung.Next(2) == 0 ? eAbfrageRichtung.GermanEnglish : eAbfrageRichtung.NACH);
                }
                // The subtitle is passed empty here. The definition-based overload sets UnterTitel
                // on the result afterwards.
                return new FragenKatalog(titel, string.Empty, itemsSource, def);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
