using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Solmetix.Common.Data;
using Solmetix.Common.Utilities.AppMessages;
using Solmetix.Data.Model;
using Solmetix.Data.Online;
using Solmetix.PrintShop.Resources;

namespace PrintShop
{
    /// <summary>
    /// The art library, through the data layer's own calls: a keyword search of the user's own art
    /// (the user library) or of the online content (its art, by category too, or its projects),
    /// listed with the thumbnails that the data layer loads into the results. Import adds an image
    /// file to the user library, under its default subcategory; a result of the user library gets
    /// its friendly name and tags saved, or is deleted; any result can be made a favourite.
    /// Opened from the open project window (with its Place), Insert places the chosen art on the
    /// selected page; opened from the main window, Open downloads the chosen online project, opens
    /// it and closes the library (ProjectOpened). The searches, the import, the downloads and the
    /// online calls need the running program; the rest runs without WPF.
    /// </summary>
    public class ArtLibraryViewModel : ViewModelBase
    {
        /// <summary>
        /// One page of results; the search asks for no more.
        /// </summary>
        private const uint RESULTS = 200;

        /// <summary>
        /// The keyword that the searches take as "everything", used when none is given.
        /// </summary>
        private const string ALL = "!ALL";

        private static readonly KeyValuePair<string, Guid> AllCategories = new KeyValuePair<string, Guid>("All categories", Guid.Empty);

        private readonly object _messageTarget;
        private readonly Func<DesignElementData, bool> _place;
        private bool _online;
        private string _keywords;
        private List<KeyValuePair<string, Guid>> _categories = new List<KeyValuePair<string, Guid>> { AllCategories };
        private List<SearchResponseItem> _results = new List<SearchResponseItem>();
        private SearchResponseItem _selectedResult;
        private string _friendlyName;
        private string _tags;
        private string _status;

        /// <summary>
        /// place puts an element on the open project's selected page (false when there is none);
        /// null when no project is open, as from the main window.
        /// </summary>
        public ArtLibraryViewModel(object messageTarget, Func<DesignElementData, bool> place)
        {
            _messageTarget = messageTarget;
            _place = place;
            SearchCommand = new RelayCommand(Search);
            SaveCommand = new RelayCommand(Save, () => IsUserResult);
            DeleteCommand = new RelayCommand(Delete, () => IsUserResult);
            InsertCommand = new RelayCommand(Insert, () => _place != null && IsResultSelected && SelectedResult.AssetType != EnumAssetType.Project);
            OpenCommand = new RelayCommand(Open, () => _place == null && IsResultSelected && SelectedResult.AssetType == EnumAssetType.Project);
        }

        public RelayCommand SearchCommand { get; private set; }
        public RelayCommand SaveCommand { get; private set; }
        public RelayCommand DeleteCommand { get; private set; }
        public RelayCommand InsertCommand { get; private set; }
        public RelayCommand OpenCommand { get; private set; }

        /// <summary>
        /// Search the online content rather than the user library; its categories are fetched the
        /// first time.
        /// </summary>
        public bool Online
        {
            get { return _online; }
            set
            {
                _online = value;
                if (value && _categories.Count == 1)
                {
                    LoadCategories();
                }
                RaisePropertyChanged("Online");
            }
        }

        /// <summary>
        /// Online, search the projects rather than the art.
        /// </summary>
        public bool Projects { get; set; }

        /// <summary>
        /// Keywords separated by commas; each must be one of a result's tags or keywords.
        /// </summary>
        public string Keywords
        {
            get { return _keywords; }
            set
            {
                _keywords = value;
                RaisePropertyChanged("Keywords");
            }
        }

        /// <summary>
        /// The online content's art categories by name, after "All categories" (Guid.Empty).
        /// </summary>
        public List<KeyValuePair<string, Guid>> Categories
        {
            get { return _categories; }
            private set
            {
                _categories = value;
                RaisePropertyChanged("Categories");
            }
        }

        public Guid SelectedCategory { get; set; }

        public List<SearchResponseItem> Results
        {
            get { return _results; }
            private set
            {
                _results = value;
                RaisePropertyChanged("Results");
            }
        }

