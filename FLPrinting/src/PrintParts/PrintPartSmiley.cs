/*
 * Draws a smiling face centred across the page when the Smiley option is selected, and reserves
 * its height in measuring passes as well.
 */
using System.Drawing;

namespace FLPrinting.PrintParts
{
    /// <summary>
    /// A smiling face three lines high in the middle of the page, with Smiley.
    /// </summary>
    internal class PrintPartSmiley : PrintPart
    {
        protected override bool IsEnabled(FLPrintContext ctx)
        {
            return (ctx.Selection & ePrintPartSelection.Smiley) != 0;
        }

        protected override float DoPrint(FLPrintContext ctx, bool isPrinting, out bool moreListParts)
        {
            moreListParts = false;
            // The face is three line spacings across; with a spacing of 20 it is 60 wide, its eyes
            // are 6 wide at 30 % and 60 %, and the part reserves 80 units including the spacing
            // above it.
            float size = ctx.GetAbstandY() * 3;
            if (isPrinting)
            {
                var g = ctx.Graphics;
                float x = ctx.WorkingRectangle.X + (ctx.WorkingRectangle.Width - size) / 2;
                float y = ctx.WorkingRectangle.Y + ctx.GetAbstandY();
                g.DrawEllipse(Pens.Black, x, y, size, size);
                g.FillEllipse(Brushes.Black, x + size * 0.3f, y + size * 0.3f, size * 0.1f, size * 0.1f);
                g.FillEllipse(Brushes.Black, x + size * 0.6f, y + size * 0.3f, size * 0.1f, size * 0.1f);
                // GDI+ angles run clockwise from the x axis, so the arc from 20 through 160
                // degrees follows the lower edge and forms the smile.
                g.DrawArc(Pens.Black, x + size * 0.25f, y + size * 0.4f, size * 0.5f, size * 0.35f, 20, 140);
            }
            return size + ctx.GetAbstandY();
        }
    }
}
