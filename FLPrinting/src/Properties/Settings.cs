using System.Configuration;
using System.Drawing;

namespace FLPrinting.Properties
{
    /// <summary>
    /// Size and state of the print window, per user; the defaults are the window's XAML size.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings s_default = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return s_default; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1000, 700")]
        public Size WinPrint_Size
        {
            get { return (Size)this["WinPrint_Size"]; }
            set { this["WinPrint_Size"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Normal")]
        public string WinPrint_WindowState
        {
            get { return (string)this["WinPrint_WindowState"]; }
            set { this["WinPrint_WindowState"] = value; }
        }
    }
}
