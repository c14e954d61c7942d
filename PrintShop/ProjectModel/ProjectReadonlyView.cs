using System;
using System.Collections.Generic;
using System.IO;
using GalaSoft.MvvmLight.Messaging;
using Solmetix.Common.Data;
using Solmetix.Common.Utilities;
using Solmetix.Common.Utilities.AppMessages;
using Solmetix.Controls.CommonDialogs;
using Solmetix.Data.Model;
using Solmetix.PrintShop.Editors;
using Solmetix.PrintShop.Interfaces.EventArguments;
using Solmetix.PrintShop.ProjectModel;
using Solmetix.PrintShop.Resources;
using Solmetix.PrintShop.SKUs;

namespace PrintShop.ProjectModel
{
    /// <summary>
    /// The open project as the share screens see it: saved as a project file through the data
    /// layer, or as a picture of its page (drawn by the PageRenderer stand-in). Each save ends with
    /// SaveProjectCompleted, which gives the files written, or reports that nothing was written.
    /// </summary>
    public class ProjectReadonlyView : IProjectReadonlyViewWrapper
    {
        private const string REPLACE_FILE_PROMPT = "{0} already exists.\r\n\r\nDo you want to replace it?";
        private const string REPLACE_FILE_HEADER = "Replace File";

        private readonly ProjectData _project;

        public ProjectReadonlyView(ProjectData project)
        {
            _project = project;
        }

        public event EventHandler<SaveProjectCompletedEventArgs> SaveProjectCompleted;

        /// <summary>
        /// The project file that the project was last saved to or opened from; null until then.
        /// </summary>
        public string FileName { get; internal set; }

        /// <summary>
        /// Asks for a project file and saves the project to it.
        /// </summary>
        public AppErrors SaveAs()
        {
            var dialog = new SaveFileDlg();
            string folder = FileName == null ? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) : Path.GetDirectoryName(FileName);
            if (!dialog.ShowDialog(Constants.Filters.PSProjectType, folder, _project.FriendlyName))
            {
                OnSaveProjectCompleted(false, null);
                return AppErrors.None;
            }
            return Save(dialog.FileName);
        }

        /// <summary>
        /// Writes the project, serialized, as the one project asset of the file, and the bytes of
        /// its photos and clip art as image assets under the ids that the elements name.
        /// </summary>
        public AppErrors Save(string fileName)
        {
            var images = new List<ImageAsset>();
            foreach (FacetData page in _project.Children)
            {
                foreach (LayerData layer in page.Children)
                {
                    AddImages(layer.Children, images);
                }
            }
            var asset = new ProjectAsset(_project.Id)
            {
                FriendlyName = _project.FriendlyName,
                Blob = XmlData.SerializeObject(_project),
                Paperstock = _project.PaperStock.Id,
                ProjectLayout = _project.PaperLayout.Id,
                FacetCount = _project.Children.Count,
                ImageIds = images.ConvertAll(image => image.Id),
                ProjectVersion = _project.ContentVersion,
                LastUsed = DateTime.Now.Ticks
            };

            Guid handle;
            ErrorCode result = DataProvider.SynchronousSaveAndCloseProject(Guid.Empty, fileName, asset, images, out handle);
            if (result != ErrorCode.Success)
            {
                Logger.SLogLine(this, Logger.Level.Error, "The project was not saved: " + result);
                OnSaveProjectCompleted(false, null);
                return AppErrors.File_IO_Critical;
            }

            FileName = fileName;
            OnSaveProjectCompleted(true, new List<string> { fileName });
            return AppErrors.ProjectSaved;
        }

        /// <summary>
        /// The data layer writes an image asset's bytes, its ImageAttributes (name, size, unit,
        /// format, type) and, for a photo, its edit data.
        /// </summary>
        private static void AddImages(IEnumerable<DesignElementData> elements, List<ImageAsset> images)
        {
            foreach (DesignElementData element in elements)
            {
                var photo = element as RasterImageData;
                var clipArt = element as VectorImageData;
                if (photo != null && photo.Bytes != null)
                {
                    var image = new RasterImageAsset(photo.RasterAssetId)
                    {
                        FriendlyName = photo.FriendlyName,
                        OriginalFilename = photo.OriginalFileName,
                        ImageUnit = photo.MeasurementUnit,
                        ImageFormat = photo.Format,
                        ImageType = photo.ImageType,
                        Size = photo.Bytes.Length,
                        LastUsed = DateTime.Now.Ticks
                    };
                    new ImageEditData(photo).CopyTo(image);
                    images.Add(image);
                }
                if (clipArt != null && clipArt.Bytes != null)
                {
                    images.Add(new VectorImageAsset(clipArt.VectorAssetId)
                    {
                        FriendlyName = clipArt.FriendlyName,
                        OriginalFilename = clipArt.OriginalFileName,
                        Blob = clipArt.Bytes,
                        ImageWidth = clipArt.PixelWidth,
                        ImageHeight = clipArt.PixelHeight,
                        ImageUnit = clipArt.MeasurementUnit,
                        ImageFormat = clipArt.Format,
                        ImageType = clipArt.ImageType,
                        Size = clipArt.Bytes.Length,
                        LastUsed = DateTime.Now.Ticks
                    });
                }
                if (element is ContainerData)
                {
                    AddImages(((ContainerData)element).Children, images);
                }
            }
        }

        public AppErrors SaveToJpg(string fileName)
        {
            return SaveToJpg(fileName, true, false);
        }

        /// <summary>
        /// Writes the picture of the project's page. A blank page is drawn at once, so no progress
        /// is shown.
        /// </summary>
        public AppErrors SaveToJpg(string fileName, bool showProgress, bool alwaysOverwriteFiles)
        {
            if (!alwaysOverwriteFiles && File.Exists(fileName))
            {
                var prompt = new UserPromptMessage(this,
                                                   string.Format(REPLACE_FILE_PROMPT, fileName),
                                                   REPLACE_FILE_HEADER,
                                                   UserPromptMessageAllowedOptions.YesNo,
                                                   UserPromptMessageType.Question);
                Messenger.Default.Send(prompt);
                if (prompt.PromptMessageResult != UserPromptMessageResult.Yes)
                {
                    OnSaveProjectCompleted(false, null);
                    return AppErrors.None;
                }
            }

            try
            {
                PageRenderer.SaveToJpg(_project, fileName);
            }
            catch (Exception ex)
            {
                Logger.SLogException(this, Logger.Level.Error, "The picture of the project was not saved", ex);
                OnSaveProjectCompleted(false, null);
                return AppErrors.File_IO_Critical;
            }

            OnSaveProjectCompleted(true, new List<string> { fileName });
            return AppErrors.None;
        }

        private void OnSaveProjectCompleted(bool successful, List<string> fileNames)
        {
            if (SaveProjectCompleted != null)
            {
                SaveProjectCompleted(this, new SaveProjectCompletedEventArgs(successful, fileNames));
            }
        }
    }
}
