/*
 * Keeps each printer's paper list after the first request, keyed by printer name, so later lookups
 * skip the driver. ClearPaperSizeCache drops one printer's entry so that the next GetPaperSizes
 * asks the driver again.
 */
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;

namespace FLPrinting.Helper
{
    /// <summary>
    /// The paper sizes of each printer, asked from the driver once.
    /// </summary>
    internal static class PaperSizeCache
    {
        private static readonly Dictionary<string, List<PaperSize>> s_paperSizes = new Dictionary<string, List<PaperSize>>();

        public static List<PaperSize> GetPaperSizes(PrintDocument doc)
        {
            List<PaperSize> sizes;
            if (!s_paperSizes.TryGetValue(doc.PrinterSettings.PrinterName, out sizes))
            {
                // The driver collection is copied into a list, and that same list instance is
                // returned to every later caller for this printer.
                sizes = doc.PrinterSettings.PaperSizes.Cast<PaperSize>().ToList();
                s_paperSizes[doc.PrinterSettings.PrinterName] = sizes;
            }
            return sizes;
        }

        public static void ClearPaperSizeCache(PrintDocument doc)
        {
            s_paperSizes.Remove(doc.PrinterSettings.PrinterName);
        }
    }
}
