using System;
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
    /// (in 96ths of an inch, one pixel each). Printed, each page of the project is such a page.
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
        /// Sends the pages in range (all of them for an empty range) to the queue with its user
        /// ticket, each a blank page of the project's page size.
        /// </summary>
        public static void Print(ProjectData project, PrintQueue queue, PageRange range)
        {
            System.Windows.Size size = ProjectHelpers.GetOrientedPageSize(project);
            int first = range.PageFrom > 0 ? range.PageFrom : 1;
            int last = range.PageTo > 0 ? Math.Min(range.PageTo, project.Children.Count) : project.Children.Count;
            var document = new FixedDocument();
            for (int page = first; page <= last; page++)
            {
                document.Pages.Add(new PageContent { Child = new FixedPage { Width = size.Width, Height = size.Height } });
            }
            PrintQueue.CreateXpsDocumentWriter(queue).Write(document, queue.UserPrintTicket);
        }
    }
}
