/*
 * Tests the quiz question types against the generated sample database. Each test works in a new
 * user profile, loads questions 101 to 103 through Beispielfragen, answers them and checks the
 * grade and where it is stored. Ticks, clearing and control-mode switches grade the choice
 * questions, while the free-text question waits for the learner's own verdict. FragenKatalog is
 * checked for paging, change notifications, points, statistics and the repeat definition it holds
 * after Dispose. KorrekturKern is checked one tolerance option at a time, reading the
 * CorrectionConfig saved in the profile.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Dortetia.Common.Fragen;
using Dortetia.Common.Helper;
using Dortetia.FragenControls.FragenData;
using Dortetia.FragenControls.VocCorrector;
using Dortetia.Tests.Benutzer;
using DorteTia.Auswahldefinition;
using DorteTia.Benutzer;
using DorteTia.Datenbank;
using Xunit;

namespace Dortetia.Tests.Fragen
{
    /// <summary>
    /// xUnit does not run tests of one collection in parallel, and these tests all initialise the
    /// shared Datenbankverwaltung and Benutzerverwaltung.
    /// </summary>
    [Collection("Datenbank")]
    public class FragenTests
    {
        /// <summary>
        /// The questions 101 (single choice), 102 (multiple choice) and 103 (free text) of the
        /// sample database, as a quiz (Abfragen) starts them. Built as FragenDatenFactory does:
        /// Mono cannot compile the factory itself, as it names FrageVokabel (a FlowDocument field).
        /// </summary>
        static List<IFrageBase> Beispielfragen(string profil)
        {
            // Builds the sample database and passes its path to CheckDatabase as a /db: argument;
            // if the check fails, the assertion stops the test before Init.
            Assert.True(Datenbankverwaltung.CheckDatabase("SR3", new[] { "/db:" + Beispieldatenbank.Erstellen() }));
            Datenbankverwaltung.GetInstance().Init("SR3");
            // Binds the user data to the test profile, so the grades the questions write go to
            // that profile.
            Benutzerverwaltung.Init(profil);
            // Rows are keyed by their Nr column. ToDictionary throws if two rows share a number,
            // and the lookups below throw if 101, 102 or 103 is absent.
            var zeilen = Datenbankverwaltung.GetInstance().Tabelle("Frage").Rows.Cast<DataRow>().ToDictionary(zeile => zeile.GetDataAsInt("Nr"));
            var modus = eFragenControlMode.ReAbfrageStatistikEnabled;
            // The tests rely on this order and pick the questions by index 0, 1 and 2.
            return new List<IFrageBase> { new FrageSingleChoice(zeilen[101], modus), new FrageMultipleChoice(zeilen[102], modus), new FrageFreitext(zeilen[103], modus) };
        }

        static void Ankreuzen(FrageMultipleChoice frage, string antwort)
        {
            // Single throws unless exactly one suggestion has this text, so a wrong answer text in
            // a test fails instead of ticking nothing.
            frage.AntwortVorschlagsListe.Single(vorschlag => vorschlag.AnswerText == antwort).UserAnswer = true;
        }

        [Fact]
        public void AnkreuzFragen_WerdenBewertetUndImProfilGespeichert()
        {
            BenutzerTests.NeuesProfil(profil =>
            {
                var fragen = Beispielfragen(profil);
                var einfach = Assert.IsType<FrageSingleChoice>(fragen[0]);
                var mehrfach = Assert.IsType<FrageMultipleChoice>(fragen[1]);

                // Single choice keeps only the last tick; the quiz's Weiter grades at once.
                Ankreuzen(einfach, "der");
                Ankreuzen(einfach, "das");
                // Switching to this mode grades the question. The test expects it to move to
                // CORRECTION_TREE_IO, be marked corrected and have its grade copied into its
                // FragenInfo.
                einfach.SetControlMode(eFragenControlMode.CORRCTION_FREE_IO);
                Assert.Equal(eFragenControlMode.CORRECTION_TREE_IO, einfach.CurrentControlMode);
                Assert.True(einfach.IsCorrected);
                Assert.Equal(eKenntnisstand.Perfekterfolg, einfach.FragenInfo.LetzterKenntnisstand);

                // One right answer missing is wrong; the exam's hand-in grades as well.
                Ankreuzen(mehrfach, "Sonne");
                mehrfach.SetControlMode(eFragenControlMode.PruefungAuswerten);
                // The grade is read from the profile's Benutzerdaten, not from the question, to
                // show that the hand-in writes to the user data.
                Assert.Equal(eKenntnisstand.Misserfolg, Benutzerverwaltung.Instance.Benutzerdaten.GetFragenInfo(102).LetzterKenntnisstand);
                // Removes the earlier tick, so the second hand-in is graded on Sonne and Blume
                // only.
                mehrfach.ClearUserInput();
                Ankreuzen(mehrfach, "Sonne");
                Ankreuzen(mehrfach, "Blume");
                mehrfach.SetControlMode(eFragenControlMode.PruefungAuswerten);
                Assert.Equal(eKenntnisstand.Perfekterfolg, mehrfach.CurrentKenntnisStand);
                Assert.Equal(eKenntnisstand.Perfekterfolg, mehrfach.FragenInfo.LetzterKenntnisstand);
            });
        }

        [Fact]
        public void FragenKatalog_BlaettertUndZaehltKenntnisstaendeUndPunkte()
        {
            BenutzerTests.NeuesProfil(profil =>
            {
                var fragen = Beispielfragen(profil);
                // This definition filters by topic 1, poor knowledge and last asked over 5 days
                // ago. The assertions after Dispose expect these filters to be gone from the
                // repeat definition.
                var katalog = new FragenKatalog("Abfrage", string.Empty, new ObservableCollection<IFrageBase>(fragen),
                    new Fragendefinition { AuswahlModus = eAuswahlModus.Themengebiete, Auswahl = new[] { 1 }, Kenntnisstand = eKenntnisstandAuswahl.Ungenuegend, LetzterZugriffVorTagen = 5 });
                var meldungen = new List<string>();
                // Records every PropertyChanged name so the navigation below can be counted.
                katalog.PropertyChanged += (sender, e) => meldungen.Add(e.PropertyName);

                Assert.True(katalog.IsErsteFrage);
                // GoBack on the first question and the third GoForward on the last are expected to
                // change nothing. Of the five moves, only forward to 102, forward to 103 and
                // SetAktuelleFrage(102) raise AktuelleFrage, which gives the count of 3 checked
                // below.
                katalog.GoBack();
                katalog.GoForward();
                katalog.GoForward();
                katalog.GoForward();
                Assert.Same(fragen[2], katalog.AktuelleFrage);
                Assert.True(katalog.IsLetzteFrage);
                katalog.SetAktuelleFrage(fragen[1]);
                Assert.False(katalog.IsErsteFrage || katalog.IsLetzteFrage);
                Assert.Equal(3, meldungen.Count(name => name == "AktuelleFrage"));

                // Free text: the learner's own grade ends the correction, which the quiz scores.
                var freitext = Assert.IsType<FrageFreitext>(fragen[2]);
                freitext.UserAntwort = "der, die, das";
                freitext.SetControlMode(eFragenControlMode.CORRCTION_FREE_IO);
                Assert.False(freitext.IsCorrected);
                // The learner's verdict completes the correction; GehtSo is stored in the
                // question's FragenInfo as HalbWissend.
                freitext.UserBezogeneEntscheidung = eKenntnisstand.GehtSo;
                Assert.True(freitext.IsCorrected);
                Assert.Equal(eKenntnisstand.HalbWissend, freitext.FragenInfo.LetzterKenntnisstand);

                // There are two entries for 101, and the later one (Falsch, 0 points) is expected
                // to replace the first. The points are then 0 for 101 plus 1 for 103, which is the
                // sum of 1 checked below.
                katalog.GetAuswertungsstand().UpdateFragenstand(101, eKenntnisstand.Wissend, 2);
                katalog.GetAuswertungsstand().UpdateFragenstand(101, eKenntnisstand.Falsch, 0);
                katalog.GetAuswertungsstand().UpdateFragenstand(103, eKenntnisstand.HalbWissend, 1);
                katalog.Dispose();

                // AuswertungsStand is read after Dispose, and the assertions below expect it to
                // hold the repeat definition by then.
                var stand = katalog.AuswertungsStand;
                Assert.Equal(1, stand.PunkteAktuell.Values.Sum());
                // A repeat picks from the questions asked, without the filters that chose them.
                Assert.Equal(new[] { 101, 102, 103 }, stand.Fragendefinition.Auswahl);
                Assert.Equal(eAuswahlModus.FragenNr, stand.Fragendefinition.AuswahlModus);
                Assert.Equal(eKenntnisstandAuswahl.Alle, stand.Fragendefinition.Kenntnisstand);
                Assert.Equal(0, stand.Fragendefinition.LetzterZugriffVorTagen);
                var statistik = katalog.StatistikAktuell.ToDictionary(balken => balken.Key, balken => balken.Value);
                // 101, graded Falsch, counts as Schlecht; 103, at HalbWissend, counts as Geht so;
                // 102, never scored, counts as Unbekannt. No question is Gut.
                Assert.Equal(new[] { 0, 1, 1, 1 }, new[] { "Gut", "Geht so", "Schlecht", "Unbekannt" }.Select(name => statistik[name]));
            });
        }

        /// <summary>
        /// Each tolerance option alone accepts its answer; with every option off it is wrong.
        /// NACH expects the English word.
        /// </summary>
        [Theory]
        [InlineData("UseAlternativen", "to run", "to race", eKenntnisstand.Perfekterfolg)]
        [InlineData("IgnoreGrossKleinschreibung", "to run", "To Run", eKenntnisstand.Perfekterfolg)]
        [InlineData("IgnoreSymbols", "don't", "dont", eKenntnisstand.Perfekterfolg)]
        [InlineData("IgnoreToBe", "to be afraid", "afraid", eKenntnisstand.Perfekterfolg)]
        [InlineData("IgnoreSomeone", "to give sb. sth.", "to give", eKenntnisstand.Perfekterfolg)]
        [InlineData("IgnoreTippfehler", "to run", "to runn", eKenntnisstand.GehtSo)]
        public void Korrektur_ToleriertNurMitIhrerOption(string option, string englisch, string antwort, eKenntnisstand erwartet)
        {
            BenutzerTests.NeuesProfil(profil =>
            {
                // A one-row vocabulary table holds the German word, the English answer under test
                // and one alternative, to race.
                var tabelle = new DataTable();
                tabelle.Columns.Add("Deutsch");
                tabelle.Columns.Add("Englisch");
                tabelle.Columns.Add("EAlternativen");
                DataRow zeile = tabelle.Rows.Add("laufen", englisch, "to race");
                // Turns off the four options named here; the other two keep the type's defaults.
                // The first Bewerte call checks that every case still fails with these settings.
                var config = new CorrectionConfig { UseAlternativen = false, IgnoreToBe = false, IgnoreSomeone = false, IgnoreSymbols = false };
                Benutzerdaten daten = Benutzerverwaltung.Init(profil).Benutzerdaten;
                // KorrekturKern reads its options from the profile, so the configuration is saved
                // under CorrectionConfig.Key before each grading.
                daten.SaveDaten(CorrectionConfig.Key, config);

                Assert.Equal(eKenntnisstand.Misserfolg, KorrekturKern.Bewerte(antwort, zeile, eAbfrageRichtung.NACH));
                // Turns on only the option named by the test case. The name must match a property
                // exactly, because GetProperty returns null otherwise and SetValue then throws.
                typeof(CorrectionConfig).GetProperty(option).SetValue(config, true);
                daten.SaveDaten(CorrectionConfig.Key, config);
                // A typing error is accepted only as GehtSo; each of the other options gives a
                // full Perfekterfolg.
                Assert.Equal(erwartet, KorrekturKern.Bewerte(antwort, zeile, eAbfrageRichtung.NACH));
            });
        }
    }
}
