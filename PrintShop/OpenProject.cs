using System;
using System.Collections.Generic;
using PrintShop.ProjectModel;
using Solmetix.Common.Data;
using Solmetix.Common.Utilities;
using Solmetix.Controls;
using Solmetix.Data.Model;
using Solmetix.PrintShop.Resources;

namespace PrintShop
{
    /// <summary>
    /// The open project: its data and the project-side classes that the screens around it are
    /// handed (the read-only view for saving and sharing, which keeps the file the project was saved
    /// to; the headline and table change managers for the design panels). Open replaces them all.
    /// </summary>
    public static class OpenProject
    {
        public static Project Project { get; private set; }

        public static ProjectData Data
        {
            get { return Project == null ? null : Project.Data; }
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

        /// <summary>
        /// Opens a project file as ProjectReadonlyView saves it: the file's project asset holds the
        /// project's XML, and its images the bytes of the photos and clip art that name them. The
        /// file is closed again, so that it can be saved over. False when it can't be read.
        /// </summary>
        public static bool OpenFile(string fileName)
        {
            Guid handle;
            ProjectAsset asset;
            ErrorCode result = DataProvider.SynchronousOpenProject(fileName, out handle, out asset);
            if (!Read(result, handle, asset))
            {
                return false;
            }
            View.FileName = fileName;
            return true;
        }

        /// <summary>
        /// Opens a project of the online content that a search found: the data layer downloads its
        /// file and opens it, and it is read as OpenFile reads a file. Until Save As it has no file
        /// to be saved to. False when it can't be had or read.
        /// </summary>
        public static bool OpenOnline(ProjectSearchResponseItem project)
        {
            Guid handle;
            ProjectAsset asset;
            return Read(DataProvider.SynchronousOpenProject(project, out handle, out asset), handle, asset);
        }

        /// <summary>
        /// Reads the project from the file opened under handle, and closes it.
        /// </summary>
        private static bool Read(ErrorCode result, Guid handle, ProjectAsset asset)
        {
            try
            {
                if (result != ErrorCode.Success || asset == null || asset.Blob == null)
                {
                    Logger.SLogLine(null, Logger.Level.Error, "The project file was not opened: " + result);
                    return false;
                }

                var data = (ProjectData)XmlData.DeserializeObjectFromBytes(typeof(ProjectData), asset.Blob);
                foreach (FacetData page in data.Children)
                {
                    foreach (LayerData layer in page.Children)
                    {
                        FetchImages(handle, layer.Children);
                    }
                }
                Open(new Project(asset.Id, data, Project.Location.File));
                return true;
            }
            catch (InvalidOperationException ex)
            {
                Logger.SLogException(null, Logger.Level.Error, "The project file holds no project", ex);
                return false;
            }
            finally
            {
                if (handle != Guid.Empty)
                {
                    DataProvider.SynchronousCloseProject(handle);
                }
            }
        }

        /// <summary>
        /// The saved data names its images by asset id; their bytes are not in the XML.
        /// </summary>
        private static void FetchImages(Guid handle, IEnumerable<DesignElementData> elements)
        {
            foreach (DesignElementData element in elements)
            {
                var photo = element as RasterImageData;
                var clipArt = element as VectorImageData;
                ImageAsset image;
                if (photo != null && DataProvider.SynchronousFetchImage(handle, photo.RasterAssetId, out image) == ErrorCode.Success)
                {
                    photo.Bytes = image.Blob;
                }
                if (clipArt != null && DataProvider.SynchronousFetchImage(handle, clipArt.VectorAssetId, out image) == ErrorCode.Success)
                {
                    clipArt.Bytes = image.Blob;
                }
                if (element is ContainerData)
                {
                    FetchImages(handle, ((ContainerData)element).Children);
                }
            }
        }
    }
}
