/*
 * Drives the group wizard's data through its three questions on the sample database: the
 * certificate wanted, whether prerequisite certificates are held, and which ones. Each test opens
 * a new profile, reloads group management and ticks answers. It calls Refresh after the first
 * question and asks IsFinish for the group found and its message. A finish that finds a group
 * saves the answers, and the next GruppenBindingData is expected to read them back. The other
 * outcomes are expected to save nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Dortetia.Database.Gruppen;
using Dortetia.FragenControls.Gruppen;
using Dortetia.Tests.Benutzer;
using DorteTia.Benutzer;
using DorteTia.Datenbank;
using Xunit;

namespace Dortetia.Tests.Gruppen
{
    /// <summary>
    /// The data under the group wizard (GruppenBindingData); the page managers take the WPF
    /// pages and do not load under Mono.
    /// </summary>
    [Collection("Datenbank")]
    public class WizardTests
    {
        /// <summary>
        /// The order matters. The database is initialised and the profile loaded before
        /// Gruppenverwaltung reloads, and the binding data is built last from that state.
        /// </summary>
        static GruppenBindingData Oeffnen(string profil)
        {
            Assert.True(Datenbankverwaltung.CheckDatabase("SR3", new[] { "/db:" + Beispieldatenbank.Erstellen() }));
            Datenbankverwaltung.GetInstance().Init("SR3");
            Benutzerverwaltung.Init(profil).Laden(false);
            Gruppenverwaltung.Instance.Reload();
            return new GruppenBindingData();
        }

        /// <summary>
        /// Sets every entry, so entries not named are unticked; each call replaces the earlier
        /// selection rather than adding to it.
        /// </summary>
        static void Ankreuzen(IEnumerable<GruppenScheinInfo> liste, params string[] ids)
        {
            foreach (GruppenScheinInfo schein in liste)
                schein.IsChecked = ids.Contains(schein.ID);
        }

        [Fact]
        public void Assistent_FindetGruppeUndBehaeltDieWahl()
        {
            BenutzerTests.NeuesProfil(profil =>
            {
                GruppenBindingData daten = Oeffnen(profil);
                Assert.Equal("Welches Zertifikat moechten Sie erwerben?", daten.Frage1Text);

                // B1 has two prerequisites, so question 2 is asked and question 3 lists them.
                Ankreuzen(daten.Frage1ItemList, "B1");
                // Refresh recomputes questions 2 and 3 from the new ticks on question 1.
                daten.Refresh();
                Assert.True(daten.Frage2Enabled);
                Assert.Equal(new[] { "A1", "A2" }, daten.Frage3ItemList.Select(s => s.ID));

                daten.Frage2AntwortIstScheinVorhanden = true;
                Ankreuzen(daten.Frage3ItemList, "A1", "A2");
                string meldung;
                // IsFinish returns the group description through its out parameter. On success the
                // same text is stored in Gruppenverwaltung, as the next assertion checks.
                Assert.True(daten.IsFinish(out meldung));
                Assert.Equal("Kurs B1 mit Zertifikat A1 und A2", meldung);
                Assert.Equal(meldung, Gruppenverwaltung.Instance.GruppenDescription);

                // The next wizard starts with the saved answers.
                daten = new GruppenBindingData();
                // The new instance above was built without any answers given, yet it is expected
                // to start from the answers saved by the successful finish.
                Assert.Equal(new[] { "B1" }, daten.Frage1ItemList.Where(s => s.IsChecked).Select(s => s.ID));
                Assert.True(daten.Frage2AntwortIstScheinVorhanden);
                Assert.All(daten.Frage3ItemList, s => Assert.True(s.IsChecked));
            });
        }

        [Fact]
        public void Assistent_OhneTrefferOderMeldegruppe_SpeichertNichts()
        {
            BenutzerTests.NeuesProfil(profil =>
            {
                GruppenBindingData daten = Oeffnen(profil);
                string meldung;

                // Question 2 is not answered yet: question 3 is off.
                Assert.False(daten.Frage3Enabled);
                // Nothing is ticked yet, so no group is found and the message explains this.
                Assert.False(daten.IsFinish(out meldung));
                Assert.StartsWith("Mit Ihren Daten konnte leider kein Ergebnis ermittelt werden.", meldung);

                // "Nein" sends no held certificates, even ticked ones: B1 then gives the message group.
                Ankreuzen(daten.Frage1ItemList, "B1");
                daten.Refresh();
                Ankreuzen(daten.Frage3ItemList, "A1", "A2");
                // The certificates were ticked before Nein is set, to show that Nein overrides
                // ticks already made.
                daten.Frage2AntwortIstScheinVorhanden = false;
                Assert.False(daten.IsFinish(out meldung));
                Assert.Equal("Fuer B1 wenden Sie sich bitte an die Schule.", meldung);
                // An empty ScheinZiel shows that the message-group result saved no target
                // certificate.
                Assert.Empty(Gruppenverwaltung.Instance.GetGruppenSettings().ScheinZiel);
            });
        }

        [Fact]
        public void Assistent_EinVoraussetzungsschein_FragtNachDemSchein()
        {
            BenutzerTests.NeuesProfil(profil =>
            {
                GruppenBindingData daten = Oeffnen(profil);
                string meldung;

                // A2 has a single prerequisite: question 2 is asked, and the group found depends on it.
                Ankreuzen(daten.Frage1ItemList, "A2");
                daten.Refresh();
                Assert.True(daten.Frage2Enabled);
                Assert.Equal(new[] { "A1" }, daten.Frage3ItemList.Select(s => s.ID));
                Ankreuzen(daten.Frage3ItemList, "A1");
                // Frage2AntwortIstScheinVorhanden is still false, so the ticked A1 is ignored and
                // the group without prior knowledge is found. Setting it to true switches the
                // result to the A1 group.
                Assert.True(daten.IsFinish(out meldung));
                Assert.Equal("Kurs A2 ohne Vorkenntnisse", meldung);
                daten.Frage2AntwortIstScheinVorhanden = true;
                Assert.True(daten.IsFinish(out meldung));
                Assert.Equal("Kurs A2 mit Zertifikat A1", meldung);
            });
        }
    }
}