        /// <summary>
        /// Choosing a result shows its friendly name, tags and favourite.
        /// </summary>
        public SearchResponseItem SelectedResult
        {
            get { return _selectedResult; }
            set
            {
                _selectedResult = value;
                _friendlyName = value == null ? null : value.Metadata.FriendlyName;
                _tags = value == null || value.Metadata.Tags == null ? null : string.Join(", ", value.Metadata.Tags);
                foreach (string name in new[] { "SelectedResult", "FriendlyName", "Tags", "Favorite", "IsResultSelected", "IsUserResult" })
                {
                    RaisePropertyChanged(name);
                }
            }
        }

        public bool IsResultSelected
        {
            get { return _selectedResult != null; }
        }

        /// <summary>
        /// Only the user's own art is renamed, tagged and deleted.
        /// </summary>
        public bool IsUserResult
        {
            get { return IsResultSelected && _selectedResult.SourceRepository == SearchResponseItem.EnumSourceRepository.User; }
        }

        public string FriendlyName
        {
            get { return _friendlyName; }
            set { _friendlyName = value; }
        }

        /// <summary>
        /// The chosen result's tags, separated by commas.
        /// </summary>
        public string Tags
        {
            get { return _tags; }
            set { _tags = value; }
        }

        /// <summary>
        /// Marking or unmarking the chosen result as a favourite is written at once.
        /// </summary>
        public bool Favorite
        {
            get { return IsResultSelected && _selectedResult.Metadata.Favorite; }
            set
            {
                if (!IsResultSelected)
                {
                    return;
                }
                ErrorCode result = DataProvider.SynchronousSetFavorite(_selectedResult.Id, value);
                if (result == ErrorCode.Success)
                {
                    _selectedResult.Metadata.Favorite = value;
                }
                Status = result == ErrorCode.Success ? null : "The favorite was not saved: " + result;
                RaisePropertyChanged("Favorite");
            }
        }

        /// <summary>
        /// What the last action did, or why it failed.
        /// </summary>
        public string Status
        {
            get { return _status; }
            private set
            {
                _status = value;
                RaisePropertyChanged("Status");
            }
        }

        /// <summary>
        /// True once Open has opened an online project (OpenProject), to be shown in the open
        /// project window.
        /// </summary>
        public bool ProjectOpened { get; private set; }

        private static List<string> Split(string list)
        {
            return (list ?? string.Empty).Split(',').Select(word => word.Trim()).Where(word => word.Length > 0).ToList();
        }

        private void LoadCategories()
        {
            ArtCategoryResponseDecoder categories = OnlineServerSupport.GetArtCategories();
            var list = new List<KeyValuePair<string, Guid>> { AllCategories };
            for (int i = 0; categories.CategoryId != null && i < categories.CategoryId.Length; i++)
            {
                list.Add(new KeyValuePair<string, Guid>(categories.CategoryName[i], categories.CategoryId[i]));
            }
            Categories = list;
        }

        /// <summary>
        /// The user library searches the user database; the online content is the catalogue's
        /// search, whose local part finds nothing without the shipped metadata database.
        /// </summary>
        private void Search()
        {
            SearchRequest request;
            if (Online && Projects)
            {
                request = new ProjectGallerySearchRequest(SearchRequest.EnumTargetRepository.PrintShop);
            }
            else
            {
                request = new ArtGallerySearchRequest(Online ? SearchRequest.EnumTargetRepository.PrintShop : SearchRequest.EnumTargetRepository.User);
                if (Online && SelectedCategory != Guid.Empty)
                {
                    request.CategoriesFilter = new List<Guid> { SelectedCategory };
                }
            }
            List<string> keywords = Split(Keywords);
            request.Keywords = keywords.Count == 0 ? new List<string> { ALL } : keywords;
            request.Count = RESULTS;
            // The online search shows its results with a placeholder thumbnail until theirs load:
            // the data layer's blank default image brush.
            RasterImageAsset placeholder;
            if (DataProvider.SynchronousGetDefaultImageBrush(out placeholder) == ErrorCode.Success)
            {
                request.PlaceholderThumbnail = placeholder.Blob;
            }

            SearchResponse response = request.Submit(null, null);
            Results = response.Items.ToList();
            SelectedResult = null;
            EnumSearchResultStatus status = Online ? response.OnlineStatus : response.LocalStatus;
            Status = status == EnumSearchResultStatus.Succeeded
                ? string.Format("{0} of {1} found.", Results.Count, response.ResultSetTotalSize)
                : "The search failed: " + status + (response.Exception == null ? string.Empty : " (" + response.Exception.Message + ")");
        }

