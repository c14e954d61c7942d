using System.Windows;
using System.Windows.Controls;
using Solmetix.Controls;
using Solmetix.PrintShop.ViewModels;

namespace PrintShop.Views
{
    /// <summary>
    /// The blank project screen on BlankProjectViewModel. Create makes the blank project of the
    /// chosen type, layout and paper (ProjectHelpers, from the catalog), opens it and closes.
    /// </summary>
    public partial class BlankProjectView : Window
    {
        public BlankProjectView()
        {
            InitializeComponent();
        }

        private BlankProjectViewModel ViewModel
        {
            get { return (BlankProjectViewModel)DataContext; }
        }

        private void OnProjectTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.UpdateControlVisibility();
            }
        }

        private void OnCreate(object sender, RoutedEventArgs e)
        {
            Project project = ProjectHelpers.CreateBlankProject(this, ViewModel.SelectedProjectType, ViewModel.SelectedPaperLayout, ViewModel.SelectedPaperStock);
            if (ViewModel.NumberPagesControlVisibility == Visibility.Visible)
            {
                // Each page after the first repeats the layout's facets.
                int facets = project.Data.Children.Count;
                for (int page = 1; page < int.Parse(ViewModel.NumberPages); page++)
                {
                    for (int facet = 0; facet < facets; facet++)
                    {
                        project.Data.CopyFacet(facet, 1);
                    }
                }
            }

            OpenProject.Open(project);
            DialogResult = true;
        }
    }
}
