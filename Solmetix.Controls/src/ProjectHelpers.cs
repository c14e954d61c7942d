using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.Drawing.Imaging;
using System.Windows.Media.Imaging;

using Solmetix.Common.Data;
using Solmetix.Common.ContactManagement;

using Solmetix.Common.Utilities;

using Solmetix.PrintShop.SKUs;

using System.Xml.Linq;

namespace Solmetix.Controls
{
    /// <summary>
    /// Static helpers that build project, facet and layer data and derive sizes, thumbnails and
    /// calendar events from paper stock and layout.
    /// </summary>
    public class ProjectHelpers    
    {
        /// <summary>
        /// Builds one facet per facet layout, each holding layer 1 and then a page markup layer. A
        /// null layout or stock falls back to the project type's defaults. Returns null only when
        /// no type is passed and the database has no default type.
        /// </summary>
        public static Project CreateBlankProject(
            object sender,
            ProjectType projectType,
            PaperLayout layout,
            PaperStock stock,
            string projectName = null
        )
        {
            var project = new ProjectData { Id = Guid.NewGuid() };

            if (null == projectType)
            {
                // The database is only consulted when the caller passes no project type.
                var dataController = ProjectDataController.Create();

                // Get the default project type from the database
                projectType = projectType ?? dataController.GetDefaultProjectType();

                // If we didn't already have a project type, and we still don't, bail out
                if (null == projectType)
                {
                    return null;
                }
            }

            // Lets a caller pass just a project type and still get a complete layout and stock.
            layout = layout ?? projectType.DefaultPaperLayout;
            stock = stock ?? projectType.DefaultPaperStock;

            project.PaperLayout = layout;
            project.PaperStock = stock;
            project.ProjectType = projectType;

            project.ContentVersion = Constants.ProjectContentVersion;

            if (string.IsNullOrWhiteSpace(projectName))
            {
                // A blank or whitespace name becomes the prefix resource plus the type's friendly
                // name, e.g. prefix "New" and type "Flyer" give "New Flyer".
                projectName = string.Format(
                    "{0} {1}",
                    (string)Application.Current.FindResource("ProjectDefaultNamePrefix"),
                    project.ProjectType.FriendlyName
                );
            }

            project.FriendlyName = projectName;

            // Let's make some Facets.
            for (int i = 0; i < project.PaperLayout.FacetLayouts.Count; i++)
            {
                var facet = new FacetData();
                facet.Id = Guid.NewGuid();
                facet.FriendlyName = project.PaperLayout.FacetLayouts[i].DefaultFacetFriendlyName;

                // Every facet gets the same two layers in this order.
                facet.Children.Add(CreateLayerData(1));
                facet.Children.Add(CreatePageMarkupLayerData());

                project.Children.Add(facet);
            }

            Logger.SLogLine(sender, Logger.Level.L3, "blank project created {0}", project.Id);

            return new Project(Guid.Empty, project, Project.Location.Blank);
        }

        public static Project CreateDefaultProject(
            object sender
        )
        {
            // Type, layout and stock all come from the defaults, and the name uses the literal
            // "Project" rather than the type's name. Returns null when no default project type
            // exists.
            var project = CreateBlankProject(
                sender,
                null,
                null,
                null,
                string.Format(
                    "{0} {1}",
                    (string)Application.Current.FindResource("ProjectDefaultNamePrefix"),
                    "Project"
                )
            );

            return project;
        }

        /// <summary>
        /// A standalone facet with the same two layers as the facets CreateBlankProject makes.
        /// </summary>
        public static FacetData CreateFacetData()
        {
            var data = new FacetData();
            data.Id = Guid.NewGuid();
            data.FriendlyName = (string)Application.Current.FindResource("DefaultFacetFriendlyName");
            data.Children.Add(CreateLayerData(1));
            data.Children.Add(CreatePageMarkupLayerData());

            return data;
        }

        public static LayerData CreateLayerData(
            int number
        )
        {
            var layer = new LayerData();
            layer.Id = Guid.NewGuid();
            // The resource is a format string that number fills, e.g. "Layer {0}" with 1 gives
            // "Layer 1".
            layer.FriendlyName = string.Format(
                (string)Application.Current.FindResource("DefaultLayerFriendlyName"),
                number
            );

            return layer;
        }

        public static LayerData CreatePageMarkupLayerData()
        {
            var layer = new LayerData();
            layer.Id = Guid.NewGuid();
            layer.FriendlyName = (string)Application.Current.FindResource("DefaultPageMarkupFriendlyName");
            layer.LayerType = LayerTypes.PageMarkup;

            return layer;
        }

