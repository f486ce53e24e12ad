using System;
using System.Drawing;
using System.IO;
using Dortetia.Common;

namespace FLPrinting.PrintParts
{
    /// <summary>
    /// Reads the selection and draws pictures and answer boxes. Images are drawn at
    /// WorkingRectangle plus the offsets; with isPrinting false they are only measured.
    /// </summary>
    internal static class PrintTools
    {
        public static bool IsAufgabeEnabled(FLPrintContext ctx)
        {
            return (ctx.Selection & ePrintPartSelection.Aufgaben) != 0;
        }

        public static bool IsLoesungEnabled(FLPrintContext ctx)
        {
            return (ctx.Selection & ePrintPartSelection.Loesung) != 0;
        }

        /// <summary>
        /// Wrong options are printed where no solution is shown, otherwise only on request.
        /// </summary>
        public static bool IsFalschantwortEnabled(FLPrintContext ctx)
        {
            return (ctx.Selection & ePrintPartSelection.Falschantworten) != 0 || !IsLoesungEnabled(ctx);
        }

        public static bool IsAufgabeOhneMpcAuswahl(FLPrintContext ctx)
        {
            return (ctx.Selection & ePrintPartSelection.KeineMpcAuswahl) != 0;
        }

        /// <summary>
        /// Map pictures of the task and of the solution are printed in full size on request.
        /// </summary>
        public static bool IsFullsizeImage(FLPrintContext ctx, BildInfo bild)
        {
            return bild != null && ((bild.Typ == BildInfoTyp.KartenaufgabenBild && ctx.PrintKarteFullsize)
                || (bild.Typ == BildInfoTyp.KartenantwortBild && ctx.PrintKartenLoesungFullsize));
        }

        /// <summary>
        /// Scales the picture to ImgHeightRows lines (narrower if the width is short), adds its
        /// width to offsetX and returns its height; without a picture file it returns 0.
        /// </summary>
        public static float PrintImage(FLPrintContext ctx, BildInfo bild, bool isPrinting, ref float offsetX, ref float offsetY)
        {
            if (bild == null || !File.Exists(bild.Datei.FilePath))
            {
                return 0;
            }
            using (var image = bild.Datei.CreateImage())
            {
                float height = ctx.GetAbstandY() * ctx.ImgHeightRows;
                float width = height * image.Width / image.Height;
                float breite = ctx.WorkingRectangle.Width - offsetX;
                if (width > breite)
                {
                    height = height * breite / width;
                    width = breite;
                }
                if (isPrinting)
                {
                    ctx.Graphics.DrawImage(image, ctx.WorkingRectangle.X + offsetX, ctx.WorkingRectangle.Y + offsetY, width, height);
                }
                offsetX += width;
                return height;
            }
        }

        /// <summary>
        /// Scales the picture to the working width, at most to the height of the page.
        /// </summary>
        public static float PrintImageFullSize(FLPrintContext ctx, Image image, bool isPrinting, ref float offsetX, ref float offsetY)
        {
            float scale = Math.Min((ctx.WorkingRectangle.Width - offsetX) / image.Width, (float)ctx.MarginBounds.Height / image.Height);
            float width = image.Width * scale;
            float height = image.Height * scale;
            if (isPrinting)
            {
                ctx.Graphics.DrawImage(image, ctx.WorkingRectangle.X + offsetX, ctx.WorkingRectangle.Y + offsetY, width, height);
            }
            offsetX += width;
            return height;
        }

        /// <summary>
        /// An answer box of the text height less a quarter, ticked with a cross when isChecked;
        /// returns its side.
        /// </summary>
        public static float PrintKaestchen(FLPrintContext ctx, float x, float y, bool isChecked, bool isPrinting)
        {
            float size = ctx.GetAbstandY() * 0.75f;
            if (isPrinting)
            {
                float top = y + size / 8;
                ctx.Graphics.DrawRectangle(Pens.Black, x, top, size, size);
                if (isChecked)
                {
                    ctx.Graphics.DrawLine(Pens.Black, x, top, x + size, top + size);
                    ctx.Graphics.DrawLine(Pens.Black, x, top + size, x + size, top);
                }
            }
            return size;
        }
    }
}
