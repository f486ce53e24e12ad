/*
 * Prints lines for the name and the date when the PersDaten option is selected. DoPrint returns
 * the same height, 2.5 line spacings, whether or not it draws, so a measuring pass reserves
 * exactly the space that printing uses.
 */
using System.Drawing;

namespace FLPrinting.PrintParts
{
    /// <summary>
    /// Lines to fill in name and date, with PersDaten.
    /// </summary>
    internal class PrintPartFillData : PrintPart
    {
        protected override bool IsEnabled(FLPrintContext ctx)
        {
            return (ctx.Selection & ePrintPartSelection.PersDaten) != 0;
        }

        protected override float DoPrint(FLPrintContext ctx, bool isPrinting, out bool moreListParts)
        {
            moreListParts = false;
            float zeile = ctx.GetAbstandY();
            if (isPrinting)
            {
                var rect = ctx.WorkingRectangle;
                float linieY = rect.Y + zeile * 1.5f;
                // The date label starts at 65 % of the width; the name line ends one line spacing
                // before it, and each line starts three spacings after its own label.
                float datumX = rect.X + ctx.GetWidthPercent(65);
                ctx.Graphics.DrawString("Name:", ctx.FontStandard, Brushes.Black, rect.X, rect.Y + zeile * 0.5f);
                ctx.Graphics.DrawLine(Pens.Black, rect.X + zeile * 3, linieY, datumX - zeile, linieY);
                ctx.Graphics.DrawString("Datum:", ctx.FontStandard, Brushes.Black, datumX, rect.Y + zeile * 0.5f);
                ctx.Graphics.DrawLine(Pens.Black, datumX + zeile * 3, linieY, rect.Right, linieY);
            }
            // With a line spacing of 20 the part takes 50 units: labels at 10, lines at 30.
            return zeile * 2.5f;
        }
    }
}
