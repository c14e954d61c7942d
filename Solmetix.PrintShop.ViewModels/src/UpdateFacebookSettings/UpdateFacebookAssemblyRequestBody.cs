namespace Solmetix.PrintShop.ViewModels.UpdateFacebookSettings {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class UpdateFacebookAssemblyRequestBody {
    }
}
