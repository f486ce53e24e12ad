using System.Drawing.Printing;

namespace FLPrinting
{
  public class PrintDocumentCorrectedMargin : System.Drawing.Printing.PrintDocument
  {
    private Margins m_originMargins;

    /// <summary>
    /// Moves the margins by the printer's hard margins, in opposite directions for preview and for
    /// printing, so that preview and paper place content the same way. The original margins are
    /// restored in OnEndPrint.
    /// </summary>
    protected override void OnBeginPrint(PrintEventArgs e)
    {
      m_originMargins = this.DefaultPageSettings.Margins;

      int widthToAdd = (int)this.DefaultPageSettings.HardMarginX;
      int heightToAdd = (int)this.DefaultPageSettings.HardMarginY;

      if (OriginAtMargins)
      {
        /* nur für PrintPreview
         * 
         * ABER um 1:1 Drucken zu können, muss man den PrintPreview Origin wieder auf den normalen Printing Origin
         * zurück setzen, was wir wiederum falsch machen :-( 
         * 
         * Schritt aber drin lassen, um bei zukünftigen Schritten den Sinn vom OriginAtMargins zu verstehen
         *
         */
        if (PrintController.IsPreview)
        {
          // Margins are clamped at zero; a hard margin larger than the page margin therefore
          // shifts the content less than the hard margin.
          DefaultPageSettings.Margins = new Margins(
            GetZeroOrPositive(m_originMargins.Left + widthToAdd),
            GetZeroOrPositive(m_originMargins.Right - widthToAdd),
            GetZeroOrPositive(m_originMargins.Top + heightToAdd),
            GetZeroOrPositive(m_originMargins.Bottom - heightToAdd));
        }
      }
      else
      {
        /* nur für Printing !
         *
         * SEHR komisch, das man den Origin verschieben muss, ABER wenn man 1:1 Drucken will,
         * wie eingestellt, muss man PrintPreview sagen, das der Origin an den Ränder ist. Wer denkt sich
         * denn so etwas aus?? Wenn, da man das 1:1 Easy-Drucken soll, und transparent vom Papier her arbeiten will,
         * dann schmeisst einformal den Margin-Drucken ein die Tonne?!
         * 
         */
        if (!PrintController.IsPreview)
        {
          DefaultPageSettings.Margins = new Margins(
            GetZeroOrPositive(m_originMargins.Left - widthToAdd),
            GetZeroOrPositive(m_originMargins.Right + widthToAdd),
            GetZeroOrPositive(m_originMargins.Top - heightToAdd),
            GetZeroOrPositive(m_originMargins.Bottom + heightToAdd));

        }
      }

      base.OnBeginPrint(e);
    }

    private int GetZeroOrPositive(int a_value)
    {
      return (a_value >= 0) ? a_value : 0;
    }

    protected override void OnEndPrint(PrintEventArgs e)
    {
      // Restores the margins so that repeated print runs do not add the correction again.
      DefaultPageSettings.Margins = m_originMargins;
      base.OnEndPrint(e);
    }
  }
}
