using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Printing;
using System.Windows.Controls;
using System.Windows.Documents;
using Solmetix.Common.Data;
using Solmetix.Controls;

namespace PrintShop.ProjectModel
{
    /// <summary>
    /// STAND-IN for the design desk's page renderer, which is not in the tree. It draws none of
    /// the project's elements: the page it writes is a blank white page of the project's page size
    /// (in 96ths of an inch, one pixel each). Printed, each item is such a page (a cell's size on
    /// label paper), at the offset and scale that the print job hands it.
    /// </summary>
    public static class PageRenderer
    {
        public static void SaveToJpg(ProjectData project, string fileName)
        {
            System.Windows.Size size = ProjectHelpers.GetOrientedPageSize(project);
            using (var page = new Bitmap(Math.Max(1, (int)size.Width), Math.Max(1, (int)size.Height)))
            {
                using (Graphics graphics = Graphics.FromImage(page))
                {
                    graphics.Clear(Color.White);
                }
                page.Save(fileName, ImageFormat.Jpeg);
            }
        }

        /// <summary>
        /// Sends the printed pages, each of the project's page size, to the queue as one job of the
        /// name given, with the queue's user ticket. Each placement (see PrintSequence) is drawn
        /// from the project copy of its contact: a blank white item of the page's size (its cell's
        /// on label paper).
        /// </summary>
        public static void Print(ProjectData project, PrintQueue queue, string jobName, IEnumerable<PrintedPage> pages, Func<int, ProjectData> copyOf)
        {
            System.Windows.Size size = ProjectHelpers.GetOrientedPageSize(project);
            System.Windows.Size item = project.PaperStock.Rows * project.PaperStock.Cols > 1 ? ProjectHelpers.GetOrientedTileSize(project) : size;
            var document = new FixedDocument();
            foreach (PrintedPage page in pages)
            {
                var sheet = new FixedPage { Width = size.Width, Height = size.Height };
                foreach (Placement placement in page.Placements)
                {
                    sheet.Children.Add(Render(copyOf(placement.Contact), placement, item));
                }
                document.Pages.Add(new PageContent { Child = sheet });
            }
            queue.CurrentJobSettings.Description = jobName;
            PrintQueue.CreateXpsDocumentWriter(queue).Write(document, queue.UserPrintTicket);
        }

        /// <summary>
        /// The placement's pages of the project (none of whose elements are drawn here), at its
        /// offset and scale.
        /// </summary>
        private static Canvas Render(ProjectData project, Placement placement, System.Windows.Size item)
        {
            return new Canvas
            {
                Width = item.Width,
                Height = item.Height,
                Background = System.Windows.Media.Brushes.White,
                RenderTransform = new System.Windows.Media.MatrixTransform(placement.ScaleX, 0, 0, placement.ScaleY, placement.X, placement.Y)
            };
        }
    }
}
