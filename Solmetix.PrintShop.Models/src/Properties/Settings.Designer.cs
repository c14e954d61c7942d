namespace Solmetix.PrintShop.Models.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsPrintOutputOrdered {
            get {
                return ((bool)(this["IsPrintOutputOrdered"]));
            }
            set {
                this["IsPrintOutputOrdered"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsPrintOutputFlippedVertically {
            get {
                return ((bool)(this["IsPrintOutputFlippedVertically"]));
            }
            set {
                this["IsPrintOutputFlippedVertically"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsPrintOutputFlippedHorizontally {
            get {
                return ((bool)(this["IsPrintOutputFlippedHorizontally"]));
            }
            set {
                this["IsPrintOutputFlippedHorizontally"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsPrintDoubleSided {
            get {
                return ((bool)(this["IsPrintDoubleSided"]));
            }
            set {
                this["IsPrintDoubleSided"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsPrintInstructions {
            get {
                return ((bool)(this["IsPrintInstructions"]));
            }
            set {
                this["IsPrintInstructions"] = value;
            }
        }
    }
}
