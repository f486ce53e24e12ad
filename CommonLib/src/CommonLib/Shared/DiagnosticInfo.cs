/*
 * Holds process-wide user and product details in settable static properties and formats them into
 * one multi-line text block for error messages and printouts.
 */
namespace CommonLib.Shared
{
    /// <summary>
    /// Angaben zum laufenden Programm und seinem Benutzer fuer Fehlermeldungen und Ausdrucke.
    /// </summary>
    public static class DiagnosticInfo
    {
        public static string UserName { get; set; }
        public static string UserVorame { get; set; }
        public static string UserMailAddress { get; set; }
        public static string LicenceKey { get; set; }
        public static string FullSoftwareVersion { get; set; }
        public static string ProductTitleByDesign { get; set; }

        public static string AsText()
        {
            // Every property starts as null until someone sets it; string.Format renders a null
            // argument as an empty string, so unset values leave blank fields rather than failing.
            return string.Format("Produkt: {0}\r\nVersion: {1}\r\nBenutzer: {2} {3} <{4}>\r\nLizenz: {5}",
                ProductTitleByDesign, FullSoftwareVersion, UserVorame, UserName, UserMailAddress, LicenceKey);
        }
    }
}
