/*
 * Tests parts of the main program that run without WPF. It reaches them through the Hauptprogramm
 * extern alias and, for non-public members, through reflection. The tests cover the German
 * subtitle built from a question definition, and the filter that keeps questions by knowledge
 * level and days since last asked. They also cover the tabs unlocked by characters of a licence
 * key, and the grading of exam parts and the whole exam from per-question points. The licence test
 * changes the static LiMa.LicenseData and puts back an empty RegData at the end.
 */
extern alias Hauptprogramm;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Reflection;
using Dortetia.Common.Auswertung;
using Dortetia.Common.Fragen;
using Dortetia.License;
using Dortetia.Tests.Benutzer;
using DorteTia.Auswahldefinition;
using DorteTia.Benutzer;
using DorteTia.Datenbank;
using Xunit;
using FragenkatalogGenerator = Hauptprogramm::Dortetia.FragenkatalogGenerator;
using LicenceKey = Hauptprogramm::Shared.Lizenz.LicenceKey;
using LicenseRightsManager = Hauptprogramm::Dortetia.License.LicenseRightsManager;
using LiMa = Hauptprogramm::Shared.Lizenz.LiMa;
using PruefungsGenerator = Hauptprogramm::Dortetia.Pruefung.PruefungsGenerator;
using PruefungsRun = Hauptprogramm::Dortetia.Pruefung.PruefungsRun;
using RegData = Hauptprogramm::Shared.Lizenz.RegData;

namespace Dortetia.Tests.Hauptprogramm
{
    /// <summary>
    /// Die Teile des Hauptprogramms, die ohne WPF laufen. Fragenobjekte baut der Katalog über die
    /// FragenDatenFactory, die FrageVokabel (FlowDocument) nennt und unter Mono nicht läuft.
    /// </summary>
    [Collection("Datenbank")]
    public class HauptprogrammTests
    {
        private static T Privat<T>(Type typ, object objekt, string methode, params object[] argumente)
        {
            // Calls a non-public method by name, static or instance; pass null as objekt for a
            // static one. GetMethod returns null for an unknown name and throws on overloads.
            // Exceptions thrown by the method arrive wrapped in TargetInvocationException.
            return (T)typ.GetMethod(methode, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).Invoke(objekt, argumente);
        }

        [Fact]
        public void Untertitel_NenntAuswahlFilterUndReihenfolge()
        {
            // Every part of the definition is set, so each clause of the subtitle appears: range,
            // knowledge filter, days and order.
            var def = new Fragendefinition
            {
                AuswahlModus = eAuswahlModus.Von_Bis,
                Auswahl = new[] { 101, 203 },
                Kenntnisstand = eKenntnisstandAuswahl.Gut | eKenntnisstandAuswahl.Unbekannt,
                LetzterZugriffVorTagen = 5,
                Reihenfolge = eReihenfolge.umgekehrt
            };
            Assert.Equal("Fragen mit den Fragennummern von 101 bis 203, mit dem Kenntnisstand Gut und Unbekannt, die vor mehr als 5 Tagen zuletzt abgefragt wurden, in umgekehrter Reihenfolge.",
                FragenkatalogGenerator.CreateStringFromFragendefinition(def));

            // Exam mode names the sheets instead of question numbers. With no knowledge or days
            // filter set, those clauses are left out.
            Assert.Equal("Fragen der Prüfungsbögen (1), in zufälliger Reihenfolge.", FragenkatalogGenerator.CreateStringFromFragendefinition(
                new Fragendefinition { AuswahlModus = eAuswahlModus.Pruefung, Auswahl = new[] { 1 }, Reihenfolge = eReihenfolge.random }));
        }

