using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GalaSoft.MvvmLight;
using PrintShop.ProjectModel;
using Solmetix.Common.Data;
using Solmetix.Common.Utilities;
using Solmetix.Controls;
using Solmetix.PrintShop.Models;
using Solmetix.PrintShop.ViewModels;
using Solmetix.PrintShop.ViewModels.Headline;
using Solmetix.PrintShop.ViewModels.RasterImage;
using Solmetix.PrintShop.ViewModels.Table;

namespace PrintShop
{
    /// <summary>
    /// The open project's window (the design desk, which isn't in the tree, in its plainest form):
    /// the project's pages, the elements of the selected page, the headline and table panels on
    /// the selected element through the open project's change managers, and the desk's overlays.
    /// Elements and guide lines are placed on the selected page; its guide lines save as a guide.
    /// </summary>
    public class OpenProjectViewModel : ViewModelBase
    {
        private FacetData _selectedPage;
        private List<DesignElement> _elements;
        private DesignElement _selectedElement;

        public OpenProjectViewModel(object messageTarget)
        {
            HeadlinePanel = new HeadlineDesignElementsViewModel(messageTarget, OpenProject.HeadlineChangeManager);
            TablePanel = new TableDesignElementsViewModel(messageTarget, OpenProject.TableChangeManager);
            OpenProject.HeadlineChangeManager.Selection = HeadlinePanel.DesignElements;
            OpenProject.TableChangeManager.Selection = TablePanel.DesignElements;

            HeadlineShapes = new HeadlineShapeOverlayViewModel();
            HeadlinePositions = new HeadlinePositionsOverlayViewModel();
            HeadlineProportions = new HeadlineProportionsOverlayViewModel();
            Shapes = new ShapeOverlayViewModel((shapes, ex) =>
            {
                if (ex != null)
                {
                    Logger.SLogException(this, Logger.Level.Error, "The ready-made shapes were not found", ex);
                }
            });
            RasterImageFrames = new RasterImageFramesOverlayViewModel();
            Guides = new InsertGuideOverlayViewModel(RegionInfo.CurrentRegion.IsMetric, OpenProject.Data.ProjectType.Id);

            SelectedPage = Pages.FirstOrDefault();
        }

        public HeadlineDesignElementsViewModel HeadlinePanel { get; private set; }
        public TableDesignElementsViewModel TablePanel { get; private set; }

        public HeadlineShapeOverlayViewModel HeadlineShapes { get; private set; }
        public HeadlinePositionsOverlayViewModel HeadlinePositions { get; private set; }
        public HeadlineProportionsOverlayViewModel HeadlineProportions { get; private set; }
        public ShapeOverlayViewModel Shapes { get; private set; }
        public RasterImageFramesOverlayViewModel RasterImageFrames { get; private set; }
        public InsertGuideOverlayViewModel Guides { get; private set; }

        public FacetDataList Pages
        {
            get { return OpenProject.Data.Children; }
        }

        /// <summary>
        /// Selecting a page lists its elements, those inside groups included.
        /// </summary>
        public FacetData SelectedPage
        {
            get { return _selectedPage; }
            set
            {
                _selectedPage = value;
                _elements = new List<DesignElement>();
                if (value != null)
                {
                    foreach (LayerData layer in value.Children)
                    {
                        AddElements(layer.Children);
                    }
                }
                RaisePropertyChanged("SelectedPage");
                RaisePropertyChanged("Elements");
                SelectedElement = null;
            }
        }

        public List<DesignElement> Elements
        {
            get { return _elements; }
        }

        /// <summary>
        /// The headline panel works on the selected element when it is a headline, the table panel
        /// when it is a table.
        /// </summary>
        public DesignElement SelectedElement
        {
            get { return _selectedElement; }
            set
            {
                _selectedElement = value;
                HeadlinePanel.DesignElements.Clear();
                TablePanel.DesignElements.Clear();
                if (value is HeadlineTextElement)
                {
                    HeadlinePanel.DesignElements.Add(value);
                }
                if (value is TableElement)
                {
                    TablePanel.DesignElements.Add(value);
                }
                RaisePropertyChanged("SelectedElement");
                RaisePropertyChanged("SelectedTable");
            }
        }

        public TableElement SelectedTable
        {
            get { return _selectedElement as TableElement; }
        }

        /// <summary>
        /// Places an element on the selected page, on top of its first normal layer, and selects
        /// it. False when no page is selected.
        /// </summary>
        public bool Place(DesignElementData data)
        {
            LayerData layer = _selectedPage == null ? null : _selectedPage.Children.FirstOrDefault(l => l.LayerType == LayerTypes.Normal);
            if (layer == null)
            {
                return false;
            }

            data.ZOrder = layer.Children.Count;
            layer.Children.Add(data);
            SelectedPage = _selectedPage;
            SelectedElement = _elements.First(element => element.Data == data);
            return true;
        }

        /// <summary>
        /// Places a guide's lines on the selected page: a horizontal line at its height, a vertical
        /// one at its left. False when no page is selected.
        /// </summary>
        public bool InsertGuide(GuideModel guide)
        {
            if (_selectedPage == null)
            {
                return false;
            }

            foreach (GuideLineModel line in guide.GuideLines)
            {
                if (line.Orientation == Orientation.Horizontal)
                {
                    _selectedPage.GuidelineData.HorizontalGuides.Add(line.Line.Y1);
                }
                else
                {
                    _selectedPage.GuidelineData.VerticalGuides.Add(line.Line.X1);
                }
            }
            return true;
        }

        /// <summary>
        /// Saves the selected page's guide lines, each a line across the page, as a guide of the
        /// project's type under the name, and lists the guides again.
        /// </summary>
        public void SaveGuide(string name)
        {
            Size page = ProjectHelpers.GetOrientedPageSize(OpenProject.Data);
            bool metric = RegionInfo.CurrentRegion.IsMetric;
            var lines = new List<GuideLineModel>();
            foreach (double y in _selectedPage.GuidelineData.HorizontalGuides)
            {
                lines.Add(new GuideLineModel(metric, Guid.NewGuid(), Orientation.Horizontal, new Line { X2 = page.Width, Y1 = y, Y2 = y, Stroke = Brushes.Black }));
            }
            foreach (double x in _selectedPage.GuidelineData.VerticalGuides)
            {
                lines.Add(new GuideLineModel(metric, Guid.NewGuid(), Orientation.Vertical, new Line { X1 = x, X2 = x, Y2 = page.Height, Stroke = Brushes.Black }));
            }
            new GuideModel(page, metric, Guid.NewGuid(), lines) { FriendlyName = name, AssociatedProjectType = OpenProject.Data.ProjectType.Id }.Save();

            Guides = new InsertGuideOverlayViewModel(metric, OpenProject.Data.ProjectType.Id);
            RaisePropertyChanged("Guides");
        }

        private void AddElements(IEnumerable<DesignElementData> elements)
        {
            foreach (DesignElementData data in elements)
            {
                if (data is HeadlineTextData)
                {
                    _elements.Add(new HeadlineTextElement((HeadlineTextData)data));
                }
                else if (data is TableData)
                {
                    _elements.Add(new TableElement((TableData)data));
                }
                else
                {
                    _elements.Add(new DesignElement(data));
                }

                if (data is ContainerData)
                {
                    AddElements(((ContainerData)data).Children);
                }
            }
        }
    }
}
