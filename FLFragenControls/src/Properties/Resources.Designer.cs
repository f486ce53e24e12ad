namespace Dortetia.FragenControls.Properties
{
    /// <summary>
    /// Access to the texts and cursors in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Dortetia.FragenControls.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static string Str_Deutsch { get { return ResourceManager.GetString("Str_Deutsch"); } }

        internal static string Str_English { get { return ResourceManager.GetString("Str_English"); } }

        internal static string Str_Beispiel { get { return ResourceManager.GetString("Str_Beispiel"); } }

        internal static string Str_Example { get { return ResourceManager.GetString("Str_Example"); } }

        internal static string STR_Antwort { get { return ResourceManager.GetString("STR_Antwort"); } }

        internal static byte[] HandOffen { get { return (byte[])ResourceManager.GetObject("HandOffen"); } }

        internal static byte[] HandZu { get { return (byte[])ResourceManager.GetObject("HandZu"); } }
    }
}
