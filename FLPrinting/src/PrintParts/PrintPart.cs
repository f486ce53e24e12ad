using System;
using System.Drawing;
using FLPrinting.FormattedPrinting;

namespace FLPrinting.PrintParts
{
    /// <summary>
    /// One block of a printed sheet. DoPrint draws (or with isPrinting false only measures) the
    /// block at the top of ctx.WorkingRectangle; Print then takes the printed height off the top,
    /// so the next block starts below it. A block made of several pieces reports moreListParts
    /// until its last piece is done.
    /// </summary>
    internal abstract class PrintPart
    {
        internal virtual bool IsReportedFullSize
        {
            get { return false; }
        }

        protected virtual bool IsEnabled(FLPrintContext ctx)
        {
            return true;
        }

        public virtual float GetHeight(FLPrintContext ctx)
        {
            bool moreListParts;
            return IsEnabled(ctx) ? DoPrint(ctx, false, out moreListParts) : 0;
        }

        public virtual float GetHeightOfActualPartAndMoveForward(FLPrintContext ctx, out bool moreListParts)
        {
            moreListParts = false;
            return IsEnabled(ctx) ? DoPrint(ctx, false, out moreListParts) : 0;
        }

        protected abstract float DoPrint(FLPrintContext ctx, bool isPrinting, out bool moreListParts);

        public virtual void Reset(FLPrintContext ctx)
        {
            ResetPartsCounter();
        }

        public virtual void ResetPartsCounter()
        {
        }

        /// <summary>
        /// Prints a text over the working width, offsetY below the top, and returns its height.
        /// </summary>
        protected static float DrawText(FLPrintContext ctx, string text, Font font, float offsetY, bool isPrinting)
        {
            var rect = ctx.WorkingRectangle;
            return FormattedTextPrinter.DrawFormattedString(ctx.Graphics, text, font, Brushes.Black,
                new Rectangle(rect.X, rect.Y + (int)offsetY, rect.Width, rect.Height - (int)offsetY), isPrinting);
        }

        /// <summary>
        /// Prints the next piece and moves the working rectangle below it.
        /// </summary>
        public void Print(FLPrintContext ctx, out bool moreData)
        {
            moreData = false;
            if (!IsEnabled(ctx))
            {
                return;
            }
            int height = (int)Math.Ceiling(DoPrint(ctx, true, out moreData));
            var rect = ctx.WorkingRectangle;
            ctx.WorkingRectangle = new Rectangle(rect.X, rect.Y + height, rect.Width, rect.Height - height);
        }

        /// <summary>
        /// Prints all remaining pieces.
        /// </summary>
        public void Print(FLPrintContext ctx)
        {
            bool moreData;
            do
            {
                Print(ctx, out moreData);
            } while (moreData);
        }
    }
}
