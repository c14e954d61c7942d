using System;
using System.Drawing;
using System.Drawing.Imaging;
using Solmetix.Common.Data;
using Solmetix.Controls;

namespace PrintShop.ProjectModel
{
    /// <summary>
    /// STAND-IN for the design desk's page renderer, which is not in the tree. It draws none of
    /// the project's elements: the page it writes is a blank white page of the project's page size
    /// (in 96ths of an inch, one pixel each).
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
    }
}