        [Fact]
        public void Filter_BehaeltFragenNachKenntnisstandUndLetzterAbfrage()
        {
            BenutzerTests.NeuesProfil(name =>
            {
                Benutzerdaten daten = Benutzerverwaltung.Init(name).Benutzerdaten;
                daten.GetFragenInfo(101).SetKenntnisstand(eKenntnisstand.Misserfolg);
                daten.GetFragenInfo(103).SetKenntnisstand(eKenntnisstand.HalbWissend);
                // Sets the last query 30 days back, beyond the 7-day limit used below, so 103
                // still passes the time filter.
                daten.GetFragenInfo(103)._letzteAbfrage = DateTime.Today.AddDays(-30);

                // Runs the private filter on a new table that holds only the Nr column with 101,
                // 102 and 103. It returns the numbers kept, in table order.
                Func<Fragendefinition, int[]> filter = def =>
                {
                    var tabelle = new DataTable();
                    tabelle.Columns.Add("Nr", typeof(int));
                    foreach (int nr in new[] { 101, 102, 103 })
                        tabelle.Rows.Add(nr);
                    return Privat<DataTable>(typeof(FragenkatalogGenerator), null, "ErstelleAuswahlMitBewertung", tabelle, def)
                        .Rows.Cast<DataRow>().Select(z => (int)z["Nr"]).ToArray();
                };

                Assert.Equal(new[] { 101, 102, 103 }, filter(new Fragendefinition()));
                // 101 was graded in this test and is expected to count as asked within 7 days.
                // 102, never graded, is kept, and so is the backdated 103.
                Assert.Equal(new[] { 102, 103 }, filter(new Fragendefinition { LetzterZugriffVorTagen = 7 }));
                // Ungenuegend keeps only 101 (Misserfolg). Mittelmaessig with Unbekannt keeps 103
                // (HalbWissend) and the ungraded 102.
                Assert.Equal(new[] { 101 }, filter(new Fragendefinition { Kenntnisstand = eKenntnisstandAuswahl.Ungenuegend }));
                Assert.Equal(new[] { 102, 103 }, filter(new Fragendefinition { Kenntnisstand = eKenntnisstandAuswahl.Mittelmaessig | eKenntnisstandAuswahl.Unbekannt }));
            });
        }

        /// <summary>
        /// Der Programmtyp steht in den ersten drei, die Lizenzart im siebten Zeichen des Schlüssels;
        /// ein gültiger Schlüssel wird dafür nicht gebraucht.
        /// </summary>
        [Fact]
        public void Lizenzzeichen_EntscheidenUeberDieReiter()
        {
            // Installs a key built from the two characters and returns which of the six rights
            // IsAllowed grants, in the order listed; the expected arrays follow that order.
            // Example: ABC with A gives ABC000A followed by thirteen zeros, 20 characters in all,
            // with the licence type as the seventh.
            Func<string, char, LicenseRights[]> rechte = (programmTyp, lizenzart) =>
            {
                LiMa.LicenseData = new RegData { Key = new LicenceKey(programmTyp + "000" + lizenzart + "0000000000000") };
                return new[] { LicenseRights.FragenAuswahl, LicenseRights.PruefungsBoegen, LicenseRights.Statistik, LicenseRights.KartenAufgaben, LicenseRights.Audio, LicenseRights.Thoerie }
                    .Where(LicenseRightsManager.IsAllowed).ToArray();
            };
            try
            {
                var standard = new[] { LicenseRights.FragenAuswahl, LicenseRights.PruefungsBoegen, LicenseRights.Statistik };
                Assert.Equal(standard, rechte("ABC", 'A'));
                Assert.Equal(standard.Concat(new[] { LicenseRights.KartenAufgaben }).ToArray(), rechte("ABC", 'K'));
                Assert.Equal(standard.Concat(new[] { LicenseRights.Audio }).ToArray(), rechte("ABC", 'M'));
                Assert.Equal(standard.Concat(new[] { LicenseRights.KartenAufgaben, LicenseRights.Audio, LicenseRights.Thoerie }).ToArray(), rechte("ABC", 'T'));
                // An unknown licence character grants nothing, and HasNoRights then reports this
                // for the installed key.
                Assert.Empty(rechte("ABC", 'X'));
                Assert.True(LicenseRightsManager.HasNoRights);
                // Beim Programmtyp SR3 gelten B, P und S als Theorie-Lizenz, jedes andere Zeichen als keine.
                Assert.Contains(LicenseRights.Thoerie, rechte("SR3", 'B'));
                // LicenceKey upper-cases its input, as the LicenceKey test checks, so sr3 is read
                // as SR3. A is not among B, P and S, so no rights are granted.
                Assert.Empty(rechte("sr3", 'A'));
            }
            finally
            {
                // LicenseData is static, so the made-up key is replaced here even when an
                // assertion fails, and later tests do not see it.
                LiMa.LicenseData = new RegData();
            }
        }

