/*
 * Prints a list of print parts either as flowing text pages or as a grid of cards, choosing on
 * every page by the Karteikarte flag in PrintContext.Selection. BeginPrint snapshots the selection
 * and resets the shared index and the question parts. PrintPage then prints one page per call, and
 * EndPrint restores the selection. Text mode walks ListParts and asks for another page whenever
 * the next part no longer fits. Card mode walks only question and vocabulary parts, printing a
 * front page of questions and a back page of answers for the same cards. Duplex printers and the
 * preview alternate the two sides in one run; simplex printers need a Print run followed by a
 * PrintKarteikartenLoesung run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using CommonLib.Generics;
using sdColor = System.Drawing.Color;

namespace FLPrinting
{
  #region FLPrintDocument
  internal class FLPrintDocument : PrintDocumentCorrectedMargin
  {
    /// <summary>
    /// Side of the cards that the current card page prints: Aufgabe pages hold the questions and
    /// Loesung pages the answers.
    /// </summary>
    private enum eKarteikartenSeite
    {
      Aufgabe, Loesung
    }

    /// <summary>
    /// Only the question and vocabulary parts of ListParts, filled in BeginPrint; card mode indexes
    /// this list with m_listCounter, while text mode indexes ListParts with the same counter.
    /// </summary>
    private List<FLPrinting.PrintParts.PrintPart> m_listPartsFragen;
    /// <summary>
    /// Selection as the caller set it when the job began; card pages derive each side's selection
    /// from this value instead of from the already modified PrintContext.Selection.
    /// </summary>
    private FLPrinting.PrintParts.ePrintPartSelection m_originalPrintPartSelection;
    /// <summary>
    /// Size of one card cell, computed again on every card page before the size check uses it.
    /// </summary>
    private SizeF m_karteiKartenSize;

    private eKarteikartenSeite m_karteikartenSeite;
    /// <summary>
    /// Position of the next part to print; it survives across PrintPage calls, so a part that did
    /// not fit is retried on the next page.
    /// </summary>
    private int m_listCounter;
    /// <summary>
    /// True only during a PrintKarteikartenLoesung run, when a simplex printer prints the answer
    /// pages on the turned stack.
    /// </summary>
    private bool m_printKarteikartenLoesung;

    #region public Properties

    public FLPrinting.PrintParts.FLPrintContext PrintContext
    {
      get;
      private set;
    }

    /// <summary>
    /// Optional; when set, text pages print it before their parts, under the condition checked in
    /// PrintPageAsText.
    /// </summary>
    public FLPrinting.PrintParts.PrintPart FootAndHeader
    {
      get;
      set;
    }

    public List<FLPrinting.PrintParts.PrintPart> ListParts
    {
      get;
      set;
    }

    #endregion //public Properties

    #region Contructor
    /// <summary>
    /// Initialisiert eine neue Instanz des <see cref="FLPrintDocument"/>.
    /// </summary>
    public FLPrintDocument()
      : base()
    {
      this.ListParts = new List<FLPrinting.PrintParts.PrintPart>();
      this.PrintContext = new FLPrinting.PrintParts.FLPrintContext();
      // BeginPrint resets all per-job state, so the same instance can be printed several times.
      this.BeginPrint += FLPrintDocument_BeginPrint;
      this.PrintPage += FLPrintDocument_PrintPage;
      this.EndPrint += FLPrintDocument_EndPrint;
      this.DocumentName = "Fragebogen (Elsarix Software)";
    }
    #endregion //Konstruktor
    #region Events

    /// <summary>
    /// Handles the BeginPrint event of the FLPrintDocument control.
    /// </summary>
    private void FLPrintDocument_BeginPrint(object sender, PrintEventArgs e)
    {
      if (e.Cancel)
        return;
      this.PrintContext.PageNum = 0;
      m_listCounter = 0;
      // The snapshot is taken before any card page changes Selection, and EndPrint writes it back.
      m_originalPrintPartSelection = this.PrintContext.Selection;
      // alle Parts raussuchen die Fragen sind
      m_listPartsFragen = this.ListParts.FindAll(part => part is FLPrinting.PrintParts.PrintPartFrage || part is FLPrinting.PrintParts.PrintPartVokabel);
      // alle Fragen zurücksetzen
      m_listPartsFragen.ForEach(part => part.Reset(this.PrintContext));
      // Card printing always starts with a front (question) page.
      m_karteikartenSeite = eKarteikartenSeite.Aufgabe;
    }

    /// <summary>
    /// Prints parts from m_listCounter on until one does not fit or all are done; the counter stays
    /// on the unfinished part for the next page.
    /// </summary>
    private void PrintPageAsText(PrintPageEventArgs e)
    {
      if (this.FootAndHeader != null)
      {
        // means FooterOnly maybe with header
        var footHeight = this.FootAndHeader.GetHeight(PrintContext);
        var listFrageHeight = ListParts[m_listCounter].GetHeight(PrintContext);
        // The header and footer are printed when the part cannot fit on any page anyway, or when
        // it fits together with them, unless the part reports itself as full size.
        if ((listFrageHeight > PrintContext.MarginBounds.Height ||
            listFrageHeight + footHeight <= PrintContext.MarginBounds.Height) && ListParts[m_listCounter].IsReportedFullSize == false)
        {
          this.FootAndHeader.Print(PrintContext);
        }
      }


      // A part that returns more data keeps the same index, so the loop measures and prints it
      // again with the updated context.
      while (m_listCounter < ListParts.Count && !e.Cancel)
      {
        float listFrageHeight = ListParts[m_listCounter].GetHeight(PrintContext);
        // Fits into the current working rectangle, so print as much of the part as the page
        // allows.
        if (listFrageHeight <= PrintContext.WorkingRectangle.Height)
        {
          // Frage Drucken je nach dem was noch auf die Seite passt, auf die sie gedruckt werden muss
          bool bMoreData;
          ListParts[m_listCounter].Print(PrintContext, out bMoreData);
          if (!bMoreData)
          {
            m_listCounter++;
          }
        }
        else if (listFrageHeight > PrintContext.MarginBounds.Height)
        {
          // Taller than a whole page between the margins, so another page would not help; the job
          // ends here because HasMorePages stays false.
          CommonLib.Generics.NewMessageBox.Show("Die Seitengröße ist nicht ausreichend, bitte ändern Sie Ihre Seitengröße, Schrift oder Seitenränder!", "Einstellungen", MessageBoxIcon.Warning);
          return;
        }
        else
        {
          // Fits on an empty page but not in the space left, so it moves to the next page.
          e.HasMorePages = true;
          return;
        }
      }
    }

    /// <summary>
    /// Splits the margin bounds evenly: 650 x 900 with 2 columns and 3 rows gives cells of 325 x
    /// 300.
    /// </summary>
    private SizeF GetKarteiKartenSize(PrintPageEventArgs e)
    {
      return new SizeF((float)e.MarginBounds.Width / PrintContext.KarteikartenSpalten,
                      (float)e.MarginBounds.Height / PrintContext.KarteikartenZeilen);
    }

    private void PrintKarteikartenRahmen(PrintPageEventArgs e)
    {
      SizeF karteiKartenSize = GetKarteiKartenSize(e);
      // Uses <= so there are rows + 1 lines; with 3 rows of 300, the lines lie at Top, +300, +600
      // and +900, which closes the grid on both edges.
      for (int z = 0; z <= PrintContext.KarteikartenZeilen; z++)
      {
        e.Graphics.DrawLine(PrintContext.KarteikartenKastenPen
                            , e.MarginBounds.Left, e.MarginBounds.Top + (z * karteiKartenSize.Height)
                            , e.MarginBounds.Left + e.MarginBounds.Width, e.MarginBounds.Top + (z * karteiKartenSize.Height));
      }
      for (int s = 0; s <= PrintContext.KarteikartenSpalten; s++)
      {
        e.Graphics.DrawLine(PrintContext.KarteikartenKastenPen
                            , e.MarginBounds.Left + (s * karteiKartenSize.Width), e.MarginBounds.Top
                            , e.MarginBounds.Left + (s * karteiKartenSize.Width), e.MarginBounds.Top + e.MarginBounds.Height);
      }
    }

    /// <summary>
    /// Precondition: m_listCounter must index an existing question, because the current question is
    /// reset at the end; both callers check this first.
    /// </summary>
    private void AdjustWorkingRectangle(PrintPageEventArgs e, int a_spalte, int a_zeile)
    {
      var karteiKartenSize = GetKarteiKartenSize(e);
      // With left and top at 100 and cells of 325 x 300, column 1 and row 2 give a rectangle at
      // (425, 700) sized 325 x 300; fractions are cut off by the int casts.
      this.PrintContext.WorkingRectangle = new Rectangle((int)(e.MarginBounds.Left + (karteiKartenSize.Width * a_spalte)), (int)(e.MarginBounds.Top + (karteiKartenSize.Height * a_zeile)), (int)karteiKartenSize.Width, (int)karteiKartenSize.Height);

      // Anpassen der Selection des PrintContexts
      var actualSelection = this.m_originalPrintPartSelection;

      // Fragenkarte soll gedruckt werden
      if (this.m_karteikartenSeite == eKarteikartenSeite.Aufgabe)
      {
        // The front side shows the question without its solution.
        RemoveFlagIfSet(ref actualSelection, FLPrinting.PrintParts.ePrintPartSelection.Loesung);
      }
      // Antwortkarte soll gedruckt werden
      else
      {
        // The back side drops the question text and forces both the solution and the
        // no-multiple-choice flag, whatever the caller selected.
        RemoveFlagIfSet(ref actualSelection, FLPrinting.PrintParts.ePrintPartSelection.Aufgaben);
        // um die Vokabel-Aufgaben bei Weglassen der Lösungen auch auf der Frage-Karte zu drucken, hier zwangsweise lösungen hinzufügen
        actualSelection |= FLPrinting.PrintParts.ePrintPartSelection.Loesung;
        // um irgendwelche MPC-Aufgaben dann auch auf der Frage-Karte zu drucken, hier entsprechend die Auswahl entfernen (ansonsten wurden die nur auf einer Karteikarten-seite gedruckt!)
        actualSelection |= FLPrinting.PrintParts.ePrintPartSelection.KeineMpcAuswahl;
      }
      // The Reset call below must come after this assignment, so the question is measured with
      // this side's rectangle and selection.
      this.PrintContext.Selection = actualSelection;
      // zurücksetzen der Frage um neue Größe + Stand, nach Anpassung auszurechnen
      m_listPartsFragen[m_listCounter].Reset(this.PrintContext);
    }

    /// <summary>
    /// removes the given <paramref name="flag" /> if set in the <paramref name="selection" />.
    /// </summary>
    /// <param name="selection">The selection.</param>
    /// <param name="flag">The flag.</param>
    private void RemoveFlagIfSet(ref FLPrinting.PrintParts.ePrintPartSelection selection, FLPrinting.PrintParts.ePrintPartSelection flag)
    {
      // XOR clears the flag here only because it is applied when the flag's bits are present.
      if ((selection & flag) != 0)
        selection = selection ^ flag;
    }

    /// <summary>
    /// Either returns true or throws SizeToSmallForSettingsException, which
    /// FLPrintDocument_PrintPage catches to show its message and stop the job.
    /// </summary>
    private bool CheckSizeOfActualKarteikastenFrage(PrintPageEventArgs e)
    {
      // prüfen ob KarteikartenKastenFrage passt
      float fragenHeight = 0F;
      float actualHeight = 0F;
      bool bMoreData = false;
      // Steps through the current question piece by piece and adds up the heights; it stops early
      // once a single piece reaches the card height.
      do
      {
        actualHeight = m_listPartsFragen[m_listCounter].GetHeightOfActualPartAndMoveForward(PrintContext, out bMoreData);
        fragenHeight += actualHeight;
      } while (bMoreData && actualHeight < m_karteiKartenSize.Height);
      // Measuring moved the question forward, so it is rewound here before it is printed from its
      // start.
      this.m_listPartsFragen[m_listCounter].Reset(PrintContext);
      // Fails when the whole question, or the last measured piece on its own, is taller than one
      // card cell.
      if (fragenHeight > m_karteiKartenSize.Height || actualHeight > m_karteiKartenSize.Height)
      {
        throw new SizeToSmallForSettingsException();
      }
      return true;
    }

    /// <summary>
    /// Prints a karteikarte frage seite.
    /// </summary>
    /// <param name="e">The <see cref="System.Drawing.Printing.PrintPageEventArgs"/> instance containing the event data.</param>
    /// <returns>Anzahl an gedruckte KarteiKarten</returns>
    private int PrintKarteikarteFragenSeite(PrintPageEventArgs e)
    {
      // Counts the cards on this page so that PrintAsKarteikarte can move the index back by that
      // number before the answer page.
      int nKarteikartenAmWerkeln = 0;

      if (this.PrintContext.KarteikartenSchneidemarken == true)
      {
        this.PrintKarteikartenRahmen(e);
      }

      for (int zeile = 0; zeile < PrintContext.KarteikartenZeilen; zeile++)
      {
        for (int spalte = 0; spalte < PrintContext.KarteikartenSpalten; spalte++)
        {
          // noch fragen drin
          if (this.m_listCounter >= this.m_listPartsFragen.Count)
            return nKarteikartenAmWerkeln;

          // Pagegrenzen anpassen; first, so the size check measures in this card's cell with
          // this side's selection
          this.AdjustWorkingRectangle(e, spalte, zeile);
          // The size check throws instead of returning false, so the else branch is the normal
          // path.
          if (!CheckSizeOfActualKarteikastenFrage(e))
          {
            return 0;
          }
          else
          {
            // und jetzt drucken
            bool bMoreData = false;
            // A question is printed completely into its own cell, over as many calls as it needs.
            do
            {
              this.m_listPartsFragen[this.m_listCounter].Print(PrintContext, out bMoreData);
            } while (bMoreData);
            nKarteikartenAmWerkeln += 1;
            this.m_listCounter++;
          }
        }// for spalte
      }// for zeile
      return nKarteikartenAmWerkeln;
    }

    /// <summary>
    /// Prints a karteikarte answer seite.
    /// </summary>
    /// <param name="e">The <see cref="System.Drawing.Printing.PrintPageEventArgs"/> instance containing the event data.</param>
    /// <returns>Anzahl an gedruckte KarteiKarten</returns>
    private int PrintKarteikarteAntwortSeite(PrintPageEventArgs e)
    {
      int nKarteikartenAmWerkeln = 0;

      if (this.PrintContext.KarteikartenSchneidemarken == true)
      {
        this.PrintKarteikartenRahmen(e);
      }

      for (int zeile = 0; zeile < PrintContext.KarteikartenZeilen; zeile++)
      {
        // Columns run from right to left, mirroring the front page, so each answer lands behind
        // its question when the sheet is turned over its long side.
        for (int spalte = this.PrintContext.KarteikartenSpalten - 1; spalte >= 0; spalte--)
        {
          // noch fragen drin
          if (this.m_listCounter >= this.m_listPartsFragen.Count)
            return nKarteikartenAmWerkeln;

          // Pagegrenzen anpassen; first, so the size check measures in this card's cell with
          // this side's selection
          this.AdjustWorkingRectangle(e, spalte, zeile);
          if (!CheckSizeOfActualKarteikastenFrage(e))
          {
            return nKarteikartenAmWerkeln;
          }
          else
          {
            // und jetzt drucken
            this.m_listPartsFragen[this.m_listCounter].Print(PrintContext);
            // The index moves past the question; on duplex and preview runs the next page is a
            // front page again.
            nKarteikartenAmWerkeln += 1;
            this.m_listCounter++;
          }
        }// for spalte
      }// for zeile

      return nKarteikartenAmWerkeln;
    }

    private bool CheckKarteikartenAnzahlAndShowMessage()
    {
      bool checkOk = true;
      // Zero or negative rows or columns would give no cells and a division by zero in
      // GetKarteiKartenSize, so printing is refused.
      if ((PrintContext.KarteikartenSpalten * PrintContext.KarteikartenZeilen) <= 0)
      {
        CommonLib.Generics.NewMessageBox.Show("Es muss mindestens eine Karteikarte pro Seite vorhanden sein, um drucken zu können."
                              , "Karteikartendruck"
                              , MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        checkOk = false;
      }
      return checkOk;
    }

    private void PrintAsKarteikarte(PrintPageEventArgs e)
    {
      if (!CheckKarteikartenAnzahlAndShowMessage())
        return;

      // Card content is always laid out vertically, whatever the context held before.
      this.PrintContext.FragenOrientation = PrintParts.eFragenOrientation.Vertical;

      // Set before any cell is checked, because CheckSizeOfActualKarteikastenFrage compares
      // against this field.
      this.m_karteiKartenSize = GetKarteiKartenSize(e);

      // The preview counts as duplex, so it shows front and back pages one after another.
      if (IsDuplex() || this.PrintController.IsPreview)
      {
        if (this.m_karteikartenSeite == eKarteikartenSeite.Aufgabe)
        {
          int nFragenAmWerkeln = PrintKarteikarteFragenSeite(e);
          // Rewinds to the first question on this page, so the following answer page covers the
          // same questions: with 6 cells and 8 questions, page 1 holds fronts 0–5, page 2 answers
          // 0–5, page 3 fronts 6–7 and page 4 answers 6–7.
          this.m_listCounter -= nFragenAmWerkeln;

          this.m_karteikartenSeite = eKarteikartenSeite.Loesung;
          // A front page is always followed by its answer page.
          e.HasMorePages = true;
        }
        else
        {
          PrintKarteikarteAntwortSeite(e);
          this.m_karteikartenSeite = eKarteikartenSeite.Aufgabe;
          // The job ends only after an answer page that used up the last question.
          e.HasMorePages = (this.m_listCounter < this.m_listPartsFragen.Count);
        }
      }
      else // no Duplex Printer
      {
        // Simplex: one run prints only front pages and a later PrintKarteikartenLoesung run prints
        // only back pages, each walking all questions from the start.
        if (!m_printKarteikartenLoesung)
        {
          this.m_karteikartenSeite = eKarteikartenSeite.Aufgabe;
          PrintKarteikarteFragenSeite(e);
          // Tells the caller that the stack must be turned and that PrintKarteikartenLoesung must
          // be called.
          this.TurnPageMessageRequiredAndPrintAgain = true;
        }
        else
        {
          this.m_karteikartenSeite = eKarteikartenSeite.Loesung;
          PrintKarteikarteAntwortSeite(e);
        }
        e.HasMorePages = (this.m_listCounter < this.m_listPartsFragen.Count);
      }
    }
    private bool IsDuplex()
    {
      // Any setting other than Simplex counts as duplex, including Duplex.Default.
      return !(this.PrinterSettings.Duplex == Duplex.Simplex);
    }

    /// <summary>
    /// Printing the Page with auto-Stop, for Data not fitting on one page
    /// </summary>
    private void FLPrintDocument_PrintPage(object sender, PrintPageEventArgs e)
    {
      if (e.Cancel)
        return;
      try
      {
        // PageNum is incremented before anything is printed, so the first page is 1 after the
        // reset in BeginPrint.
        this.PrintContext.PageNum++;
        this.PrintContext.SetDataForNewPage(e);
        // The mode is decided again on every page by the Karteikarte flag.
        if ((this.PrintContext.Selection & PrintParts.ePrintPartSelection.Karteikarte) == 0)
        {
          PrintPageAsText(e);
        }
        else
        {
          PrintAsKarteikarte(e);
        }
      }
      catch (SizeToSmallForSettingsException ex)
      {
        CommonLib.Generics.NewMessageBox.Show(ex.Message, "Druck", MessageBoxIcon.Asterisk);
        // Every caught error ends the job after its message instead of rethrowing into the print
        // controller.
        e.HasMorePages = false;
        return;
      }
      catch (OutOfMemoryException)
      {
        CommonLib.Generics.NewMessageBox.Show("Leider ist Ihr Speicher nicht ausreichend. Bitte drucken Sie die Fragenzusammenstellungen in mehreren Teilen aus.", "Druck", MessageBoxIcon.Asterisk);
        e.HasMorePages = false;
        return;
      }
      catch (Exception ex)
      {
        CommonLib.Generics.NewMessageBox.Show("Unbekannter Fehler beim Drucken " + ex.Message, "Druck", MessageBoxIcon.Asterisk);
        e.HasMorePages = false;
        return;
      }
    }

    private void FLPrintDocument_EndPrint(object a_sender, PrintEventArgs a_e)
    {
      // Card pages overwrite the selection per side; the next run starts from the caller's again.
      this.PrintContext.Selection = m_originalPrintPartSelection;
    }
    #endregion // Events

    #region Public functions

    /// <summary>
    /// This hides PrintDocument.Print rather than overriding it, so the flag resets run only when
    /// the call goes through an FLPrintDocument reference.
    /// </summary>
    public void Print()
    {
      this.m_printKarteikartenLoesung = false;
      this.TurnPageMessageRequiredAndPrintAgain = false;
      base.Print();
    }

    /// <summary>
    /// Second pass for simplex card printing, started after the caller has seen
    /// TurnPageMessageRequiredAndPrintAgain.
    /// </summary>
    internal void PrintKarteikartenLoesung()
    {
      this.m_printKarteikartenLoesung = true;
      this.TurnPageMessageRequiredAndPrintAgain = false;
      base.Print();
    }

    /// <summary>
    /// Set to true by every front page of a simplex card run and cleared at the start of both print
    /// methods.
    /// </summary>
    internal bool TurnPageMessageRequiredAndPrintAgain
    {
      get;
      private set;
    }

    #endregion// Public functions
  }
  #endregion // FLPrintDocument
}