        /// <summary>
        /// Get the facet size (in inches).  This value does take into consideration folds and paper size.
        /// This ignores non-finish size rotations.
        /// </summary>
        /// <param name="facetIndex">Index of the facet.</param>
        /// <param name="paperStock">The paper stock.</param>
        /// <param name="projectType">The project type.</param>
        /// <param name="paperLayout">The paper layout.</param>
        /// <returns>Size in inches.</returns>
        public static Size GetFacetSize(
            int facetIndex,
            PaperStock paperStock,
            ProjectType projectType,
            PaperLayout paperLayout
        )
        {
            // The page size.
            Size pageSize = paperStock.PaperSize;

            // The tile size.
            Size tileSize = pageSize;

            // If NUpping is allowed, get the tilesize from the papersize.
            if (projectType.IsNUpAllowed)
            {
                // With N-up, the folds divide the tile rather than the whole sheet.
                tileSize = paperStock.TileSize;
            }

            // The final facet size to start with...
            Size facetSize = tileSize;

            // The facet layout we're creating a facet size for.
            FacetLayout facetLayout = GetFacetLayout(
                facetIndex,
                paperLayout
            );

            // The width of the facet is the width per "column" multiplied
            // by the column span...
            var cellWidth = tileSize.Width / (paperLayout.VerticalFoldCount + 1);
            // Example: a tile 8.5 wide with 2 vertical folds gives cells 8.5 / 3 ≈ 2.833 wide, and
            // a facet spanning 2 columns is ≈ 5.667 wide.
            facetSize.Width = cellWidth * facetLayout.FoldColSpan;

            // The height of the facet is the height per "row" multiplied
            // by the row span...
            var cellHeight = tileSize.Height / (paperLayout.HorizontalFoldCount + 1);
            facetSize.Height = cellHeight * facetLayout.FoldRowSpan;

            // Also, if there's a rotation for the facet layout, we 
            // need to basically invert the size.
            if (facetLayout.Rotation != 0 && facetLayout.Rotation != 180)
            {
                // Any rotation other than 0 or 180, such as 90 or 270, swaps width and height.
                facetSize = new Size(facetSize.Height, facetSize.Width);
            }

            // Return our new and properly sized facetSize!
            return facetSize;
        }

        /// <summary>
        /// Get the FacetLayout object for the facet at index
        /// </summary>
        /// <param name="facetIndex"></param>
        /// <param name="paperLayout"></param>
        /// <returns></returns>
        public static FacetLayout GetFacetLayout(
            int facetIndex,
            PaperLayout paperLayout
        )
        {
            // The index wraps, so facets of later pages reuse the layouts: with 2 layouts, facet 5
            // uses layout 1. An empty FacetLayouts list throws DivideByZeroException.
            int layoutIndex = facetIndex % paperLayout.FacetLayouts.Count;
            return paperLayout.FacetLayouts[layoutIndex];
        }

        /// <summary>
        /// Determine if project's paper layout is single or double sides.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns></returns>
        public static bool GetDoubleSided(
            ProjectData project
        )
        {
            // True as soon as any facet layout is on the back side. A null PaperLayout gives
            // false.
            bool doubleSided = false;

            if (null != project.PaperLayout)
            {
                foreach (FacetLayout facetLayout in project.PaperLayout.FacetLayouts)
                {
                    if (FoldSide.Back == facetLayout.Side)
                    {
                        doubleSided = true;
                        break;
                    }
                }
            }

            return doubleSided;
        }

        /// <summary>
        /// Gets the number of pages in project data.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns></returns>
        public static int GetPageCount(
            ProjectData project
        )
        {
            if (
                null != project
                && null != project.PaperLayout
                && null != project.PaperLayout.FacetLayouts
                && project.PaperLayout.FacetLayouts.Count > 0
            )
            {
                // Integer division drops any remainder: 7 facets over 2 layouts give 3 pages.
                return (
                    project.Children.Count / project.PaperLayout.FacetLayouts.Count
                );
            }

            // Reached when project, layout or the layout list is null, or the list is empty.
            return 1;
        }

        /// <summary>
        /// Get the orientation Page size from project data.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns></returns>
        public static Size GetOrientedPageSize(
            ProjectData project
        )
        {
            // The stock's paper size is returned unchanged. It is 100 x 100 when stock or layout
            // is null.
            Size pageSize = new Size(100.0d, 100.0d);
            if (null != project.PaperStock && null != project.PaperLayout)
            {
                pageSize = project.PaperStock.PaperSize;
            }

            return pageSize;
        }

