namespace Solmetix.PrintShop.Editors.Properties {
    
    
    /// <summary>
    ///   The editors' strings.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Solmetix.PrintShop.Editors.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static string ImageEditor_EditFailed {
            get { return ResourceManager.GetString("ImageEditor_EditFailed", resourceCulture); }
        }
    }
}
