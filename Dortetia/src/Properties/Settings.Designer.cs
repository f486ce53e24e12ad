namespace Dortetia.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600, 600")]
        public System.Drawing.Size WinAuswahl_Size {
            get {
                return ((System.Drawing.Size)(this["WinAuswahl_Size"]));
            }
            set {
                this["WinAuswahl_Size"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public string WinAuswahl_WindowState {
            get {
                return ((string)(this["WinAuswahl_WindowState"]));
            }
            set {
                this["WinAuswahl_WindowState"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("800, 600")]
        public System.Drawing.Size WinAbfrage_Size {
            get {
                return ((System.Drawing.Size)(this["WinAbfrage_Size"]));
            }
            set {
                this["WinAbfrage_Size"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public string WinAbfrage_WindowState {
            get {
                return ((string)(this["WinAbfrage_WindowState"]));
            }
            set {
                this["WinAbfrage_WindowState"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool WinAbfrage_ExpStatisticIsExpanded {
            get {
                return ((bool)(this["WinAbfrage_ExpStatisticIsExpanded"]));
            }
            set {
                this["WinAbfrage_ExpStatisticIsExpanded"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool WinAbfrage_ExpStatusIsExpanded {
            get {
                return ((bool)(this["WinAbfrage_ExpStatusIsExpanded"]));
            }
            set {
                this["WinAbfrage_ExpStatusIsExpanded"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool WinAbfrage_ExpTimeIsExpanded {
            get {
                return ((bool)(this["WinAbfrage_ExpTimeIsExpanded"]));
            }
            set {
                this["WinAbfrage_ExpTimeIsExpanded"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("800, 600")]
        public System.Drawing.Size WinPruefung_Size {
            get {
                return ((System.Drawing.Size)(this["WinPruefung_Size"]));
            }
            set {
                this["WinPruefung_Size"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public string WinPruefung_WindowState {
            get {
                return ((string)(this["WinPruefung_WindowState"]));
            }
            set {
                this["WinPruefung_WindowState"] = value;
            }
        }
    }
}
