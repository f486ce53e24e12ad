/*
 * Tests the user profile. It covers values and knowledge levels that are saved under a profile
 * name and read back after a new Init, what Laden does when no profile file exists, how FragenInfo
 * rates a run of answers, and the day count that decides whether a recently asked question is left
 * out. NeuesProfil gives each profile test a unique name and deletes the files that carry it
 * afterwards, even when the test fails. The profile tests work through
 * Benutzerverwaltung.Instance, so Init comes before any use of it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DorteTia.Auswahldefinition;
using DorteTia.Benutzer;
using Xunit;

namespace Dortetia.Tests.Benutzer
{
    public class BenutzerTests
    {
        /// <summary>
        /// A profile name of its own (with characters not allowed in file names); the file is
        /// removed from the application-data folder afterwards.
        /// </summary>
        internal static void NeuesProfil(Action<string> test)
        {
            // The GUID in "N" form has only hex digits, so it survives into any file name and lets
            // the cleanup below find the file.
            string id = Guid.NewGuid().ToString("N");
            try
            {
                test("Test - " + id + ": Titel/?");
            }
            finally
            {
                // Deletes every file in that folder whose name contains the GUID, so files of
                // other profiles stay untouched.
                string ordner = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CallaRo");
                if (Directory.Exists(ordner))
                    foreach (string datei in Directory.GetFiles(ordner, "*" + id + "*"))
                        File.Delete(datei);
            }
        }

        [Fact]
        public void Speichern_Laden_GibtWerteUndKenntnisstandZurueck()
        {
            NeuesProfil(name =>
            {
                Benutzerdaten daten = Benutzerverwaltung.Init(name).Benutzerdaten;
                daten.SaveDaten("FLPrinting_ImgHeight", 4);
                daten.SaveDaten("FirstWelcomeWindowShow", (bool?)false);
                daten.SaveDaten("FLPrinting_Font", new Font(FontFamily.GenericSansSerif, 11f));
                daten.GetFragenInfo(101).SetKenntnisstand(eKenntnisstand.Misserfolg);
                // A value never chosen is stored as null; it must not stop the saving.
                daten.SaveDaten("FLPrinting_PrinterSettings", null);
                Benutzerverwaltung.Instance.Speichern(true);

                // A second Init with the same name, followed by Laden(true), reads back the file
                // that Speichern wrote; the asserts then check the loaded data, not the objects
                // set above.
                Benutzerverwaltung.Init(name).Laden(true);
                daten = Benutzerverwaltung.Instance.Benutzerdaten;
                // The saved 4 must win over the default 6.
                Assert.Equal(4, daten.GetDaten("FLPrinting_ImgHeight", 6));
                Assert.False(daten.GetDaten<bool>("FirstWelcomeWindowShow", true));
                Assert.Equal(11f, daten.GetDaten<Font>("FLPrinting_Font").Size);
                // A question set to Misserfolg is expected to report Schlecht as its last
                // knowledge level.
                Assert.Equal(eKenntnisstand.Schlecht, daten.GetFragenInfo(101).LetzterKenntnisstand);
                // Question 102 was never rated, so it must give Unbekannt.
                Assert.Equal(eKenntnisstand.Unbekannt, daten.GetFragenInfo(102).GetKentnisstand());
                Assert.Throws<KeyNotFoundException>(() => daten.GetDaten<Font>("FLPrinting_PageSettings"));
                // Both keys must be missing after loading: one was never saved, and the other was
                // saved as null.
                Assert.Throws<KeyNotFoundException>(() => daten.GetDaten<Font>("FLPrinting_PrinterSettings"));
            });
        }

        [Fact]
        public void Laden_OhneDatei_NurMitFehlerWerfenEinFehler()
        {
            NeuesProfil(name =>
            {
                Benutzerverwaltung.Init(name).Laden(false);
                // Laden(false) without a profile file must pass quietly; Laden(true) must throw an
                // IOException or a subtype of it.
                Assert.ThrowsAny<IOException>(() => Benutzerverwaltung.Instance.Laden(true));
            });
        }

        [Fact]
        public void GetKentnisstand_GutErstNachDreimalRichtigInFolge()
        {
            var info = new FragenInfo();
            info.SetKenntnisstand(eKenntnisstand.Richtig);
            info.SetKenntnisstand(eKenntnisstand.Richtig);
            // Two right answers in a row give only GehtSo; the third one raises the level to Gut.
            Assert.Equal(eKenntnisstand.GehtSo, info.GetKentnisstand());
            info.SetKenntnisstand(eKenntnisstand.Richtig);
            Assert.Equal(eKenntnisstand.Gut, info.GetKentnisstand());
            // A wrong answer breaks the run, so one right answer after it falls back to GehtSo.
            info.SetKenntnisstand(eKenntnisstand.Falsch);
            info.SetKenntnisstand(eKenntnisstand.Richtig);
            Assert.Equal(eKenntnisstand.GehtSo, info.GetKentnisstand());
        }

        /// <summary>
        /// The rule of FragenkatalogGenerator.ErstelleAuswahlMitBewertung: a question is left out
        /// when GetLetzteAbfrageInTagen() &lt; LetzterZugriffVorTagen.
        /// </summary>
        [Fact]
        public void LetzterZugriffVorTagen_LaesstHeuteGefragteWeg()
        {
            const int letzterZugriffVorTagen = 7;
            var heute = new FragenInfo();
            heute.SetKenntnisstand(eKenntnisstand.Richtig);
            var langeHer = new FragenInfo();
            langeHer.SetKenntnisstand(eKenntnisstand.Richtig);
            // Setting the last query 30 days back makes it older than the limit: 30 is not below
            // 7, so this question would stay in the selection.
            langeHer._letzteAbfrage = DateTime.Now.AddDays(-30);

            Assert.True(heute.GetLetzteAbfrageInTagen() < letzterZugriffVorTagen);
            Assert.False(langeHer.GetLetzteAbfrageInTagen() < letzterZugriffVorTagen);
            // A question that was never asked must not count as recent either.
            Assert.False(new FragenInfo().GetLetzteAbfrageInTagen() < letzterZugriffVorTagen);
        }
    }
}
