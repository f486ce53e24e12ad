using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Dortetia.Common.Fragen;
using Dortetia.Common.Helper;
using Dortetia.FragenControls.FragenData;
using DorteTia.Auswahldefinition;
using DorteTia.Datenbank;
using FLPrinting;
using FLPrinting.FormattedPrinting;
using FLPrinting.PrintParts;
using Xunit;

namespace Dortetia.Tests.Drucken
{
    /// <summary>
    /// Prints catalogues of the sample questions as WindowPrinting does after btnDrucken_Click
    /// (PrintFactory's parts into FLPrintDocument), into preview pages. WindowPrinting itself is
    /// WPF and does not run under Mono, nor does FrageVokabel (a FlowDocument field): the
    /// vocabulary is a free text question over a vocabulary row, which PrintFactory tells by its
    /// TypID.
    /// </summary>
    [Collection("Datenbank")]
    public class DruckenTests
    {
        const ePrintPartSelection Fragebogen = ePrintPartSelection.Aufgaben;
        const ePrintPartSelection MitLoesungen = ePrintPartSelection.AufgabenUndLoesung;
        const ePrintPartSelection MitAllenAntworten = ePrintPartSelection.AufgabenUndLoesungUndFalschantwort;
        const ePrintPartSelection Karteikarten = ePrintPartSelection.Karteikarte | ePrintPartSelection.Aufgaben;
        const ePrintPartSelection KartenOhneAuswahl = Karteikarten | ePrintPartSelection.KeineMpcAuswahl;
        const ePrintPartSelection Rahmen = ePrintPartSelection.Einleitung | ePrintPartSelection.PersDaten | ePrintPartSelection.Smiley;

        /// <summary>
        /// The questions 101-103 and 201-203 of the sample database and the vocabulary 301.
        /// </summary>
        static FragenKatalog Katalog(string titel, int zeit)
        {
            Assert.True(Datenbankverwaltung.CheckDatabase("SR3", new[] { "/db:" + Beispieldatenbank.Erstellen() }));
            Datenbankverwaltung.GetInstance().Init("SR3");
            var tabelle = Datenbankverwaltung.GetInstance().Tabelle("Frage").Copy();
            foreach (var spalte in new[] { "Deutsch", "Englisch", "EBeispieltext" })
                tabelle.Columns.Add(spalte);
            var vokabel = tabelle.Rows.Cast<DataRow>().Single(zeile => zeile.GetDataAsInt("Nr") == 301);
            vokabel["Deutsch"] = "Haus";
            vokabel["Englisch"] = "house";
            vokabel["EBeispieltext"] = "a small house";
            var modus = eFragenControlMode.ReAbfrageStatistikEnabled;
            var fragen = tabelle.Rows.Cast<DataRow>().Select(zeile =>
                zeile.GetDataAsInt("TypID") == 1 ? new FrageSingleChoice(zeile, modus)
                : zeile.GetDataAsInt("TypID") == 2 ? new FrageMultipleChoice(zeile, modus)
                : (IFrageBase)new FrageFreitext(zeile, modus));
            return new FragenKatalog(titel, "Prüfungsbogen: Grundstufe", new ObservableCollection<IFrageBase>(fragen), new Fragendefinition())
            {
                Starthinweis = "Lesen Sie jede Frage genau.",
                ZeitVorgabeInMinuten = zeit
            };
        }

        static List<PrintPart> Teile(FragenKatalog katalog, out PrintPart kopf)
        {
            var argumente = new object[] { katalog, null, null };
            typeof(PrintFactory).GetMethod("CreateFragenList", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, argumente);
            kopf = (PrintPart)argumente[2];
            return (List<PrintPart>)argumente[1];
        }

        static int Seiten(List<PrintPart> teile, PrintPart kopf, ePrintPartSelection auswahl)
        {
            using (var dokument = new FLPrintDocument { ListParts = teile, FootAndHeader = kopf })
            {
                dokument.DefaultPageSettings.PaperSize = new PaperSize("A4", 827, 1169);
                var kontext = dokument.PrintContext;
                kontext.Selection = auswahl;
                kontext.AntwortHeightRows = 1;
                kontext.KarteikartenSpalten = 2;
                kontext.KarteikartenZeilen = 5;
                kontext.KarteikartenSchneidemarken = true;
                var vorschau = new PreviewPrintController();
                dokument.PrintController = vorschau;
                dokument.Print();
                // The card sides change the selection only while they print.
                Assert.Equal(auswahl, kontext.Selection);
                return vorschau.GetPreviewPageInfo().Length;
            }
        }

        /// <summary>
        /// Height of a whole part on an A4 page (at 100 dpi, as the printer's graphics measure).
        /// </summary>
        static float Hoehe(PrintPart teil, ePrintPartSelection auswahl)
        {
            using (var bild = new Bitmap(827, 1169))
            using (var g = Graphics.FromImage(bild))
            {
                g.PageUnit = GraphicsUnit.Display;
                var kontext = new FLPrintContext { Selection = auswahl, AntwortHeightRows = 1 };
                kontext.SetDataForNewPage(new PrintPageEventArgs(g, new Rectangle(40, 40, 747, 1089), new Rectangle(0, 0, 827, 1169), null));
                teil.Reset(kontext);
                float hoehe = 0;
                bool mehr;
                do
                    hoehe += teil.GetHeightOfActualPartAndMoveForward(kontext, out mehr);
                while (mehr);
                return hoehe;
            }
        }

        static PrintPartFrage Frage(List<PrintPart> teile, int nr)
        {
            return teile.OfType<PrintPartFrage>().ElementAt(new[] { 101, 102, 103, 201, 202, 203 }.ToList().IndexOf(nr));
        }

