/*
 * Tests reading a theory document list from XML and resolving a display title for a file path.
 * Each test writes a list with two entries into its own random temp folder and deletes that folder
 * in finally, even when an assertion fails.
 */
using System.IO;
using Dortetia.Theorie;
using Xunit;

namespace Dortetia.Tests.Theorie
{
    public class TheorieTests
    {
        static string ListeAnlegen()
        {
            string ordner = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(ordner);
            string liste = Path.Combine(ordner, "theorieliste.xml");
            // The first entry's path includes a subfolder, so reading must join it under the
            // folder that holds the list.
            File.WriteAllText(liste, "<Theorie><Dokument Titel=\"Artikel im Ueberblick\" Datei=\"Grammatik\\artikel.pdf\"/><Dokument Titel=\"Zeitformen\" Datei=\"zeiten.htm\"/></Theorie>");
            return liste;
        }

        [Fact]
        public void Lesen_GibtDokumenteMitVollemPfad()
        {
            string liste = ListeAnlegen();
            try
            {
                var dokumente = TheorieListe.Lesen(liste);

                Assert.Equal(new[] { "Artikel im Ueberblick", "Zeitformen" }, dokumente.ConvertAll(dokument => dokument.Titel));
                Assert.Equal(Path.Combine(Path.GetDirectoryName(liste), "Grammatik", "artikel.pdf"), dokumente[0].Datei);
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(liste), true);
            }
        }

        [Fact]
        public void GetTitleOfFile_AusListeSonstDateiname()
        {
            string liste = ListeAnlegen();
            try
            {
                // The match uses the file name alone and ignores both the different folder and the
                // upper case. A name not in the list, or a list file that does not exist, yields
                // the name without its extension.
                Assert.Equal("Artikel im Ueberblick", TitleResolver.GetTitleOfFile(Path.Combine("Data", "Theorie", "ARTIKEL.pdf"), liste));
                Assert.Equal("regeln", TitleResolver.GetTitleOfFile(Path.Combine("Data", "regeln.pdf"), liste));
                Assert.Equal("zeiten", TitleResolver.GetTitleOfFile("zeiten.htm", liste + ".fehlt"));
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(liste), true);
            }
        }
    }
}
