namespace Solmetix.Common.Utilities.Properties {
    
    
    /// <summary>
    ///   The error texts, looked up by key ("Error_" + an AppErrors name, or "Error_Unknown").
    /// </summary>
    internal class PrintShopErrors {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal PrintShopErrors() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Solmetix.Common.Utilities.Properties.PrintShopErrors", typeof(PrintShopErrors).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