        [Fact]
        public void Frageboegen_DruckenJeLayoutIhreTeile()
        {
            PrintPart kopf;
            var teile = Teile(Katalog("Deutsch", 0), out kopf);
            Assert.IsType<PrintPartTitle>(teile.First());
            Assert.IsType<PrintPartFillData>(teile[1]);
            Assert.IsType<PrintPartSmiley>(teile.Last());
            Assert.IsType<PrintPartFootHeader>(kopf);
            Assert.Single(teile.OfType<PrintPartVokabel>());
            // On A4 the sixth question's answer, the vocabulary and the smiley go to page 2.
            foreach (var auswahl in new[] { Fragebogen, MitLoesungen, MitAllenAntworten })
                Assert.Equal(2, Seiten(teile, kopf, auswahl | Rahmen));

            // Multiple choice: the question sheet shows every option, the solutions only the
            // right ones (ticked), the sheet with all answers every option again.
            var mehrfach = Frage(teile, 102);
            Assert.Equal(Hoehe(mehrfach, Fragebogen), Hoehe(mehrfach, MitAllenAntworten));
            Assert.True(Hoehe(mehrfach, MitLoesungen) < Hoehe(mehrfach, Fragebogen));
            // Free text: "Lösung:" and the model answer need more room than one blank line.
            var freitext = Frage(teile, 103);
            Assert.True(Hoehe(freitext, MitLoesungen) > Hoehe(freitext, Fragebogen));
            Assert.Equal(Hoehe(freitext, MitLoesungen), Hoehe(freitext, MitAllenAntworten));
            // Without task and solution a question still takes its header's room.
            Assert.True(Hoehe(freitext, ePrintPartSelection.Falschantworten) > 0);
            // Title, personal data and smiley only print when chosen (the title always).
            Assert.True(Hoehe(teile.First(), Fragebogen) > 0);
            Assert.Equal(0, Hoehe(teile[1], Fragebogen) + Hoehe(teile.Last(), Fragebogen));
            Assert.True(Hoehe(teile[1], Rahmen) > 0 && Hoehe(teile.Last(), Rahmen) > 0);
        }

        [Fact]
        public void Pruefungsbogen_BeginntMitTitelUndZeit()
        {
            PrintPart kopf;
            var pruefung = Teile(Katalog("Prüfung A1", 30), out kopf);
            var ohneZeit = Teile(Katalog("Prüfung A1", 0), out kopf);
            var titel = Assert.IsType<PrintPartTitle>(pruefung.First());
            float zeile = Hoehe(titel, Fragebogen) - Hoehe(ohneZeit.First(), Fragebogen);
            Assert.True(zeile > 10 && zeile < 30, "eine Zeile Bearbeitungszeit: " + zeile);
            // The introduction adds the sub-title and the start note, two lines.
            Assert.True(Hoehe(titel, Fragebogen | ePrintPartSelection.Einleitung) - Hoehe(titel, Fragebogen) > 2 * zeile - 1);
        }

        [Fact]
        public void Karteikarten_GebenVorderUndRueckseiten()
        {
            PrintPart kopf;
            var teile = Teile(Katalog("Deutsch", 0), out kopf);
            // 7 cards on the default grid of 2 x 5: a page of fronts, then the page of backs.
            Assert.Equal(2, Seiten(teile, kopf, Karteikarten));
            Assert.Equal(2, Seiten(teile, kopf, KartenOhneAuswahl));

            // The front without choices leaves the options out; the back shows the right ones.
            var mehrfach = Frage(teile, 102);
            Assert.True(Hoehe(mehrfach, KartenOhneAuswahl) < Hoehe(mehrfach, Karteikarten));
            var rueckseite = ePrintPartSelection.Karteikarte | ePrintPartSelection.Loesung | ePrintPartSelection.KeineMpcAuswahl;
            Assert.InRange(Hoehe(mehrfach, rueckseite), 1, Hoehe(mehrfach, MitLoesungen) - 1);

            // Vocabulary: the English word with its example asked, the German word as solution.
            var vokabel = teile.OfType<PrintPartVokabel>().Single();
            Assert.True(Hoehe(vokabel, Karteikarten) > Hoehe(vokabel, rueckseite));
        }

        [Fact]
        public async Task Text_BrichtUmOhneZeichenZuVerlierenOderZuDoppeln()
        {
            using (var bild = new Bitmap(200, 200))
            using (var g = Graphics.FromImage(bild))
            using (var schrift = new Font(FontFamily.GenericSansSerif, 12))
            {
                Func<string, int, float> hoehe = (text, breite) =>
                    FormattedTextPrinter.DrawFormattedString(g, text, schrift, Brushes.Black, new Rectangle(0, 0, breite, 1000), false);
                Func<string, float> messen = text =>
                    g.MeasureString(text, schrift, new SizeF(float.MaxValue, float.MaxValue), StringFormat.GenericDefault).Width;
                // Five "a" fit in a line, six do not.
                int breite = (int)((messen("aaaaa") + messen("aaaaaa")) / 2);
                float zeile = hoehe("aaaaa", breite);

                // A word broken inside prints the character at the break once: two lines of five.
                Assert.Equal(2 * zeile, hoehe("aaaaaaaaaa", breite));
                // The last character counts when the last line begins in an earlier part.
                Assert.True(hoehe("aaaaa<b>a</b>", breite) > 1.5 * zeile);
                // A line narrower than one character still takes one, so the text ends.
                var schmal = Task.Run(() => hoehe("ab", 1));
                Assert.Same(schmal, await Task.WhenAny(schmal, Task.Delay(5000)));
            }
        }
    }
}
