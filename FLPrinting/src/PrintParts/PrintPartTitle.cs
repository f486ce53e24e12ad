/*
 * Prints the sheet title at one and a half times the question-header size in bold, then the time
 * limit if one was given, then the introduction when Einleitung is selected. Each text is placed
 * below the height drawn so far, and the total plus one line spacing is returned.
 */
using System.Drawing;

namespace FLPrinting.PrintParts
{
    /// <summary>
    /// The sheet's title in large bold type and its time limit; the introduction (sub-title and
    /// start note) only with Einleitung.
    /// </summary>
    internal class PrintPartTitle : PrintPart
    {
        private readonly string m_title;
        private readonly string m_starthinweis;
        private readonly string m_zeit;

        public PrintPartTitle(string title, string starthinweis, string zeit)
        {
            m_title = title;
            m_starthinweis = starthinweis;
            m_zeit = zeit;
        }

        protected override float DoPrint(FLPrintContext ctx, bool isPrinting, out bool moreListParts)
        {
            moreListParts = false;
            float height;
            // The enlarged font is created on every call and disposed right after the title is
            // drawn or measured.
            using (var font = new Font(ctx.FontHeaderFragen.FontFamily, ctx.FontHeaderFragen.Size * 1.5f, FontStyle.Bold))
            {
                height = DrawText(ctx, m_title, font, 0, isPrinting);
            }
            if (!string.IsNullOrEmpty(m_zeit))
            {
                // Passing the height so far as the offset places each text below the previous one,
                // and the height each call returns is added to it.
                height += DrawText(ctx, "Bearbeitungszeit: " + m_zeit, ctx.FontStandard, height, isPrinting);
            }
            if ((ctx.Selection & ePrintPartSelection.Einleitung) != 0)
            {
                height += DrawText(ctx, m_starthinweis, ctx.FontStandard, height, isPrinting);
            }
            return height + ctx.GetAbstandY();
        }
    }
}
