/*
 * Prints the page head: the product title on the left, the page number right-aligned and a grey
 * rule under them. Its height is the appendix font's line height plus half a line spacing,
 * returned whether or not it draws.
 */
using System.Drawing;

namespace FLPrinting.PrintParts
{
    /// <summary>
    /// The head line of each page: the product title on the left, the page number on the right,
    /// a rule below.
    /// </summary>
    internal class PrintPartFootHeader : PrintPart
    {
        private readonly string m_productTitle;

        public PrintPartFootHeader(string productTitle)
        {
            // A null title becomes empty, so DrawString always gets text.
            m_productTitle = productTitle ?? string.Empty;
        }

        protected override float DoPrint(FLPrintContext ctx, bool isPrinting, out bool moreListParts)
        {
            moreListParts = false;
            float height = ctx.FontAnhang.GetHeight(ctx.Graphics);
            if (isPrinting)
            {
                var rect = ctx.WorkingRectangle;
                string seite = "Seite " + ctx.PageNum;
                float seiteBreite = ctx.Graphics.MeasureString(seite, ctx.FontAnhang).Width;
                ctx.Graphics.DrawString(m_productTitle, ctx.FontAnhang, Brushes.Black, rect.X, rect.Y);
                // The measured width puts the page text's right edge on the right margin; e.g. a
                // width of 40 in a rectangle ending at 500 starts it at 460.
                ctx.Graphics.DrawString(seite, ctx.FontAnhang, Brushes.Black, rect.Right - seiteBreite, rect.Y);
                ctx.Graphics.DrawLine(Pens.Gray, rect.X, rect.Y + height, rect.Right, rect.Y + height);
            }
            return height + ctx.GetAbstandY() / 2;
        }
    }
}
