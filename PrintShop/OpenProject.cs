using PrintShop.ProjectModel;
using Solmetix.Common.Data;
using Solmetix.Controls;

namespace PrintShop
{
    /// <summary>
    /// The open project: its data, the file it was saved to, and the project-side classes that the
    /// screens around it are handed (the read-only view for sharing, the headline and table change
    /// managers for the design panels). Open replaces them all.
    /// </summary>
    public static class OpenProject
    {
        public static Project Project { get; private set; }

        public static ProjectData Data
        {
            get { return Project == null ? null : Project.Data; }
        }

        public static string FileName
        {
            get { return View == null ? null : View.FileName; }
        }

        public static ProjectReadonlyView View { get; private set; }

        public static HeadlineChangeManager HeadlineChangeManager { get; private set; }

        public static TableChangeManager TableChangeManager { get; private set; }

        public static void Open(Project project)
        {
            Project = project;
            View = new ProjectReadonlyView(project.Data);
            HeadlineChangeManager = new HeadlineChangeManager();
            TableChangeManager = new TableChangeManager();
        }
    }
}
