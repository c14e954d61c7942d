namespace Solmetix.Common.Utilities.Properties {
    
    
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
        [global::System.Configuration.DefaultSettingValueAttribute("smtp.gmail.com:587|true")]
        public string GmailSMTPServer {
            get {
                return ((string)(this["GmailSMTPServer"]));
            }
            set {
                this["GmailSMTPServer"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("smtp.live.com:25|true")]
        public string LiveSMTPServer {
            get {
                return ((string)(this["LiveSMTPServer"]));
            }
            set {
                this["LiveSMTPServer"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("smtp.mail.yahoo.com:587|false")]
        public string YahooSMTPServer {
            get {
                return ((string)(this["YahooSMTPServer"]));
            }
            set {
                this["YahooSMTPServer"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("plus.smtp.mail.yahoo.com:587|false")]
        public string YahooPlusSMTPServer {
            get {
                return ((string)(this["YahooPlusSMTPServer"]));
            }
            set {
                this["YahooPlusSMTPServer"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("smtp.aol.com:25|true")]
        public string AOLSMTPServer {
            get {
                return ((string)(this["AOLSMTPServer"]));
            }
            set {
                this["AOLSMTPServer"] = value;
            }
        }
    }
}