        /// <summary>
        /// Bogen 1 der Beispieldatenbank: Teil 11 (Fragen 101-103, 7 Punkte, gut ab 6, geht so ab 4)
        /// und Teil 12 (Fragen 201-203, 5 Punkte, gut ab 4, geht so ab 2).
        /// </summary>
        [Fact]
        public void Pruefung_BewertetTeileUndGesamt()
        {
            Datenbankverwaltung.CheckDatabase("SR3", new[] { "/db:" + Beispieldatenbank.Erstellen() });
            Datenbankverwaltung.GetInstance().Init("SR3");
            // Points per question for a right answer: part 11 sums 2+3+2=7, and part 12 sums
            // 1+2+2=5.
            var punkte = new Dictionary<int, int> { { 101, 2 }, { 102, 3 }, { 103, 2 }, { 201, 1 }, { 202, 2 }, { 203, 2 } };

            Func<Func<int, bool>, Tuple<List<TeilpruefungStatistik>, eKenntnisstand, string>> pruefe = richtig =>
            {
                // The instance comes from the non-public constructor; the two fields the grading
                // reads are set below by reflection.
                var lauf = (PruefungsRun)Activator.CreateInstance(typeof(PruefungsRun), true);
                var definition = PruefungsGenerator.CreatePruefungsDefinition(1);
                // The catalogue holds no question objects; the grading works from the scores
                // entered next.
                var katalog = new FragenKatalog("", "", new ObservableCollection<IFrageBase>(), PruefungsGenerator.CreateFragenDefinition(definition));
                // 203 is never scored, so part 12 can reach at most 3 points. A right answer is
                // entered as Wissend with its full points, a wrong one as Falsch with 0.
                foreach (var frage in punkte.Where(p => p.Key != 203))
                    katalog.GetAuswertungsstand().UpdateFragenstand(frage.Key, richtig(frage.Key) ? eKenntnisstand.Wissend : eKenntnisstand.Falsch, richtig(frage.Key) ? frage.Value : 0);
                typeof(PruefungsRun).GetField("m_pruefungsDefinition", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(lauf, definition);
                typeof(PruefungsRun).GetField("m_fragenKatalog", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(lauf, katalog);

                var teile = Privat<List<TeilpruefungStatistik>>(typeof(PruefungsRun), lauf, "CreateTeilpruefungErgebnisliste");
                // After Invoke, the second slot holds GetGesamtKenntnisstand's out parameter, the
                // text counting passed parts.
                object[] argumente = { teile, null };
                var gesamt = (eKenntnisstand)typeof(PruefungsRun).GetMethod("GetGesamtKenntnisstand", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lauf, argumente);
                return Tuple.Create(teile, gesamt, (string)argumente[1]);
            };

            // Frage 203 bleibt unbeantwortet: alles andere richtig gibt in Teil 12 noch 3 Punkte.
            var alleRichtig = pruefe(nr => true);
            // Part 11 has 7 points, Gut (from 6). Part 12 has 1+2=3 points, GehtSo (from 2) but
            // short of Gut at 4. The overall grade is the weaker GehtSo, with one of two parts
            // passed.
            Assert.Equal(new[] { eKenntnisstand.Gut, eKenntnisstand.GehtSo }, alleRichtig.Item1.Select(t => t.Kenntnisstand).ToArray());
            Assert.Equal(eKenntnisstand.GehtSo, alleRichtig.Item2);
            Assert.Equal("Bestandene Themengebiete: 1/2", alleRichtig.Item3);
            Assert.Equal(" - Ihre Punkte: 3 (Mindestpunktzahl: 4)", alleRichtig.Item1[1].Wertungstext);
            // Die unbeantwortete Frage zählt einmal als unbekannt.
            Assert.Equal(1, alleRichtig.Item1[1].Statistik.Single(s => s.Key == eKenntnisstand.Unbekannt.AsString()).Value);

            // Only part 11 is right, giving 7 points and Gut. Part 12 has 0 points and Schlecht,
            // and the overall grade is Schlecht.
            var teil12Falsch = pruefe(nr => nr < 200);
            Assert.Equal(new[] { eKenntnisstand.Gut, eKenntnisstand.Schlecht }, teil12Falsch.Item1.Select(t => t.Kenntnisstand).ToArray());
            Assert.Equal(eKenntnisstand.Schlecht, teil12Falsch.Item2);

            // Genau die Mindestpunkte für "geht so" in beiden Teilen.
            var knapp = pruefe(nr => nr != 102 && nr != 201);
            // With 102 and 201 wrong, part 11 has 2+2=4 points and part 12 only the 2 points of
            // 202. Each is exactly the GehtSo minimum.
            Assert.Equal(new[] { eKenntnisstand.GehtSo, eKenntnisstand.GehtSo }, knapp.Item1.Select(t => t.Kenntnisstand).ToArray());
            Assert.Equal(eKenntnisstand.GehtSo, knapp.Item2);

            // With no points in either part, both parts and the overall grade are Schlecht.
            var alleFalsch = pruefe(nr => false);
            Assert.Equal(new[] { eKenntnisstand.Schlecht, eKenntnisstand.Schlecht }, alleFalsch.Item1.Select(t => t.Kenntnisstand).ToArray());
            Assert.Equal(eKenntnisstand.Schlecht, alleFalsch.Item2);
        }
    }
}
