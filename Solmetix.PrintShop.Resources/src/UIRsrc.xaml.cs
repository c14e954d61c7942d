namespace Solmetix.PrintShop.Resources 
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Windows;
    
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public class UIRsrc : ResourceDictionary, System.Windows.Markup.IComponentConnector 
    {
        private bool _contentLoaded;

        [System.Diagnostics.DebuggerNonUserCode] public void InitializeComponent()
        {
            if (this._contentLoaded) 
            {
                return;
            }

            this._contentLoaded = true;

            var resourceLocater = new System.Uri("/Solmetix.PrintShop.Resources;component/uirsrc.xaml", System.UriKind.Relative);

            Application.LoadComponent(this, resourceLocater);
        }

        [EditorBrowsable(EditorBrowsableState.Never), System.Diagnostics.DebuggerNonUserCode] void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)        
        {
            _contentLoaded = true;
        }
    }
}
