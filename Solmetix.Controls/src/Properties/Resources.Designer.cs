namespace Solmetix.Controls.Properties {
    
    
    /// <summary>
    ///   The control strings: window titles, tooltips and the wizard's button texts.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Solmetix.Controls.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        

        internal static string Title_Confirmation {
            get { return ResourceManager.GetString("Title_Confirmation", resourceCulture); }
        }

        internal static string Title_Warn {
            get { return ResourceManager.GetString("Title_Warn", resourceCulture); }
        }

        internal static string Title_Error {
            get { return ResourceManager.GetString("Title_Error", resourceCulture); }
        }

        internal static string Warn_AppAlreadyRunning1 {
            get { return ResourceManager.GetString("Warn_AppAlreadyRunning1", resourceCulture); }
        }

        internal static string Warn_AppAlreadyRunning2 {
            get { return ResourceManager.GetString("Warn_AppAlreadyRunning2", resourceCulture); }
        }

        internal static string Align_Left {
            get { return ResourceManager.GetString("Align_Left", resourceCulture); }
        }

        internal static string Align_Center {
            get { return ResourceManager.GetString("Align_Center", resourceCulture); }
        }

        internal static string Align_Right {
            get { return ResourceManager.GetString("Align_Right", resourceCulture); }
        }

        internal static string Align_Justify {
            get { return ResourceManager.GetString("Align_Justify", resourceCulture); }
        }

        internal static string Align_Top {
            get { return ResourceManager.GetString("Align_Top", resourceCulture); }
        }

        internal static string Align_Middle {
            get { return ResourceManager.GetString("Align_Middle", resourceCulture); }
        }

        internal static string Align_Bottom {
            get { return ResourceManager.GetString("Align_Bottom", resourceCulture); }
        }

        internal static string Wizard_Finish {
            get { return ResourceManager.GetString("Wizard_Finish", resourceCulture); }
        }

        internal static string Wizard_Next {
            get { return ResourceManager.GetString("Wizard_Next", resourceCulture); }
        }

        internal static string Wizard_ConfirmCancelQuestion {
            get { return ResourceManager.GetString("Wizard_ConfirmCancelQuestion", resourceCulture); }
        }
    }
}
