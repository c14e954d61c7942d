namespace Solmetix.PrintShop.ViewModels.UpdateFacebookSettings {
    using System;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="UpdateFacebookSettings.UpdateFacebookSettingsSoap")]
    public interface UpdateFacebookSettingsSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateFacebookAssembly", ReplyAction="*")]
        Solmetix.PrintShop.ViewModels.UpdateFacebookSettings.UpdateFacebookAssemblyResponse UpdateFacebookAssembly(Solmetix.PrintShop.ViewModels.UpdateFacebookSettings.UpdateFacebookAssemblyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateFacebookAppSettings", ReplyAction="*")]
        Solmetix.PrintShop.ViewModels.UpdateFacebookSettings.UpdateFacebookAppSettingsResponse UpdateFacebookAppSettings(Solmetix.PrintShop.ViewModels.UpdateFacebookSettings.UpdateFacebookAppSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateInstructions", ReplyAction="*")]
        Solmetix.PrintShop.ViewModels.UpdateFacebookSettings.UpdateInstructionsResponse UpdateInstructions(Solmetix.PrintShop.ViewModels.UpdateFacebookSettings.UpdateInstructionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DownloadFacebookAssembly", ReplyAction="*")]
        Solmetix.PrintShop.ViewModels.UpdateFacebookSettings.DownloadFacebookAssemblyResponse DownloadFacebookAssembly(Solmetix.PrintShop.ViewModels.UpdateFacebookSettings.DownloadFacebookAssemblyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateForceShareByEmail", ReplyAction="*")]
        bool UpdateForceShareByEmail();
    }
}
