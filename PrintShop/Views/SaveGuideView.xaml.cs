using System.Windows;

namespace PrintShop.Views
{
    /// <summary>
    /// The save guide screen on SaveGuideViewModel: the guide's name and Save.
    /// </summary>
    public partial class SaveGuideView : Window
    {
        public SaveGuideView()
        {
            InitializeComponent();
        }
    }
}
