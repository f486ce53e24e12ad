/*
 * Lays out one question for printing or for measuring only: a grey header bar with the running and
 * question numbers and one dot per point, followed by an ordered list of mini parts for question
 * text, full-size pictures and answers. Reset builds that list from the print context's selection
 * and zeroes a shared counter. Each DoPrint call then handles the part at the counter and advances
 * it, so a caller can place a question part by part, for example across page breaks. Answers are
 * shuffled once in the constructor, and answers with pictures get a letter label there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.IO;
using Dortetia.Common;
using Dortetia.Common.Fragen;
using Dortetia.Common.Media;
using FLPrinting.FormattedPrinting;

namespace FLPrinting.PrintParts
{
    //                                                                                                                                                                                                                 6       
    //              1          2                     3           3,2         3,1                            4               4,1                   5                                         7     fullw.
    //                     ______________AA______________ __________________________LÖ___________________ pos.X ______________________________ _________________________________________________________
    //    h     1. (N3)       (B)| Bild    {pos2}  Text    
    // pos.Y    2. (Fc)(LÖ)    (B)| Bild    {pos2}  Text
    //          3. (N3)       (B)| Bild    {pos2}  Text  
    //          4. (Fc)(LÖ)    (B)| Bild    {pos2}  Text                                          
    //          5. (Fc)(LÖ)    (B)| Bild    {pos2}  Text  
    //          6. (N3)(LÖ)    (B)| Bild    {pos2}  Text   
    // 
    //  (B): nur wenn Bilder vorhanden sind und gedruckt werden sollen
    //  (Fc): wenn Fragenummern und Karteikarten gedruckt werden müssen (-> in Selection)
    //  (N3): Nummern der Fragen müssen gedruckt werden
    //  (LÖ): für Fragen mit mehr als einer Antwort (MPC)
    //
    internal class PrintPartFrage : PrintPart
    {
        /// <summary>
        /// Shared by all instances and used only to shuffle the answer list in the constructor.
        /// </summary>
        private static readonly Random s_randomGenerator = new Random();

        /// <summary>
        /// Shuffled in the constructor and handed to MiniPartAntwort as the same list object, so
        /// the order and the letter prefixes added by SetOrderSymbol are what gets printed.
        /// </summary>
        private List<MPCAntwort> m_antwortListe;
        /// <summary>
        /// Running number shown in the header before the question number, unless the selection asks
        /// for no running numbers.
        /// </summary>
        private string nrLaufend;
        private IFrageBase m_frage;

        internal bool HasImage
        {
            get
            {
                // Any task or solution picture counts. After that, an answer counts as soon as it
                // carries a picture reference, whether or not its file exists.
                if (m_frage.AufgabenBilder.Vorhanden || m_frage.AntwortBilder.Vorhanden)
                {
                    return true;
                }
                foreach (var antwort in m_antwortListe)
                {
                    if (antwort.BildAntwort != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        internal bool HasKartenaufgaben
        {
            get
            {
                // Without any picture at all there can be no card task, so the file checks below
                // are skipped.
                if (!HasImage)
                {
                    return false;
                }

                // Hintergrund ist, daß die Karteikartenaufgabebilder 
                // irgendwelche Bilder sind, denen aber das Häkchen für
                // diese Karteikarte gesetzt ist. Auch für Bilder, die nur
                // in der Lösung ausgegeben werden, kann das Flag aktiv sein.
                // Bei Karteikarten ist die Bildzuordnung aber eigentlich eindeutig
                // geregelt.
                if (m_frage.AufgabenBilder.AlleBilder.Any(bild => bild.Typ == BildInfoTyp.KartenaufgabenBild)
                    && m_frage.AufgabenBilder.AlleBilder.Any(bild => File.Exists(bild.Datei.FilePath)))
                {
                    return true;
                }

                // As with the task pictures above, the two conditions are checked separately: one
                // picture must carry the card type, and any picture in the same list must have an
                // existing file, not necessarily the same one.
                if (!m_frage.AntwortBilder.AlleBilder.Any(bild => bild.Typ == BildInfoTyp.KartenantwortBild))
                {
                    return false;
                }

                return m_frage.AntwortBilder.AlleBilder.Any(bild => File.Exists(bild.Datei.FilePath));
            }
        }

        /// <summary>
        /// More than one answer, as MiniPartAntwort counts it; a single answer (the model answer of
        /// a free text question) is printed as a solution text there.
        /// </summary>
        internal bool IsMPC
        {
            get 
            {
                return m_antwortListe.Count > 1;
            }
        }

        internal override bool IsReportedFullSize
        {
            get
            {
                // Reports on the mini part at the counter. This is true only for
                // MiniPartFullsizeImage, and false before Reset has built the list or once every
                // part has been handled.
                if (miniPrintParts != null)
                {
                    if (actualMiniPrintParts < miniPrintParts.Count())
                    {
                        return miniPrintParts[actualMiniPrintParts].IsReportedFullSize;
                    }
                }
                return false;
            }
        }

        public bool HasAnhaenge
        {
            get
            {
                // True if either the task pictures or the solution pictures contain an entry of
                // the attachment type.
                return m_frage.AufgabenBilder.AlleBilder.Any(bildInfo => bildInfo.Typ == BildInfoTyp.Anhang)
                    || m_frage.AntwortBilder.AlleBilder.Any(bildInfo => bildInfo.Typ == BildInfoTyp.Anhang);
            }
        }

        
        public PrintPartFrage(string a_nrLaufend, IFrageBase a_frage, List<MPCAntwort> antwortliste)
        {
            nrLaufend = a_nrLaufend;
            m_frage = a_frage;
            m_antwortListe = new List<MPCAntwort>();
            // Moves answers one at a time from a random index, so the caller's list is left empty
            // and m_antwortListe holds the same answers in shuffled order.
            while (antwortliste.Count > 0)
            {
                var index = s_randomGenerator.Next(0, antwortliste.Count); 
                m_antwortListe.Add(antwortliste[index]);
                antwortliste.RemoveAt(index);
            }
            // Must run after the shuffle, because the letters follow the final order.
            SetOrderSymbol();
        }        

        private void SetOrderSymbol()
        {
            // The index advances for every answer, with or without a picture, so the letter
            // matches the position in the shuffled list: a picture answer in third place gets "c)"
            // and its text becomes "c) " plus the old text.
            var abcIndex = 0;
            foreach (var antwort in m_antwortListe)
            {
                if (antwort.BildAntwort != null)
                {
                    antwort.OrderSymbol = String.Format("{0})", "abcdefghijklmnopqrstuvwxyz"[abcIndex]);
                    antwort.Antwort = antwort.OrderSymbol + " " + antwort.Antwort;
                }
                abcIndex++;
            }
        }

        public override float GetHeight(FLPrintContext printContext)
        {
            if (!IsEnabled(printContext))
            {
                return 0;
            }

            // Einmal berechnen (wird z.Zeit nur für das Größenvergleich bei PDF-Generierung des Lösungsdokumentes benutzt)
            var actualMiniPrintPartsBuffer = actualMiniPrintParts;
            bool moreListPartsBuffer;
            var height = DoPrint(printContext, false, out moreListPartsBuffer);
            actualMiniPrintParts = actualMiniPrintPartsBuffer;

            return height;
        }

        public override float GetHeightOfActualPartAndMoveForward(FLPrintContext printContext, out bool moreListParts)
        {
            moreListParts = false;
            if (!IsEnabled(printContext))
            {
                return 0;
            }
            // Unlike GetHeight, this leaves the counter advanced, so repeated calls walk through
            // the parts and moreListParts turns false after the last one.
            return DoPrint(printContext, false, out moreListParts);
        }

        /// <summary>
        /// The header is drawn only before the first mini part, and its height is added to that
        /// part's height. Reset must have built miniPrintParts before this is called. Once every
        /// part is done it returns 0 and reports no more parts; a question without parts returns
        /// the height of its header.
        /// </summary>
        protected override float DoPrint(FLPrintContext printContext, bool isPrinting, out bool moreListParts)
        {
            moreListParts = false;
            float offsetY = 0;

            // A counter of 0 means the question has just started, so the header height is added
            // before the first part and is measured again on every call that starts at 0.
            if (actualMiniPrintParts == 0)
            {// start                                    
                offsetY = PrintHeader(printContext, isPrinting);
            }

            // Reached when the selection produced no parts, or when every part was already handled
            // after the first call.
            if (actualMiniPrintParts >= miniPrintParts.Count)
            {
                return offsetY;
            }

            // The part is drawn below the header through offsetY. The returned total includes the
            // header only on the first part.
            var height = miniPrintParts[actualMiniPrintParts].Print(printContext, 0, offsetY, isPrinting);
            actualMiniPrintParts++;
            moreListParts = actualMiniPrintParts < miniPrintParts.Count;
            return height + offsetY;
        }

        public override void Reset(FLPrintContext printContext)
        {
            // Rebuilds the parts from the current selection, so a change of selection between runs
            // takes effect only after Reset.
            miniPrintParts = CreateMiniPrintParts(printContext);
            ResetPartsCounter();
        }

        public override void ResetPartsCounter()
        {
            actualMiniPrintParts = 0;
        }

        /// <summary>
        /// Index of the next mini part to handle. It is 0 before the first part, when the header is
        /// still due.
        /// </summary>
        private int actualMiniPrintParts;
        private List<MiniPartBase> miniPrintParts;

        private List<MiniPartBase> CreateMiniPrintParts(FLPrintContext printContext)
        {
            // Order with the task enabled: question text, full-size task pictures, answers, and
            // full-size solution pictures if the solution is enabled too. For the solution alone:
            // answers, then full-size solution pictures. If neither is selected the list stays
            // empty.
            var localMiniPrintParts = new List<MiniPartBase>();

            // Aufgaben Teil

            if (PrintTools.IsAufgabeEnabled(printContext))
            {
                localMiniPrintParts.Add(new MiniPartFrage(m_frage, IsMPC));

                // The first picture that is not an attachment decides whether all task pictures
                // are printed as separate full-size parts. Otherwise MiniPartFrage draws that
                // picture beside the text.
                if (PrintTools.IsFullsizeImage(printContext, m_frage.AufgabenBilder.AlleBilder.FirstOrDefault(bild => bild.Typ != BildInfoTyp.Anhang)))
                {
                    localMiniPrintParts.AddRange(m_frage.AufgabenBilder.AlleBilder
                        .CreateBildInfoList(false, true)
                        .Select(bild => new MiniPartFullsizeImage(bild.Datei)));
                }

                localMiniPrintParts.Add(new MiniPartAntwort(m_frage, m_antwortListe));

                if (PrintTools.IsLoesungEnabled(printContext))
                {
                    if (PrintTools.IsFullsizeImage(printContext, m_frage.AntwortBilder.AlleBilder.FirstOrDefault(bild => bild.Typ != BildInfoTyp.Anhang)))
                    {
                        localMiniPrintParts.AddRange(m_frage.AntwortBilder.AlleBilder
                            .CreateBildInfoList(false, true)
                            .Select(bild => new MiniPartFullsizeImage(bild.Datei)));
                    }
                }
            }

            // Lösungsteil
            else if (PrintTools.IsLoesungEnabled(printContext))
            {
                // Without the task, MiniPartAntwort prints only the solution view of the answers,
                // following the selection flags it checks itself.
                localMiniPrintParts.Add(new MiniPartAntwort(m_frage, m_antwortListe));

                if (PrintTools.IsFullsizeImage(printContext, m_frage.AntwortBilder.AlleBilder.FirstOrDefault(bild => bild.Typ != BildInfoTyp.Anhang)))
                {
                    localMiniPrintParts.AddRange(m_frage.AntwortBilder.AlleBilder
                        .CreateBildInfoList(false, true)
                        .Select(bild => new MiniPartFullsizeImage(bild.Datei)));
                }
            }

            return localMiniPrintParts;
        }

        /// <summary>
        /// Each part draws at the given offsets and returns the height it used. Callers pass
        /// isPrinting false to get the same height without drawing.
        /// </summary>
        private abstract class MiniPartBase
        {
            public abstract float Print(FLPrintContext printContext, float offsetX, float offsetY, bool isPrinting);

            protected const int FrageWidthPerCent = 50;
            protected const int AntwortWidthPerCent = 50;

            public virtual bool IsReportedFullSize
            { 
                get { return false; }
            }
        }

        /// <summary>
        /// Draws the question text, a task picture that is not full size, and the attachment line
        /// of the task pictures.
        /// </summary>
        private class MiniPartFrage : MiniPartBase
        {
            IFrageBase frage;
            bool isMpc;

            public MiniPartFrage(IFrageBase a_frage, bool a_isMpc)
            {
                frage = a_frage;
                isMpc = a_isMpc;
            }

            public override float Print(FLPrintContext printContext, float offsetX, float offsetY, bool isPrinting)
            {
                // The question text always uses the full working width.
                int defaultWidthPerCent = 100;
                
                var height = PrintFrage(printContext, offsetY, defaultWidthPerCent, isPrinting);
                // The attachment line is placed right under the text, at offsetY plus the height
                // used so far.
                height += PrintPartFrage.PrintAnhangsText(printContext, offsetY + height,  frage.AufgabenBilder, isPrinting);
                // Half a vertical spacing separates the question from the next part.
                height += printContext.GetAbstandY() * 0.5f;
                return height;
            }

            private float PrintFrage(FLPrintContext printContext, float offsetY, float widthPerCent, bool isPrinting)
            {
                float offsetHeightImage = 0;
                float fragenTextminimumHeight = 0;
                float offsetWidthImage = 0;
                var g = printContext.Graphics;

                // Only a picture that is not full size is drawn here; full-size pictures come as
                // their own parts, so they are not printed twice.
                if ((frage.AufgabenBilder != null) && (frage.AufgabenBilder.Vorhanden))
                {
                    if (!PrintTools.IsFullsizeImage(printContext, frage.AufgabenBilder.AlleBilder.FirstOrDefault(bild => bild.Typ != BildInfoTyp.Anhang)))
                    {
                        offsetHeightImage += PrintTools.PrintImage(printContext, frage.AufgabenBilder.AlleBilder.FirstOrDefault(bild => bild.Typ != BildInfoTyp.Anhang), isPrinting, ref offsetWidthImage, ref offsetY);
                    }
                }
                
                float maxTextbreite = printContext.GetWidthPercent((int)widthPerCent);
                // The width left for the text beside the picture. For example, 500 wide with a 400
                // wide picture leaves 100.
                float verbleibendeTextBreite = maxTextbreite - (int)offsetWidthImage;
                // Clamped so that the percentage below does not divide by zero.
                if (maxTextbreite < 0.1) { maxTextbreite = 1; }
                // If the remaining width is under 35 percent of the full width, the text goes
                // below the picture. In the example, 100 / 500 * 100 = 20, so the text starts at
                // the picture height plus one spacing, and that offset counts towards the minimum
                // height.
                if (((100 / maxTextbreite * verbleibendeTextBreite) < 35))
                {
                    offsetWidthImage = 0;
                    offsetY = (offsetHeightImage + printContext.GetAbstandY());
                    fragenTextminimumHeight = offsetY;
                }


                // Starts right of the picture plus one horizontal spacing, or at the left edge
                // plus spacing once the text has been moved below the picture.
                var fragenLayoutRect = new Rectangle(
                    printContext.WorkingRectangle.X + (int)offsetWidthImage + (int)printContext.GetAbstandX(),
                    printContext.WorkingRectangle.Y + (int)offsetY,
                    (int)(printContext.GetWidthPercent((int)widthPerCent) - (int)offsetWidthImage) - (int)printContext.GetAbstandX(),
                    printContext.WorkingRectangle.Height);
                // When the text sits below the picture, this sum already includes the picture
                // height. The Max below then covers the case where text beside a picture is
                // shorter than the picture.
                fragenTextminimumHeight += FormattedTextPrinter.DrawFormattedString(g, frage.AufgabenStellungText, printContext.FontStandard, Brushes.Black, fragenLayoutRect, isPrinting);
                fragenTextminimumHeight += printContext.GetAbstandX() / 2;

                // Berechnung der Höhe
                return Math.Max(offsetHeightImage, fragenTextminimumHeight);
            }
        }

        /// <summary>
        /// A picture given a whole part of its own, which lets IsReportedFullSize tell callers that
        /// a full-size image is next.
        /// </summary>
        private class MiniPartFullsizeImage : MiniPartBase
        {
            private readonly BildFile m_pictureFile;

            public MiniPartFullsizeImage(BildFile a_pictureFile)
                : base()
            {
                m_pictureFile = a_pictureFile;
            }

            public override float Print(FLPrintContext printContext, float offsetX, float offsetY, bool isPrinting)
            {
                // A missing or nonexistent file takes no height, so the part simply disappears
                // from the layout.
                if ((m_pictureFile == null) || !System.IO.File.Exists(m_pictureFile.FilePath))
                {
                    return 0;
                }
                // The bitmap created for this call is disposed as soon as it has been drawn or
                // measured.
                using (var bitMap = m_pictureFile.CreateImage())
                {
                    return PrintTools.PrintImageFullSize(printContext, bitMap, isPrinting, ref offsetX, ref offsetY);
                }
            }
            public override bool IsReportedFullSize
            {
                get { return true; }
            }
        }

        /// <summary>
        /// Prints the answer area: multiple choice boxes and pictures, the solution text of a
        /// single answer, or blank answer space. The split text and the attachment line of the
        /// solution pictures follow below it.
        /// </summary>
        private class MiniPartAntwort : MiniPartBase
        {
            bool isMpc;
            List<MPCAntwort> antwortListe;
            IFrageBase m_frage;

            public MiniPartAntwort(IFrageBase a_frage, List<MPCAntwort> a_antwortListe)
            {
                antwortListe = a_antwortListe;
                // Same rule as IsMPC: more than one answer means multiple choice.
                isMpc = antwortListe.Count > 1;
                m_frage = a_frage;
            }
            
            public override float Print(FLPrintContext printContext, float offsetX, float offsetY, bool isPrinting)
            {
                float newHeight = 0;

                {                
                    newHeight += PrintAntwort(printContext, offsetX, offsetY, 0, 100, isPrinting);
                    newHeight += PrintSplittedText(printContext, offsetY + newHeight, 100, isPrinting);
                    newHeight += PrintPartFrage.PrintAnhangsText(printContext, offsetY + newHeight , m_frage.AntwortBilder, isPrinting);
                    // The closing half spacing is added only when something took height, so an
                    // empty answer part stays at 0.
                    if (newHeight > 0)
                    {
                        newHeight += printContext.GetAbstandY() / 2;
                    }   
                }
                
                return newHeight;
            }

            private float PrintMPCAntwort(FLPrintContext printContext, float posX, float posY, float widthPerCent, string antwort, bool isPrinting, bool isChecked)
            {
                var g = printContext.Graphics;
                // The first call draws nothing and only returns the box size used for the layout
                // below.
                var xsize = PrintTools.PrintKaestchen(printContext, posX, posY, isChecked, false);
                var broad = printContext.GetWidthPercent((int)widthPerCent) - xsize - 10;
                posX += printContext.GetAbstandX();
                PrintTools.PrintKaestchen(printContext, posX, posY, isChecked, isPrinting);

                // The text starts two box widths right of the box. Its width is the percentage
                // width minus the box, minus 10, minus three box widths: for 500 wide with a box
                // of 10, broad is 480 and the text gets 450.
                Rectangle antwortLayoutRect = new Rectangle(
                    (int)(posX + xsize * 2),
                    (int)posY,
                    (int)(broad - xsize * 3),
                    printContext.WorkingRectangle.Height);

                // A row is never shorter than its box, even for empty or very short text.
                return Math.Max(FormattedTextPrinter.DrawFormattedString(g, antwort, printContext.FontStandard, Brushes.Black, antwortLayoutRect, isPrinting), xsize);
            }

            private float PrintMPCAntwortBilder(FLPrintContext printContext, float offsetX, float offsetY, bool isPrinting)
            {
                float newHeight = 0;
                float bildOffsetX = offsetX;
                int abstandWidth = (int)(printContext.GetAbstandX() * 3);
                int maxHeight = 0;
                foreach (var antwortItem in antwortListe)
                {
                    // An answer is skipped only when the solution is selected without the task and
                    // without wrong answers, and the answer is wrong. In every other selection all
                    // answers are laid out.
                    if (((printContext.Selection & ePrintPartSelection.Loesung) == 0)
                        || (printContext.Selection & ePrintPartSelection.Aufgaben) != 0
                        || !((printContext.Selection & ePrintPartSelection.Falschantworten) == 0
                        && !antwortItem.IstRichtig))
                    {
                        // temp Berechung
                        float imageWidth = 0;
                        // Measuring pass with isPrinting false, so that the row can wrap before
                        // anything is drawn.
                        float dummyY = 0;
                        var imageHeight = PrintTools.PrintImage(printContext, antwortItem.BildAntwort, false, ref imageWidth, ref dummyY);

                        // When the room left after offsetX and the measured picture size runs out,
                        // the next picture starts a new row below the tallest picture so far, back
                        // at the starting x.
                        if ((printContext.WorkingRectangle.Width - offsetX - imageHeight - imageWidth) <= 0)
                        {
                            newHeight += maxHeight;
                            offsetY += maxHeight;
                            offsetX = bildOffsetX;
                        }

                        bool showChecked = (printContext.Selection & ePrintPartSelection.Loesung) != 0 && antwortItem.IstRichtig;
                        // Captured before offsetX moves on, so the letter label sits at the start
                        // of this answer's slot.
                        var kaestchenLayoutRect = new Rectangle(
                            printContext.WorkingRectangle.X + (int)offsetX + (int)printContext.GetAbstandX(),
                            printContext.WorkingRectangle.Y + (int)offsetY,
                            abstandWidth, printContext.WorkingRectangle.Height);
                        offsetX += abstandWidth;

                        float widthKaestchen = 0;
                        // Answers with real text get their box next to the text in
                        // PrintMPCAntwort, so a box is drawn here only for picture-only answers.
                        if (!antwortItem.HasAntwortText)
                        {
                            widthKaestchen = PrintTools.PrintKaestchen(printContext, printContext.WorkingRectangle.X + (int)offsetX, printContext.WorkingRectangle.Y + (int)offsetY, showChecked, isPrinting);
                        }

                        if ((antwortItem.BildAntwort != null) && antwortItem.BildAntwort.HasPictureFile)
                        {
                            offsetX += (widthKaestchen + printContext.GetAbstandX());
                            FormattedTextPrinter.DrawFormattedString(printContext.Graphics, antwortItem.OrderSymbol, printContext.FontStandard, Brushes.Black, kaestchenLayoutRect, isPrinting);
                            PrintTools.PrintImage(printContext, antwortItem.BildAntwort, isPrinting, ref offsetX, ref offsetY);
                        }

                        // Only the height of the tallest picture is added at the end, not the sum
                        // of all pictures in a row.
                        maxHeight = (int)Math.Max(maxHeight, imageHeight);
                    }
                }
                newHeight += maxHeight;
                return newHeight;
            }

            private float PrintAntwort(FLPrintContext a_printContext, float offsetX, float offsetY, float fragenHeight, float widthPerCent, bool isPrinting)
            {
                float newHeight = 0;
                float posX = a_printContext.WorkingRectangle.X + offsetX;
                var g = a_printContext.Graphics;
                var isPrintFalschantwort = PrintTools.IsFalschantwortEnabled(a_printContext);

                if (isMpc)
                {
                    // Multiple choice answers are left out entirely when only the task is printed
                    // and the context asks for tasks without a choice.
                    if (!PrintTools.IsLoesungEnabled(a_printContext) && PrintTools.IsAufgabeOhneMpcAuswahl(a_printContext))
                    {
                        return 0;
                    }
                    // Pictures come first. The text rows below start at offsetY plus the picture
                    // height, because each row is placed at offsetY plus newHeight.
                    newHeight += PrintMPCAntwortBilder(a_printContext, offsetX, offsetY, isPrinting);

                    foreach (var antwortItem in antwortListe)
                    {
                        // Without the task only right answers are listed, and wrong answers appear
                        // only when wrong answers are enabled. The box is ticked for right answers
                        // only when the solution is printed.
                        if (PrintTools.IsAufgabeEnabled(a_printContext) || antwortItem.IstRichtig)
                        {
                            if (isPrintFalschantwort || antwortItem.IstRichtig)
                            {
                                bool showChecked = antwortItem.IstRichtig
                                    && PrintTools.IsLoesungEnabled(a_printContext);

                                // Picture-only answers were handled with their pictures, so they
                                // get no text row.
                                if (antwortItem.HasAntwortText)
                                {
                                    newHeight += PrintMPCAntwort(a_printContext, posX, a_printContext.WorkingRectangle.Y + offsetY + newHeight, widthPerCent, antwortItem.Antwort, isPrinting, showChecked);
                                    newHeight += a_printContext.GetAbstandY() * 0.5f;
                                }
                            }
                        }
                    }
                }
                else if (PrintTools.IsLoesungEnabled(a_printContext))
                {
                    // The solution of a single answer always starts at the left edge, whatever
                    // offset the caller passed.
                    offsetX = 0;

                    // The label "Lösung:" is only needed when the task is printed above; a pure
                    // solution sheet starts directly with the answer.
                    if (PrintTools.IsAufgabeEnabled(a_printContext))
                    {
                        string antwortAnzeige = "Lösung:";
                        var textLayoutRect = new Rectangle(
                            a_printContext.WorkingRectangle.X + (int)offsetX,
                            a_printContext.WorkingRectangle.Y + (int)offsetY + (int)newHeight,
                            (int)(a_printContext.GetWidthPercent((int)widthPerCent) - (int)offsetX),
                            a_printContext.WorkingRectangle.Height);
                        newHeight += FormattedTextPrinter.DrawFormattedString(g, antwortAnzeige, a_printContext.FontStandard, Brushes.Black, textLayoutRect, isPrinting);
                    }

                    float offsetHeightImage = 0;
                    if (!PrintTools.IsFullsizeImage(a_printContext, m_frage.AntwortBilder.AlleBilder.FirstOrDefault(bild => bild.Typ != BildInfoTyp.Anhang)))
                    {
                        if (((m_frage.AntwortBilder != null) && (m_frage.AntwortBilder.Vorhanden)))
                        {
                            // The first solution picture is drawn beside the text unless the
                            // solution pictures are printed full size as their own parts.
                            offsetHeightImage = PrintTools.PrintImage(a_printContext, m_frage.AntwortBilder.First, isPrinting, ref offsetX, ref offsetY);
                        }
                    }

                    var layoutRect = new Rectangle(
                        a_printContext.WorkingRectangle.X + (int)offsetX + (int)a_printContext.GetAbstandX(),
                        a_printContext.WorkingRectangle.Y + (int)offsetY + (int)newHeight,
                        (int)(a_printContext.GetWidthPercent((int)widthPerCent) - (int)offsetX),
                        a_printContext.WorkingRectangle.Height);
                    // A question without answers prints an empty text, which gives a height of 0
                    // unless a picture is present.
                    var text = antwortListe.Count > 0 ? antwortListe[0].Antwort : String.Empty;
                    var layoutHeight = FormattedTextPrinter.DrawFormattedString(g, text, a_printContext.FontStandard, Brushes.Black, layoutRect, isPrinting);
                    // The taller of picture and text decides, so the next part starts below both.
                    newHeight += Math.Max(offsetHeightImage, layoutHeight);
                }
                else
                {
                    // Task without solution: empty space for writing is reserved without drawing
                    // anything. For example, 4 rows with a spacing of 20 add 80.
                    if (a_printContext.AntwortHeightRows > 0)
                    {
                        newHeight += a_printContext.GetAbstandY() * a_printContext.AntwortHeightRows;
                    }
                }
                return newHeight;
            }

            private float PrintSplittedText(FLPrintContext printContext, float offsetY, float widthPerCent, bool isPrinting)
            {
                // Text printed below the answers. Null or empty text takes no height.
                string text = m_frage.SplittedText;
                if (string.IsNullOrEmpty(text))
                {
                    return 0;
                }

                float newHeight = 0;
                var g = printContext.Graphics;
                // newHeight is still 0 here, so the text starts one horizontal spacing in from the
                // left and is that much narrower.
                var labelLayoutRect = new Rectangle(
                    printContext.WorkingRectangle.X + (int)newHeight + (int)printContext.GetAbstandX(),
                    printContext.WorkingRectangle.Y + (int)offsetY,
                    (int)(printContext.GetWidthPercent((int)widthPerCent) - (int)newHeight) - (int)printContext.GetAbstandX(),
                    printContext.WorkingRectangle.Height);
                return FormattedTextPrinter.DrawFormattedString(g, text, printContext.FontStandard, Brushes.Black, labelLayoutRect,
                    isPrinting);
            }
        }

        private float PrintHeader(FLPrintContext printContext, bool isPrinting)
        {
            var g = printContext.Graphics;
            string text = GetHeaderText(printContext);

            // Every size in the header derives from this text height, for example a height of 20.
            var size = g.MeasureString(text, printContext.FontHeaderFragen);
            int pixelSize = (int)(size.Height);

            if (isPrinting)
            {
                // The bar is 1.5 text heights tall (30 in the example), and the text is inset by
                // half a height horizontally and a quarter vertically.
                g.FillRectangle(Brushes.LightGray,
                    printContext.WorkingRectangle.Left,
                    printContext.WorkingRectangle.Top,
                    printContext.WorkingRectangle.Width,
                    pixelSize * 1.5f);

                g.DrawString(text, printContext.FontHeaderFragen,
                    Brushes.Black, printContext.WorkingRectangle.X + pixelSize * 0.5f, (int)(printContext.WorkingRectangle.Y + pixelSize * 0.25));

                // The point dots run from right to left. Each is half a text height across, the
                // first one text height in from the right edge, the next one text height further
                // left: 10 wide every 20 in the example.
                float posX = printContext.WorkingRectangle.X + printContext.WorkingRectangle.Width - pixelSize;
                float posY = printContext.WorkingRectangle.Y + pixelSize * 0.5f;
                float width = pixelSize * 0.5f;
                float height = pixelSize * 0.5f;

                for (int i = 0; i < m_frage.Punkte; ++i)
                {
                    g.FillEllipse(Brushes.Black, posX, posY, width, height);
                    posX -= pixelSize;
                }
            }

            // Always twice the text height (40 in the example), whether or not it is drawn, so
            // measuring and printing give the same total.
            return pixelSize * 2;
        }

        private string GetHeaderText(FLPrintContext printContext)
        {
            string text = String.Empty;
            // With the flag set only the question number appears, such as "17". Otherwise the
            // running number comes first, such as "3. (17)".
            if ((printContext.Selection & ePrintPartSelection.KeineLaufendeAufgabenNr) != 0)
            {
                text = String.Format("{0}", m_frage.Nummer);
            }
            else
            {
                text = String.Format("{0}. ({1})", nrLaufend, m_frage.Nummer);
            }

            return text;
        }

        /// <summary>
        /// Shared by the question and answer parts, with the task pictures or the solution pictures
        /// passed in.
        /// </summary>
        private static float PrintAnhangsText(FLPrintContext printContext, float offsetY, IBildInfos bildInfos, bool isPrinting)
        {
            string text = GetAnhangsText(bildInfos);
            if (String.IsNullOrEmpty(text))
            {
                return 0;
            }
            var g = printContext.Graphics;
            // Full working width, shifted right by one spacing, with the height left open so the
            // measurement gives the real wrapped height.
            var layoutRect = new Rectangle(
                printContext.WorkingRectangle.X + (int)printContext.GetAbstandX(),
                printContext.WorkingRectangle.Y + (int)offsetY,
                printContext.WorkingRectangle.Width,
                printContext.WorkingRectangle.Height);

            // Measured in the attachment font within the layout size, so the returned height
            // matches the drawn text. It is drawn only when printing.
            var layoutSize = g.MeasureString(text, printContext.FontAnhang, layoutRect.Size);
            if (isPrinting)
            {
                g.DrawString(text, printContext.FontAnhang, Brushes.Black, layoutRect);
            }
            return layoutSize.Height;
        }

        private static string GetAnhangsText(IBildInfos bildInfos)
        {
            var text = new StringBuilder();
            var anhaenge = bildInfos.AlleBilder.FindAll(bildInfo => bildInfo.Typ == BildInfoTyp.Anhang);
            // Each attachment gives "info: description", with entries joined by commas.
            foreach (var anhang in anhaenge)
            {
                if (text.Length > 0)
                {
                    text.Append(", ");
                }
                text.AppendFormat("{0}: {1}", anhang.AnhangInfo, anhang.Beschreibung);
            }

            // The label is singular for one attachment and plural for more. With none the result
            // is empty and PrintAnhangsText takes no height.
            if (anhaenge.Count == 1)
            {
                text.Insert(0, "Anlage: ");
            }
            else if (anhaenge.Count > 1)
            {
                text.Insert(0, "Anlagen: ");
            }

            return text.ToString();
        }

        /// <summary>
        /// One answer with its label letter, text, correctness and optional picture. SetOrderSymbol
        /// may rewrite OrderSymbol and Antwort after the shuffle.
        /// </summary>
        internal class MPCAntwort
        {
            public string OrderSymbol { get; set; }
            public string Antwort { get; set; }
            public bool IstRichtig { get; set; } 
            public BildInfo BildAntwort { get; set; }
            public bool HasAntwortText
            {
                get
                {
                    // The letter prefix added by SetOrderSymbol does not count as text. "b) "
                    // trims to "b)", which is as long as the symbol "b)", so the answer counts as
                    // picture-only.
                    return (Antwort.Trim().Length > OrderSymbol.Trim().Length);
                }
            }

            public MPCAntwort(string orderSymbol, string a_antwort, bool a_istRichtig, BildInfo bildAntwort)
            {
                this.OrderSymbol = orderSymbol;
                this.Antwort = a_antwort;
                this.IstRichtig = a_istRichtig;
                this.BildAntwort = bildAntwort;
            }
        }
    }
}
