/*
 * Turns a question catalogue into print parts and hands them to the print window. SetFragenkatalog
 * calls CreateFragenList, which gives vocabulary entries a vocabulary part and every other
 * question a numbered question part. A question part's answers come from the multiple-choice
 * suggestions or, failing those, from the sample answer. The header part is built separately and
 * passed alongside the list.
 */
using System;
using System.Collections.Generic;
using Dortetia.Common.Fragen;
using Dortetia.Common.Helper;
using Dortetia.FragenControls.FragenData;

namespace FLPrinting
{
  public static class PrintFactory
  {
    /// <summary>
    /// Builds the list in print order: title, fill data, one part per question, then the smiley.
    /// The header and footer part is kept apart from the list.
    /// </summary>
    private static void CreateFragenList(FragenKatalog aFragenkatalog, out List<PrintParts.PrintPart> aListPrintParts, out PrintParts.PrintPart aFootAndHeader)
    {
      aListPrintParts = new List<PrintParts.PrintPart>();
      aFootAndHeader = CreateFootAndHeader();
      aListPrintParts.Add(CreateTitle(aFragenkatalog));
      aListPrintParts.Add(new PrintParts.PrintPartFillData());
      int nFrageNummer = 1;
      // The question type picks the part; every type other than FT_Vokabeln becomes a numbered
      // question.
      foreach (Dortetia.Common.Fragen.IFrageBase frage in aFragenkatalog.AlleFragen)
      {
        PrintParts.PrintPart printPart;
        switch (frage.Fragentyp)
        {
          case DorteTia.Auswahldefinition.eFragentyp.FT_Vokabeln:
            {
              printPart = CreateVokabel(frage, aFragenkatalog);
              break;
            }
          default:
            {
              printPart = CreateFrage(nFrageNummer, frage);
              break;
            }

        }
        aListPrintParts.Add(printPart);
        // The number counts vocabulary entries too, so numbered questions can have gaps.
        nFrageNummer++;
      }
      aListPrintParts.Add(new PrintParts.PrintPartSmiley());
    }

    private static FLPrinting.PrintParts.PrintPartTitle CreateTitle(FragenKatalog fragenkatalog)
    {
      // A time of 0 or less leaves the time text empty, which PrintPartTitle skips; e.g. 45 gives
      // "45 Minuten".
      int nZeit = fragenkatalog.ZeitOriginal;
      string sZeit = nZeit > 0 ? string.Format("{0} Minuten", nZeit) : string.Empty;
      // A missing title falls back to Fragebogen.
      string sTitle = string.IsNullOrEmpty(fragenkatalog.Titel) ? "Fragebogen" : fragenkatalog.Titel;
      string starthinweis = string.Empty;
      // Sub-title and start note are joined into one introduction text, the sub-title first on its
      // own line.
      if (!string.IsNullOrEmpty(fragenkatalog.UnterTitel))
        starthinweis += fragenkatalog.UnterTitel + Environment.NewLine;
      if (!string.IsNullOrEmpty(fragenkatalog.Starthinweis))
        starthinweis += fragenkatalog.Starthinweis;
      return new FLPrinting.PrintParts.PrintPartTitle(sTitle, starthinweis, sZeit);
    }

    private static FLPrinting.PrintParts.PrintPartFrage CreateFrage(int a_laufendeNr, Dortetia.Common.Fragen.IFrageBase a_frage)
    {
      List<PrintParts.PrintPartFrage.MPCAntwort> listAntwort = new List<FLPrinting.PrintParts.PrintPartFrage.MPCAntwort>();
      // Only FrageMultipleChoice supplies suggestions; any other type leaves the list empty here.
      var frageMpc = a_frage as Dortetia.FragenControls.FragenData.FrageMultipleChoice;
      if (frageMpc != null)
      {
        foreach (Dortetia.Common.Fragen.AntwortVorschlag antwortVorschlag in frageMpc.AntwortVorschlagsListe)
        {
          // MPC answers get an empty order symbol.
          AddAntwortToList(listAntwort, "", antwortVorschlag.AnswerText, antwortVorschlag.IsValidAnswer, antwortVorschlag.AnswerPicture);
        }
      }
      System.Data.DataRow drFrage = a_frage.DataRow;
      // Questions without multiple-choice answers print the sample answer, marked as correct; when
      // that is empty, no answer is added.
      if (listAntwort.Count == 0)
      {
        AddAntwortToList(listAntwort, string.Empty, drFrage.GetDataAsString("Musterantwort"), true, null);
      }
      // The running number is formatted with the invariant culture, so it prints the same whatever
      // the current culture is.
      return new FLPrinting.PrintParts.PrintPartFrage(a_laufendeNr.ToString(System.Globalization.CultureInfo.InvariantCulture), a_frage, listAntwort);
    }

    private static PrintParts.PrintPartVokabel CreateVokabel(IFrageBase a_frage, FragenKatalog a_fragenkatalog)
    {
      // Vocabulary parts follow the query direction stored in the catalogue's selection.
      return new FLPrinting.PrintParts.PrintPartVokabel(a_frage.DataRow, a_fragenkatalog.AuswertungsStand.Fragendefinition.AbfrageRichtung);
    }

    private static PrintParts.PrintPartFootHeader CreateFootAndHeader()
    {
      return new FLPrinting.PrintParts.PrintPartFootHeader(CommonLib.Shared.DiagnosticInfo.ProductTitleByDesign);
    }

    /// <summary>
    /// bildAntwort may be null; a picture counts only if its file path is set.
    /// </summary>
    private static void AddAntwortToList(List<PrintParts.PrintPartFrage.MPCAntwort> antwortliste, string orderSymbol, string antwort, bool istRichtig, Dortetia.Common.BildInfo bildAntwort)
    {
      // Answers with neither text nor a picture file are dropped.
      if (string.IsNullOrEmpty(antwort) == false || (bildAntwort != null && string.IsNullOrEmpty(bildAntwort.Datei.FilePath) == false))
        antwortliste.Add(new PrintParts.PrintPartFrage.MPCAntwort(orderSymbol, antwort, istRichtig, bildAntwort));
    }

    public static void SetFragenkatalog(WindowPrinting a_window, FragenKatalog a_fragenkatalog)
    {
      List<FLPrinting.PrintParts.PrintPart> listAllPartsToPrint;
      FLPrinting.PrintParts.PrintPart footAndHeader;
      CreateFragenList(a_fragenkatalog, out listAllPartsToPrint, out footAndHeader);
      a_window.SetPrintContent(footAndHeader, listAllPartsToPrint);
    }
  }
}