        /// <summary>
        /// Get the orientation Tile size from project data.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns></returns>
        public static Size GetOrientedTileSize(
            ProjectData project
        )
        {
            // The stock's tile size is returned unchanged. It is 100 x 100 when stock or layout is
            // null.
            Size tileSize = new Size(100.0d, 100.0d);
            if (null != project.PaperStock && null != project.PaperLayout)
            {
                tileSize = project.PaperStock.TileSize;
            }

            return tileSize;
        }

        public static double ScaleScalar(
            double scale, 
            double value
        )
        {
            // Divides rather than multiplies: scale 2 turns 10 into 5. A scale of 0 gives infinity
            // or NaN.
            return value / scale;
        }

        public static Vector ScaleVector(
            double scale, 
            Vector vector
        )
        {
            return new Vector(ScaleScalar(scale, vector.X), ScaleScalar(scale, vector.Y));
        }

        public static Point ScalePoint(
            double scale, 
            Point point
        )
        {
            return new Point(ScaleScalar(scale, point.X), ScaleScalar(scale, point.Y));
        }

        public static Rect ScaleRect(
            double scale, 
            Rect rect
        )
        {
            // Both corners are scaled, so position and size shrink together.
            return new Rect(ScalePoint(scale, rect.TopLeft), ScalePoint(scale, rect.BottomRight));
        }

        /// <summary>
        /// A white image whose shape follows width / height, fitted to FacetThumbnailSize. Returns
        /// null on any failure, after logging it.
        /// </summary>
        public static BitmapImage CreateBlankThumbnail(
            object sender,
            double width,
            double height,
            BitmapCacheOption bitmapCacheOption = BitmapCacheOption.None
        )
        {
            var bitmapImage = default(BitmapImage);

            try
            {
                // Our thumbnail size is fixed by default, but we'll adjust to the proper
                // aspect ratio specified by the user.
                double thumbWidth = Constants.FacetThumbnailSize;
                double thumbHeight = Constants.FacetThumbnailSize;

                // Resize our thumbnail to the proper aspect ratio.
                double aspectRatio = width / height;
                // Only the ratio matters: 200 x 100 and 2 x 1 give the same thumbnail.
                GeometryHelpers.SResizeToAspectRatio(aspectRatio, ref thumbWidth, ref thumbHeight);

                // Create our bitmap.
                using (var bitmap = new System.Drawing.Bitmap((int)thumbWidth, (int)thumbHeight, PixelFormat.Format32bppArgb))
                {
                    // Create our graphics surface.
                    using (var g = System.Drawing.Graphics.FromImage(bitmap))
                    {
                        // Fill it with white.
                        g.FillRectangle(System.Drawing.Brushes.White, 0, 0, (int)thumbWidth, (int)thumbHeight);
                    }

                    // Each temp file path is appended to the application-wide TempFileNames list,
                    // which is created on first use.
                    var tempFileNames = Application.Current.Resources["TempFileNames"] as List<string>;
                    tempFileNames = tempFileNames ?? new List<string>();

                    // Create a new temp file name.
                    var tempFileName = Path.GetTempFileName();
                    tempFileNames.Add(tempFileName);
                    Application.Current.Resources["TempFileNames"] = tempFileNames;

                    // Write the temp file from the bitmap.
                    using (var stream = File.Open(tempFileName, FileMode.Open))
                    {
                        // Save our file out.
                        bitmap.Save(stream, ImageFormat.Jpeg);
                    }

                    // Read thumbnail image from the temp file's bytes
                    bitmapImage = ImageHelpers.ConvertBytesToBitmapImage(sender, File.ReadAllBytes(tempFileName), (int)thumbWidth, (int)thumbHeight, bitmapCacheOption);
                }
            }
            catch (Exception ex)
            {
                Logger.SLogException(sender, Logger.Level.L1, "SCreateBlankThumbnail failed", ex);
            }

            return bitmapImage;
        }

        public static CalendarEventDataList GetEventData(
            IEnumerable<IEvent> events, 
            DateTime date
        )
        {
            var eventDataList = new CalendarEventDataList();

            if (null != events)
            {
                // Only year and month are matched, so the day is ignored. Every event must have an
                // EventDate, because .Value throws when it is empty.
                foreach (var evt in events.Where(
                    (evt) =>
                    {
                        return evt.EventDate.Value.Year == date.Year &&
                            evt.EventDate.Value.Month == date.Month;
                    }
                    )
                )
                {
                    eventDataList.Add(
                        new CalendarEventData(
                            evt.EventDate.Value,
                            evt.EventTitle
                        )
                    );
                }
            }

            return eventDataList;
        }
    }
}
