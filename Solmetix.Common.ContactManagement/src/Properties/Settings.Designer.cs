namespace Solmetix.Common.ContactManagement.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.PublicSettingsSingleFileGenerator", "10.0.0.0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.login.yahoo.com/oauth/v2/get_request_token")]
        public string YahooRequestTokenUrl {
            get {
                return ((string)(this["YahooRequestTokenUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.login.yahoo.com/oauth/v2/request_auth")]
        public string YahooRequestAuthUrl {
            get {
                return ((string)(this["YahooRequestAuthUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.login.yahoo.com/oauth/v2/get_token")]
        public string YahooAccessTokenUrl {
            get {
                return ((string)(this["YahooAccessTokenUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://social.yahooapis.com/v1/user/{0}/contacts;count=max")]
        public string YahooContactsUrl {
            get {
                return ((string)(this["YahooContactsUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("APP_CONSUMER_KEY_PLACEHOLDER")]
        public string YahooConsumerKey {
            get {
                return ((string)(this["YahooConsumerKey"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("APP_CONSUMER_SECRET_PLACEHOLDER")]
        public string YahooConsumerSecret {
            get {
                return ((string)(this["YahooConsumerSecret"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://www.google.com/accounts/ClientLogin")]
        public string GoogleClientLoginUrl {
            get {
                return ((string)(this["GoogleClientLoginUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://www.google.com/m8/feeds/contacts/{0}/full")]
        public string GoogleContactsUrl {
            get {
                return ((string)(this["GoogleContactsUrl"]));
            }
        }
    }
}
