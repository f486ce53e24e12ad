/*
 * Checks that a run's grading survives saving and reloading a fresh user profile, and that
 * GetKenntnisstand rates a topic on the expected side of its thresholds for given mixes of
 * per-question levels. The first test initialises user management for the profile before building
 * and registering the stand, then saves, initialises again and loads before reading it back.
 */
using System.Linq;
using Dortetia.Common.Auswertung;
using Dortetia.Statistic.Manager;
using Dortetia.Tests.Benutzer;
using DorteTia.Auswahldefinition;
using DorteTia.Benutzer;
using DorteTia.Datenbank;
using Xunit;

namespace Dortetia.Tests.Statistik
{
    public class StatistikTests
    {
        [Fact]
        public void Add_Speichern_Laden_GibtVerlaufZurueck()
        {
            // NeuesProfil runs the body with a profile name, and both Init calls use that name so
            // saving and loading go to the same profile.
            BenutzerTests.NeuesProfil(name =>
            {
                Benutzerverwaltung.Init(name);
                var stand = new AuswertungsStand(new Fragendefinition { AuswahlModus = eAuswahlModus.FragenNr, Auswahl = new[] { 101, 102, 103 } });
                stand.UpdateFragenstand(101, eKenntnisstand.Wissend, 2);
                stand.UpdateFragenstand(102, eKenntnisstand.Falsch, 0);
                AuswertungsstandManager.Instance.Add(stand);
                Benutzerverwaltung.Instance.Speichern(true);

                Benutzerverwaltung.Init(name).Laden(true);
                // Single fails unless exactly one stand is present after the reload, so a missing
                // or duplicated entry breaks the test.
                AuswertungsStand gelesen = AuswertungsstandManager.Instance.Auswertungsstaende.Single();
                Assert.Equal(2, gelesen.PunkteAktuell[101]);
                // A question not graded in the run counts as unanswered.
                Assert.Equal(new[] { 102, 103 }, AuswertungsstandManager.GetFragenNr(gelesen, eKenntnisstandAuswahl.Ungenuegend | eKenntnisstandAuswahl.Unbekannt));
            });
        }

        /// <summary>
        /// The last two rows both have 20 questions and move one from GehtSo to Schlecht: 13/7
        /// rates GehtSo, while 12/8 rates Schlecht. An empty list rates Unbekannt.
        /// </summary>
        [Theory]
        [InlineData(0, 0, 0, 0, 0, eKenntnisstand.Unbekannt)]
        [InlineData(4, 0, 0, 0, 6, eKenntnisstand.Unbekannt)]
        [InlineData(5, 4, 0, 1, 0, eKenntnisstand.Gut)]
        [InlineData(8, 0, 1, 1, 0, eKenntnisstand.GehtSo)]
        [InlineData(0, 0, 13, 7, 0, eKenntnisstand.GehtSo)]
        [InlineData(0, 0, 12, 8, 0, eKenntnisstand.Schlecht)]
        public void GetKenntnisstand_BewertetThemaNachSchwellen(int gut, int dreimalRichtig, int gehtSo, int schlecht, int unbekannt, eKenntnisstand erwartet)
        {
            var stufen = Enumerable.Repeat(eKenntnisstand.Gut, gut).Concat(Enumerable.Repeat(eKenntnisstand.DREIMAL_RICHTIG, dreimalRichtig))
                .Concat(Enumerable.Repeat(eKenntnisstand.GehtSo, gehtSo)).Concat(Enumerable.Repeat(eKenntnisstand.Schlecht, schlecht))
                .Concat(Enumerable.Repeat(eKenntnisstand.Unbekannt, unbekannt)).ToList();

            Assert.Equal(erwartet, ThemenStatistikManager.GetKenntnisstand(stufen));
        }
    }
}
