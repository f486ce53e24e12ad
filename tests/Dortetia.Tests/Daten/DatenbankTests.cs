/*
 * Checks Datenbankverwaltung against sample databases built by Beispieldatenbank. Tests that only
 * read share one file; tests that need other data get a fresh copy changed by SQL statements. Each
 * test first passes its file as a "/db:" argument to CheckDatabase and then calls Init on the
 * instance from GetInstance, which all later queries use. Nummern and Auswahl reduce result tables
 * to arrays of question numbers, so whole selections are compared in their order.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using Dortetia.Common;
using Dortetia.Common.Helper;
using Dortetia.Database.Database;
using DorteTia.Auswahldefinition;
using DorteTia.Datenbank;
using Xunit;

namespace Dortetia.Tests.Daten
{
    /// <summary>
    /// Tests in one xUnit collection do not run in parallel; every test here uses the one instance
    /// from GetInstance.
    /// </summary>
    [Collection("Datenbank")]
    public class DatenbankTests
    {
        /// <summary>
        /// A static initializer runs once per class, so all read-only tests share this file.
        /// </summary>
        private static readonly string Beispiel = Beispieldatenbank.Erstellen();

        private static Datenbankverwaltung Oeffne(string pfad)
        {
            // Init must follow a successful CheckDatabase for the same file, or the instance would
            // still hold the previous database.
            Assert.True(Datenbankverwaltung.CheckDatabase("SR3", new[] { "/db:" + pfad }));
            Datenbankverwaltung.GetInstance().Init("SR3");
            return Datenbankverwaltung.GetInstance();
        }

        /// <summary>
        /// Eine frische Beispieldatenbank, nach den festen Anweisungen geaendert.
        /// </summary>
        private static string KopieMit(params string[] anweisungen)
        {
            // Each copy is a new file in its own temporary folder, so changes never reach
            // Beispiel.
            string pfad = Beispieldatenbank.Erstellen();
            using (var con = new SqlCeConnection("Data Source=" + pfad))
            {
                con.Open();
                foreach (string sql in anweisungen)
                    using (var cmd = new SqlCeCommand(sql, con))
                        cmd.ExecuteNonQuery();
            }
            return pfad;
        }

        private static int[] Nummern(DataTable tabelle)
        {
            // The cast unboxes, so the "Nr" column must hold Int32 values, or this throws.
            return tabelle.Rows.Cast<DataRow>().Select(zeile => (int)zeile["Nr"]).ToArray();
        }

        private static int[] Auswahl(eAuswahlModus modus, params int[] auswahl)
        {
            return Nummern(Datenbankverwaltung.GetInstance().ErstelleAuswahlNurFragen(new Fragendefinition { AuswahlModus = modus, Auswahl = auswahl }));
        }

        [Fact]
        public void CheckDatabase_NurMitDateiUndTabellen_InitLiestInfo()
        {
            string ordner = Path.GetDirectoryName(Beispiel);
            string leer = Path.Combine(ordner, "leer.fsdb");
            using (var engine = new SqlCeEngine("Data Source=" + leer))
                engine.CreateDatabase();
            // Both a missing file and an existing file without tables must fail the check.
            Assert.False(Datenbankverwaltung.CheckDatabase("SR3", new[] { "/db:" + Path.Combine(ordner, "fehlt.fsdb") }));
            Assert.False(Datenbankverwaltung.CheckDatabase("SR3", new[] { "/db:" + leer }));

            Datenbankverwaltung db = Oeffne(Beispiel);
            Assert.Equal("Deutsch Grundkurs", db.GetInfoRow().GetDataAsString("Titel"));
            Assert.False(db.IsVokabelEnabled);
        }

        [Fact]
        public void Vokabelmodus_FolgtDenDaten_UndFuegtVokabelspaltenAn()
        {
            // The flag in Info together with a row in FrageVokabel is expected to switch
            // vocabulary mode on.
            Datenbankverwaltung db = Oeffne(KopieMit("UPDATE Info SET IstVokabelAktiv = 1",
                "INSERT INTO FrageVokabel (VokNr, Deutsch, Englisch) VALUES (301, 'Haus', 'house')"));
            Assert.True(db.IsVokabelEnabled);

            // The question row for 301 must also carry the vocabulary's columns, for example
            // Deutsch = "Haus".
            DataRow zeile = db.ErstelleAuswahlNurFragen(new Fragendefinition { AuswahlModus = eAuswahlModus.FragenNr, Auswahl = new[] { 301 } }).Rows[0];
            Assert.Equal("Haus", zeile.GetDataAsString("Deutsch"));
            Assert.Equal("Zeitformen", zeile.GetDataAsString("Name"));
        }

        [Fact]
        public void Auswahlmodi_LiefernIhreFragenInIhrerReihenfolge()
        {
            Datenbankverwaltung db = Oeffne(Beispiel);
            // Topic 2 gives 201, 202, 203 and the vocabulary 301; Von_Bis 102..201 gives only the
            // existing numbers in that range, and exam 1 gives its two parts one after the other.
            Assert.Equal(new[] { 201, 202, 203, 301 }, Auswahl(eAuswahlModus.Themengebiete, 2));
            Assert.Equal(new[] { 102, 103, 201 }, Auswahl(eAuswahlModus.Von_Bis, 102, 201));
            Assert.Equal(new[] { 101, 102, 103, 201, 202, 203 }, Auswahl(eAuswahlModus.Pruefung, 1));
            // The list modes keep the order given (203 before 101) and drop 999, which has no
            // question.
            foreach (eAuswahlModus modus in new[] { eAuswahlModus.FragenNr, eAuswahlModus.AuswahlDirekt, eAuswahlModus.Nachkategorisiert, eAuswahlModus.UNBEANTWORTET })
                Assert.Equal(new[] { 203, 101 }, Auswahl(modus, 203, 999, 101));
            Assert.Equal(101, db.GetMinimaleFragenNr());
            Assert.Equal(301, db.GetMaximaleFragenNr());

            // Der Aufrufer loescht Zeilen aus dem Ergebnis; der naechste Aufruf bleibt vollstaendig.
            var definition = new Fragendefinition { AuswahlModus = eAuswahlModus.Themengebiete, Auswahl = new[] { 1 } };
            // Removing a row from one result must not shorten the next one: topic 1 still gives
            // its 3 questions.
            db.ErstelleAuswahlNurFragen(definition).Rows.RemoveAt(0);
            Assert.Equal(3, db.ErstelleAuswahlNurFragen(definition).Rows.Count);
        }

        [Fact]
        public void Suche_FindetWort_UndMeldetUnausfuehrbaresMuster()
        {
            Datenbankverwaltung db = Oeffne(Beispiel);
            int anzahl;
            string fehler;
            Assert.Equal(new[] { 202, 203 }, Nummern(db.SearchFragen(new SearchDefinition { SearchString = "perfekt" }, out anzahl, out fehler)));
            // An unusable pattern must give null and a non-empty error text instead of an
            // exception.
            Assert.Null(db.SearchFragen(new SearchDefinition { SearchString = "[" }, out anzahl, out fehler));
            Assert.False(string.IsNullOrEmpty(fehler));
        }

        [Fact]
        public void Pruefungsbogen_GibtTeileIhreFragenUndZeit()
        {
            Datenbankverwaltung db = Oeffne(Beispiel);
            Assert.Equal("Pruefungsbogen A", db.GetPruefungInfoRow(1).GetDataAsString("Name"));
            List<DataRow> teile;
            Dictionary<int, List<int>> fragen = db.ErstelleFragennummernNachPruefungsNr(1, out teile);
            // Exam 1 has parts 11 and 12, whose times add up to 30 minutes.
            Assert.Equal(new[] { 11, 12 }, teile.Select(teil => teil.GetDataAsInt("ID")));
            Assert.Equal(30, teile.Sum(teil => teil.GetDataAsInt("Zeit")));
            Assert.Equal(new[] { 101, 102, 103 }, fragen[11]);
            Assert.Equal(new[] { 201, 202, 203 }, fragen[12]);
        }

        [Fact]
        public void Pruefungsbogen_ZiehtAutomatischenTeilZufaellig()
        {
            Datenbankverwaltung db = Oeffne(KopieMit("UPDATE Teilfragebogen SET AutogeneratedEnabled = 1, AutogeneratedAnzahl = 2 WHERE ID = 12"));
            List<DataRow> teile;
            // With automatic drawing on, part 12 gives 2 different questions out of its 3.
            List<int> fragen = db.ErstelleFragennummernNachPruefungsNr(1, out teile)[12];
            Assert.Equal(2, fragen.Distinct().Count());
            // The first argument is the allowed set, and the questions drawn must lie within it.
            Assert.Subset(new HashSet<int> { 201, 202, 203 }, new HashSet<int>(fragen));
        }

        [Fact]
        public void Frage_GibtHilfetexteBilderUndAnlage()
        {
            Datenbankverwaltung db = Oeffne(Beispiel);
            Assert.Equal("Artikel im Ueberblick", db.GetZusatzInfos(101).Rows[0].GetDataAsString("Titel"));
            Assert.Equal(0, db.GetZusatzInfos(102).Rows.Count);

            BildInfo bild = BildInfoLoader.GetBilderOfFrageForFrage(101).Single();
            // The image path is built from the database's folder plus Data/Bilder.
            Assert.Equal(Path.Combine(Path.GetDirectoryName(Beispiel), "Data", "Bilder", "haus.png"), bild.Datei.FilePath);
            Assert.True(bild.ShowInWindow);
            Assert.Equal("Artikeltabelle", BildInfoLoader.GetBilderOfFrageForFreitextAntwort(103).Single().Beschreibung);
            Assert.True(db.IsAnlagenVorhanden());
        }
    }
}
