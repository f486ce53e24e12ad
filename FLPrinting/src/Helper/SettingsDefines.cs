using FLPrinting.Karteikarten;

namespace FLPrinting.Helper
{
    internal static class SettingsDefines
    {
        /// <summary>
        /// The page for question sheets: DIN A4 upright with 10 mm margins.
        /// </summary>
        public static readonly Template DefaultDINA4Template = new Template("DIN A4", 210, 297, false, 10, 1, 1);
    }
}