        /// <summary>
        /// Adds an image file to the user library (a vector file only where the edition allows)
        /// and lists the library.
        /// </summary>
        public void Import(string fileName)
        {
            ImageAsset image = ImageAsset.Create(fileName);
            ErrorCode result = image == null ? ErrorCode.FileInvalid
                : DataProvider.SynchronousAddChildAsset(DataProvider.SynchronousGetDefaultUserArtSubcategory(), image);
            if (result != ErrorCode.Success)
            {
                Status = "The image was not imported: " + result;
                return;
            }
            Online = false;
            Keywords = null;
            Search();
            Status = image.FriendlyName + " was imported.";
        }

        /// <summary>
        /// Writes the chosen result's friendly name and tags; its favourite stays as it is.
        /// </summary>
        private void Save()
        {
            var meta = new Metadata { FriendlyName = FriendlyName, Tags = Split(Tags) };
            ErrorCode result = new MetadataWriteRequest { AssetId = _selectedResult.Id, Meta = meta }.Write(null, null).Result;
            if (result == ErrorCode.Success)
            {
                _selectedResult.Metadata.FriendlyName = meta.FriendlyName;
                _selectedResult.Metadata.Tags = meta.Tags;
            }
            Status = result == ErrorCode.Success ? "Saved." : "Not saved: " + result;
        }

        private void Delete()
        {
            ErrorCode result = DataProvider.SynchronousDeleteAsset(_selectedResult.Id);
            if (result != ErrorCode.Success)
            {
                Status = "Not deleted: " + result;
                return;
            }
            Results = Results.Where(item => item != _selectedResult).ToList();
            SelectedResult = null;
            Status = "Deleted.";
        }

        /// <summary>
        /// The chosen art's bytes come from the user library, the shipped art or, downloaded, from
        /// the online content.
        /// </summary>
        private void Insert()
        {
            ImageAsset image;
            ErrorCode result = DataProvider.SynchronousGetSingleImageAsset(_selectedResult.Metadata.Collection, _selectedResult.Id,
                ((IAssetImage)_selectedResult).OriginalFilename, out image);
            if (result != ErrorCode.Success || image.Blob == null)
            {
                Status = "The art was not found: " + result;
                return;
            }
            Place(_selectedResult, image.Blob);
        }

        /// <summary>
        /// Places an image that the search found on the selected page as it is: a vector image as
        /// clip art, any other as a photo, holding its bytes under its asset id (as Save As writes
        /// them), with its name, file name, pixel size (also its size on the page), unit, format and
        /// type, and a photo with its rotation and crop.
        /// </summary>
        private bool Place(SearchResponseItem item, byte[] bytes)
        {
            var image = (IAssetImage)item;
            DesignElementData element;
            if (item.AssetType == EnumAssetType.VectorImage)
            {
                element = new VectorImageData
                {
                    VectorAssetId = item.Id,
                    OriginalFileName = image.OriginalFilename,
                    Bytes = bytes,
                    PixelWidth = image.ImageWidth,
                    PixelHeight = image.ImageHeight,
                    MeasurementUnit = image.ImageUnit,
                    Format = image.ImageFormat,
                    ImageType = image.ImageType
                };
            }
            else
            {
                element = new RasterImageData
                {
                    RasterAssetId = item.Id,
                    OriginalFileName = image.OriginalFilename,
                    Bytes = bytes,
                    PixelWidth = image.ImageWidth,
                    PixelHeight = image.ImageHeight,
                    OriginalSize = new Size(image.ImageWidth, image.ImageHeight),
                    MeasurementUnit = image.ImageUnit,
                    Format = image.ImageFormat,
                    ImageType = image.ImageType,
                    RotationAngle = image.RotationAngle,
                    Crop = image.Crop
                };
            }
            element.FriendlyName = item.Metadata.FriendlyName;
            element.Size = new Size(image.ImageWidth, image.ImageHeight);

            bool placed = _place(element);
            Status = placed ? element.FriendlyName + " was placed on the page." : "Select a page first.";
            return placed;
        }

        /// <summary>
        /// The data layer downloads the chosen online project and OpenProject opens it; the
        /// library closes.
        /// </summary>
        private void Open()
        {
            ProjectOpened = OpenProject.OpenOnline((ProjectSearchResponseItem)_selectedResult);
            if (ProjectOpened)
            {
                Messenger.Default.Send(new CloseWindowMessage(_messageTarget, false));
            }
            Status = ProjectOpened ? null : "The project was not opened.";
        }
    }
}
