/*
 * Holds user-scoped values that the question lists and the picture preview read and write: the
 * column widths of two list views and the preview window's size, state, position and zoom. All
 * access goes through Default. Each property stores its value in the settings base under its own
 * name, and the string given as default is converted to the property type when no stored value
 * exists.
 */
using System.Configuration;

namespace Dortetia.FragenControls.Properties
{
    /// <summary>
    /// Column widths of the question lists and the place, size and zoom of the picture preview.
    /// Public, because the main program saves it.
    /// </summary>
    public sealed partial class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance so that calls from several threads are serialized
        /// on it.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default { get { return defaultInstance; } }

        #region FragenUebersichtControl
        /// <summary>
        /// The indexer key must equal the property name; after a rename the stored value is no
        /// longer found and the default applies again.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("40")]
        public int CtrlFrageUebers_LvColumnStatus { get { return (int)this["CtrlFrageUebers_LvColumnStatus"]; } set { this["CtrlFrageUebers_LvColumnStatus"] = value; } }

        [UserScopedSetting, DefaultSettingValue("45")]
        public int CtrlFrageUebers_LvColumnNr { get { return (int)this["CtrlFrageUebers_LvColumnNr"]; } set { this["CtrlFrageUebers_LvColumnNr"] = value; } }

        [UserScopedSetting, DefaultSettingValue("120")]
        public int CtrlFrageUebers_LvColumnThema { get { return (int)this["CtrlFrageUebers_LvColumnThema"]; } set { this["CtrlFrageUebers_LvColumnThema"] = value; } }

        [UserScopedSetting, DefaultSettingValue("300")]
        public int CtrlFrageUebers_LvColumnFrage { get { return (int)this["CtrlFrageUebers_LvColumnFrage"]; } set { this["CtrlFrageUebers_LvColumnFrage"] = value; } }

        [UserScopedSetting, DefaultSettingValue("50")]
        public int CtrlFrageUebers_LvColumnStand { get { return (int)this["CtrlFrageUebers_LvColumnStand"]; } set { this["CtrlFrageUebers_LvColumnStand"] = value; } }

        [UserScopedSetting, DefaultSettingValue("200")]
        public int CtrlFrageUebers_LvColumnMusterLoesung { get { return (int)this["CtrlFrageUebers_LvColumnMusterLoesung"]; } set { this["CtrlFrageUebers_LvColumnMusterLoesung"] = value; } }
        #endregion

        #region SuchAusgabeControl
        /// <summary>
        /// The search output list has the same first four columns and defaults as the overview,
        /// plus German and English columns.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("40")]
        public int CtrlSuchAusgabe_LvColumnStatus { get { return (int)this["CtrlSuchAusgabe_LvColumnStatus"]; } set { this["CtrlSuchAusgabe_LvColumnStatus"] = value; } }

        [UserScopedSetting, DefaultSettingValue("45")]
        public int CtrlSuchAusgabe_LvColumnNr { get { return (int)this["CtrlSuchAusgabe_LvColumnNr"]; } set { this["CtrlSuchAusgabe_LvColumnNr"] = value; } }

        [UserScopedSetting, DefaultSettingValue("120")]
        public int CtrlSuchAusgabe_LvColumnThema { get { return (int)this["CtrlSuchAusgabe_LvColumnThema"]; } set { this["CtrlSuchAusgabe_LvColumnThema"] = value; } }

        [UserScopedSetting, DefaultSettingValue("300")]
        public int CtrlSuchAusgabe_LvColumnFrage { get { return (int)this["CtrlSuchAusgabe_LvColumnFrage"]; } set { this["CtrlSuchAusgabe_LvColumnFrage"] = value; } }

        [UserScopedSetting, DefaultSettingValue("150")]
        public int CtrlSuchAusgabe_LvColumnDeutsch { get { return (int)this["CtrlSuchAusgabe_LvColumnDeutsch"]; } set { this["CtrlSuchAusgabe_LvColumnDeutsch"] = value; } }

        [UserScopedSetting, DefaultSettingValue("150")]
        public int CtrlSuchAusgabe_LvColumnEnglish { get { return (int)this["CtrlSuchAusgabe_LvColumnEnglish"]; } set { this["CtrlSuchAusgabe_LvColumnEnglish"] = value; } }
        #endregion

        #region WindowBilderVorschau
        /// <summary>
        /// The default text is converted by the Size type converter into 800 wide and 600 high.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("800, 600")]
        public System.Drawing.Size WinBilderVorschau_Size { get { return (System.Drawing.Size)this["WinBilderVorschau_Size"]; } set { this["WinBilderVorschau_Size"] = value; } }

        /// <summary>
        /// Kept as a string rather than an enum value, so readers have to parse it.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Normal")]
        public string WinBilderVorschau_WindowState { get { return (string)this["WinBilderVorschau_WindowState"]; } set { this["WinBilderVorschau_WindowState"] = value; } }

        /// <summary>
        /// 0, 0 centres the window on its owner.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0, 0")]
        public System.Drawing.Point WinBilderVorschau_Location { get { return (System.Drawing.Point)this["WinBilderVorschau_Location"]; } set { this["WinBilderVorschau_Location"] = value; } }

        /// <summary>
        /// Stored as a double, with 1 as the default.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("1")]
        public double WinBilderVorschau_SliderValue { get { return (double)this["WinBilderVorschau_SliderValue"]; } set { this["WinBilderVorschau_SliderValue"] = value; } }
        #endregion
    }
}
