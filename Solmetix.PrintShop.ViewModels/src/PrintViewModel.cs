/*
 * Builds the state behind a print dialog from the local print server and a project's data. The
 * constructor lists local and connected print queues, drops any whose name contains one of the two
 * PDF printer names, selects the server's default queue or else the first one, and reads that
 * queue's print capabilities XML to fill the page size and resolution lists. Most properties raise
 * change notifications, and orientation, copy count, page size and resolution also write through
 * to the selected queue's UserPrintTicket. Choosing another queue by name reloads its
 * capabilities, and Cleanup disposes every loaded queue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.ComponentModel.Design;
using System.Linq;
using System.Printing;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Xps.Serialization;
using Solmetix.Common.Data;
using Solmetix.Common.Utilities.Printing;
using Solmetix.Controls;
using Solmetix.PrintShop.Models;
using Solmetix.PrintShop.ViewModels.Extensions;
using Solmetix.PrintShop.ViewModels.Framework;
using GalaSoft.MvvmLight;
using Solmetix.PrintShop.SKUs;

namespace Solmetix.PrintShop.ViewModels {
	public class PrintViewModel : ViewModelBase {
		#region Constants

		/// <summary>
		/// Matched with Contains, so any queue whose name merely includes this text is excluded as
		/// well.
		/// </summary>
		private const string AMYUNI_PDF_PRINTER = "Amyuni PDF";
		private const string ZENVAZO_PDF_PRINTER = "Zenvazo PDF";
		/// <summary>
		/// Accepts only digits, a hyphen and digits, such as "3-7"; spaces or other separators make
		/// the text invalid.
		/// </summary>
		private const string PAGE_RANGE_PATTERN = "^[0-9]+-[0-9]+$";
		/// <summary>
		/// Compared with the project type's friendly name after ToLower, so the match ignores case.
		/// </summary>
		private const string PROJECT_TYPE_LABEL_SHEET = "label sheet";
		private const string SINGLE_PAGE_PATTERN = "^[0-9]+$";
		/// <summary>
		/// These names are the ones passed to RaisePropertyChanged by the matching private setters.
		/// </summary>
		public static readonly string QualitativeResolutionsPropertyName = "QualitativeResolutions";
		public static readonly string QuantitativeResolutionsPropertyName = "QuantitativeResolutions";
		public static readonly string SelectedPageResolutionPropertyName = "SelectedPageResolution";

		#endregion Constants

		#region Static Fields

		/// <summary>
		/// One shared instance per quality level; the qualitative list and the initial and reset
		/// selections all use these same objects.
		/// </summary>
		private static readonly PageResolution _draftPageResolution = new PageResolution(PageQualitativeResolution.Draft);
		private static readonly PageResolution _highPageResolution = new PageResolution(PageQualitativeResolution.High);
		private static readonly PageResolution _normalPageResolution = new PageResolution(PageQualitativeResolution.Normal);

		#endregion Static Fields

		#region Fields

		/// <summary>
		/// Keyed by each queue's FullName; Dictionary.Add throws on a repeated key. This view model
		/// owns the queues and Cleanup disposes them.
		/// </summary>
		private readonly IDictionary<string, PrintQueue> _availablePrintQueues;
		private readonly ProjectData _projectData;

		/// <summary>
		/// Output size is kept as the paper stock size divided by 96, the WPF units per inch.
		/// </summary>
		private double _absolutePrintHeight;
		private double _absolutePrintWidth;
		private bool _isLandscapeOrientation;
		private bool _isPageRangeAll;
		private bool _isPageRangeSelect;
		private bool _isPortraitOrientation;
		private bool _isPrintBothSides;
		private bool _isPrintInsideOnly;
		private bool _isPrintOutsideOnly;
		private int _maxNumberOfItems;
		private int _numberOfCopies;
		private int _numberOfItems;


		private string _pageRangeText;
		private PageSizeList _pageSizeList;
		private int _percentageScaleHeight;
		private int _percentageScaleWidth;


		private List<PageResolution> _qualitativeResolutions;
		private List<PageResolution> _quantitativeResolutions;
		private PageResolution _selectedPageResolution;
		private PageSize _selectedPageSize;
		private int _selectedStartingCell;

		#endregion Fields

		#region Constructors

		public PrintViewModel(ProjectData projectData, Action noAvailablePrintQueues) {
			_projectData = projectData;
			_availablePrintQueues = new Dictionary<string, PrintQueue>();
			// The server is disposed when this block ends, but the queues obtained from it stay in
			// the dictionary.
			using (LocalPrintServer localPrintServer = new LocalPrintServer()) {
				// Asks for both locally installed queues and queues connected from other servers.
				PrintQueueCollection printQueues = localPrintServer.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections });
			    // The query is deferred and only runs when LoadPrintQueues enumerates it, while
			    // the server is still open.
			    IEnumerable<PrintQueue> filteredPrintQueues =
			        from p in printQueues
			        where (!p.Name.Contains(ZENVAZO_PDF_PRINTER)) &&
			              (!p.Name.Contains(AMYUNI_PDF_PRINTER))
			        orderby p.FullName
			        select p;

			    LoadPrintQueues(localPrintServer, filteredPrintQueues);

                // With no queue at all, the callback runs and the constructor returns here, so the
                // lists, orientation flags, copy count and sizes stay at their default values.
                if (PrintQueue == null) {
                    if (noAvailablePrintQueues != null) {
                        noAvailablePrintQueues();
                    }
                    return;
                }
                    
				InitializeQualitativeResolutions();
				_selectedPageResolution = _normalPageResolution;
				_pageSizeList = new PageSizeList();
				_quantitativeResolutions = new List<PageResolution>();
				// Page sizes and numeric resolutions both come from the one capabilities document
				// of the selected queue.
				using (MemoryStream stream = PrintQueue.GetPrintCapabilitiesAsXml()) {
					_pageSizeList.Load(stream);
					_quantitativeResolutions.LoadWithPageResolutions(stream);
				}
				// Selects the listed size whose media name equals the queue's default ticket size,
				// or null when none matches.
				_selectedPageSize = _pageSizeList.Where(p => p.PageMediaSizeName == PrintQueue.DefaultPrintTicket.PageMediaSize.PageMediaSizeName).FirstOrDefault();
			}

			// The project's paper layout decides the starting orientation on the ticket, and the
			// two orientation flags below are then read back from the ticket.
			if (projectData.PaperLayout.Orientation == Solmetix.PrintShop.SKUs.Constants.PageOrientation.LANDSCAPE) {
				PrintQueue.UserPrintTicket.PageOrientation = System.Printing.PageOrientation.Landscape;
			} else {
				PrintQueue.UserPrintTicket.PageOrientation = System.Printing.PageOrientation.Portrait;
			}
			// Initial choices: both sides, all pages, and one copy.
			_isPrintBothSides = true;
			_isPortraitOrientation = PrintQueue.UserPrintTicket.PageOrientation == System.Printing.PageOrientation.Portrait;
			_isLandscapeOrientation = PrintQueue.UserPrintTicket.PageOrientation == System.Printing.PageOrientation.Landscape;
			_isPageRangeAll = true;
			IsProjectMultifaceted = projectData.Children.Count > 1;
			_numberOfCopies = 1;
			_numberOfItems = projectData.NumberOfItems;
			// Capacity is the sheet's grid, for example 3 rows by 10 columns gives 30 cells.
			_maxNumberOfItems = projectData.PaperStock.Rows * projectData.PaperStock.Cols;
			// Label sheet projects keep a fixed output size, so the size and scale setters below
			// ignore new values for them.
			CanChangeOutputSize = projectData.ProjectType.FriendlyName.ToLower() != PROJECT_TYPE_LABEL_SHEET;
			
			_absolutePrintWidth = _projectData.PaperStock.Width / 96;
			_absolutePrintHeight = _projectData.PaperStock.Height / 96;
			_percentageScaleWidth = 100;
			_percentageScaleHeight = 100;

		}

		#endregion Constructors

		#region Properties

		public double AbsolutePrintHeight {
			get {
				return _absolutePrintHeight;
			}
			set {
				// When the output size is fixed, the value is dropped silently and no notification
				// is raised.
				if (_absolutePrintHeight != value && CanChangeOutputSize) {
					double oldValue = _absolutePrintHeight;
					_absolutePrintHeight = value;
					RaisePropertyChanged("AbsolutePrintHeight", oldValue, value, true);
				}
			}
		}

		public double AbsolutePrintWidth {
			get {
				return _absolutePrintWidth;
			}
			set {
				if ((_absolutePrintWidth != value) && CanChangeOutputSize) {
					double oldValue = _absolutePrintWidth;
					_absolutePrintWidth = value;
					RaisePropertyChanged("AbsolutePrintWidth", oldValue, value, true);
				}
			}
		}

		public PageSizeList AvailablePageSizes {
			get {
				return _pageSizeList;
			}
			set {
				if (_pageSizeList != value) {
					PageSizeList oldValue = _pageSizeList;
					_pageSizeList = value;
					RaisePropertyChanged("AvailablePageSizes", oldValue, value, true);
					
				}
			}
		}

		/// <summary>
		/// Returns a fresh copy of the keys, which are queue FullNames, so callers cannot change
		/// the dictionary through it.
		/// </summary>
		public string[] AvailablePrintQueueNames {
			get {
				string[] temp = new string[_availablePrintQueues.Count];
				_availablePrintQueues.Keys.CopyTo(temp, 0);
				return temp;
			}
		}

		public bool CanChangeOutputSize { get; private set; }

		/// <summary>
		/// Setting true writes Landscape to the ticket; setting false only clears the flag.
		/// IsPortraitOrientation is not touched here, so the two flags are set independently.
		/// </summary>
		public bool IsLandscapeOrientation {
			get {
				return _isLandscapeOrientation;
			}
			set {
				if (_isLandscapeOrientation != value) {
					var oldValue = _isLandscapeOrientation;
					_isLandscapeOrientation = value;
					if (value) {
						PrintQueue.UserPrintTicket.PageOrientation = System.Printing.PageOrientation.Landscape;
					}
					RaisePropertyChanged("IsLandscapeOrientation", oldValue, value, true);
				}
			}
		}

		/// <summary>
		/// While both the project and the model are double-sided, the getter forces and stores
		/// true, so the stored value stays true even after double-sided printing is later turned
		/// off.
		/// </summary>
		public bool IsPageRangeAll {
			get {
				if (IsProjectDoubleSided && PrintModel.IsPrintDoubledSided) {
					_isPageRangeAll = true;
				}
				return _isPageRangeAll;
			}
			set {
				if (_isPageRangeAll != value) {
					var oldValue = _isPageRangeAll;
					_isPageRangeAll = value;
					RaisePropertyChanged("IsPageRangeAll", oldValue, value, true);
				}
			}
		}

		/// <summary>
		/// Counterpart of IsPageRangeAll: forced and stored as false while double-sided printing of
		/// a double-sided project is on.
		/// </summary>
		public bool IsPageRangeSelect {
			get {
				if (IsProjectDoubleSided && PrintModel.IsPrintDoubledSided) {
					_isPageRangeSelect = false;
				}
				return _isPageRangeSelect;
			}
			set {
				if (_isPageRangeSelect != value) {
					var oldValue = _isPageRangeSelect;
					_isPageRangeSelect = value;
					RaisePropertyChanged("IsPageRangeSelect", oldValue, value, true);
				}
			}
		}

		/// <summary>
		/// Text like "5" or "3-7" is valid. Empty or null text counts as valid only while page
		/// selection mode is off.
		/// </summary>
		public bool IsPageRangeValid {
			get {
				if (!string.IsNullOrEmpty(_pageRangeText)) {
					Regex singlePage = new Regex(SINGLE_PAGE_PATTERN);
					Regex specificPageRange = new Regex(PAGE_RANGE_PATTERN);
					return singlePage.IsMatch(_pageRangeText) || specificPageRange.IsMatch(_pageRangeText);
				} else {
					return !_isPageRangeSelect;
				}
			}
		}

		public bool IsPortraitOrientation {
			get {
				return _isPortraitOrientation;
			}
			set {
				if (_isPortraitOrientation != value) {
					var oldValue = _isPortraitOrientation;
					_isPortraitOrientation = value;
					if (value) {
						PrintQueue.UserPrintTicket.PageOrientation = System.Printing.PageOrientation.Portrait;
					}
					RaisePropertyChanged("IsPortraitOrientation", oldValue, value, true);
				}
			}
		}

		public bool IsPrintBothSides {
			get {
				return _isPrintBothSides;
			}
			set {
				if (_isPrintBothSides != value) {
					var oldValue = _isPrintBothSides;
					_isPrintBothSides = value;
					RaisePropertyChanged("IsPrintBothSides", oldValue, value, true);
				}
			}
		}

		/// <summary>
		/// Kept on PrintModel rather than in a field. A change resets IsPrintBothSides to true and
		/// notifies both range properties, because their getters depend on this value.
		/// </summary>
		public bool IsPrintDoubleSided {
			get {
				return PrintModel.IsPrintDoubledSided;
			}
			set {
				if (PrintModel.IsPrintDoubledSided != value) {
					var oldValue = PrintModel.IsPrintDoubledSided;
					PrintModel.IsPrintDoubledSided = value;
					IsPrintBothSides = true;
					RaisePropertyChanged("IsPrintDoubleSided", oldValue, value, true);
					RaisePropertyChanged("IsPageRangeAll");
					RaisePropertyChanged("IsPageRangeSelect");
				}
			}
		}

		public bool IsPrintInsideOnly {
			get {
				return _isPrintInsideOnly;
			}
			set {
				if (_isPrintInsideOnly != value) {
					var oldValue = _isPrintInsideOnly;
					_isPrintInsideOnly = value;
					RaisePropertyChanged("IsPrintInsideOnly", oldValue, value, true);
				}
			}
		}

		public bool IsPrintInstructions {
			get {
				return PrintModel.IsPrintInstructions;
			}
			set {
				if (PrintModel.IsPrintInstructions != value) {
					var oldValue = PrintModel.IsPrintInstructions;
					PrintModel.IsPrintInstructions = value;
					RaisePropertyChanged("IsPrintInstructions", oldValue, value, true);
				}
			}
		}

		public bool IsPrintOutsideOnly {
			get {
				return _isPrintOutsideOnly;
			}
			set {
				if (_isPrintOutsideOnly != value) {
					var oldValue = _isPrintOutsideOnly;
					_isPrintOutsideOnly = value;
					RaisePropertyChanged("IsPrintOutsideOnly", oldValue, value, true);
				}
			}
		}

		/// <summary>
		/// Worked out again from the project data on every read.
		/// </summary>
		public bool IsProjectDoubleSided {
			get {
				return ProjectHelpers.GetDoubleSided(_projectData);
			}
		}

		public bool IsProjectMultifaceted { get; private set; }

		public int NumberOfCopies {
			get {
				return _numberOfCopies;
			}
			set {
				if (_numberOfCopies != value) {
					var oldValue = _numberOfCopies;
					_numberOfCopies = value;
					// The ticket's copy count follows this value so that printing uses it.
					PrintQueue.UserPrintTicket.CopyCount = value;

					RaisePropertyChanged("NumberOfCopies", oldValue, value, true);
				}
			}
		}
		public int MaxNumberOfItems {
			get {
				return _maxNumberOfItems;
			}
			set {
				if (_maxNumberOfItems != value) {
					var oldValue = _maxNumberOfItems;
					_maxNumberOfItems = value;

					RaisePropertyChanged("MaxNumberOfItems", oldValue, value, true);
				}
			}
		}

		public int NumberOfItems {
			get {
				return _numberOfItems;
			}
			set {
				if (_numberOfItems != value) {
					var oldValue = _numberOfItems;
					_numberOfItems = value;
					RaisePropertyChanged("NumberOfItems", oldValue, value, true);
				}
			}
		}

		/// <summary>
		/// "3-7" gives PageRange(3, 7), "5" gives PageRange(5), and empty or invalid text gives the
		/// default range. The patterns do not limit the number of digits, and int.Parse throws for
		/// a value beyond int range.
		/// </summary>
		public PageRange PageRange {
			get {
				if (!string.IsNullOrEmpty(_pageRangeText) && IsPageRangeValid && _pageRangeText.Contains('-')) {
					string[] pageRangeMinMax = _pageRangeText.Split('-');
					return new PageRange(int.Parse(pageRangeMinMax[0]), int.Parse(pageRangeMinMax[1]));
				} else if (!string.IsNullOrEmpty(_pageRangeText) && IsPageRangeValid) {
					return new PageRange(int.Parse(_pageRangeText));
				} else {
					return default(PageRange);
				}
			}
		}

		public string PageRangeText {
			get {
				return _pageRangeText;
			}
			set {
				if (_pageRangeText != value) {
					var oldValue = _pageRangeText;
					_pageRangeText = value;
					// Typing a range switches to selection mode; IsPageRangeAll is not cleared
					// here.
					IsPageRangeSelect = true;
					RaisePropertyChanged("PageRangeText", oldValue, value, true);
				}
			}
		}

		public int PercentageScaleHeight {
			get {
				return _percentageScaleHeight;
			}
			set {
				// Like the absolute sizes, scale changes are ignored for projects whose output
				// size is fixed.
				if ((_percentageScaleHeight != value) && CanChangeOutputSize) {
					int oldValue = _percentageScaleHeight;
					_percentageScaleHeight = value;
					RaisePropertyChanged("PercentageScaleHeight", oldValue, value, true);
				}
			}
		}

		public int PercentageScaleWidth {
			get {
				return _percentageScaleWidth;
			}
			set {
				if ((_percentageScaleWidth != value) && CanChangeOutputSize) {
					int oldValue = _percentageScaleWidth;
					_percentageScaleWidth = value;
					
					RaisePropertyChanged("PercentageScaleWidth", oldValue, value, true);
				}
			}
		}

		/// <summary>
		/// Null only when no queue was found; it is set in LoadPrintQueues and replaced in
		/// SelectedPrintQueueName. Every property that touches the ticket needs it.
		/// </summary>
		public PrintQueue PrintQueue { get; private set; }

		/// <summary>
		/// Replacing the ticket fills a missing orientation with Portrait and a missing copy count
		/// with 1. The flags are then derived from it, with ReverseLandscape also counted as
		/// landscape, and bound properties are refreshed.
		/// </summary>
		public PrintTicket PrintTicket {
			get {
				return PrintQueue.UserPrintTicket;
			}
			set {
				PrintQueue.UserPrintTicket = value;
				if (!PrintQueue.UserPrintTicket.PageOrientation.HasValue) {
					PrintQueue.UserPrintTicket.PageOrientation = System.Printing.PageOrientation.Portrait;
				}
				if (!PrintQueue.UserPrintTicket.CopyCount.HasValue) {
					PrintQueue.UserPrintTicket.CopyCount = 1;
				}
				_isLandscapeOrientation = (PrintQueue.UserPrintTicket.PageOrientation == System.Printing.PageOrientation.Landscape
											|| PrintQueue.UserPrintTicket.PageOrientation == System.Printing.PageOrientation.ReverseLandscape);
				_isPortraitOrientation = !_isLandscapeOrientation;
				_numberOfCopies = PrintQueue.UserPrintTicket.CopyCount.GetValueOrDefault();
				RaisePropertyChanged("IsPortraitOrientation");
				RaisePropertyChanged("IsLandscapeOrientation");
				RaisePropertyChanged("NumberOfCopies");
				RaisePropertyChanged("NumberOfItems");
				RaisePropertyChanged("SelectedStartingCell");
			}
		}

		public List<PageResolution> QualitativeResolutions {
			get {
				return _qualitativeResolutions;
			}
			// Private, so only this class can swap the list; a swap raises a notification with the
			// old and new lists.
			private set {
				if (_qualitativeResolutions != value) {
					var oldValue = _qualitativeResolutions;
					_qualitativeResolutions = value;
					RaisePropertyChanged(QualitativeResolutionsPropertyName, oldValue, value, true);
				}
			}
		}

		public List<PageResolution> QuantitativeResolutions {
			get {
				return _quantitativeResolutions;
			}
			private set {
				if (_quantitativeResolutions != value) {
					var oldValue = _quantitativeResolutions;
					_quantitativeResolutions = value;
					RaisePropertyChanged(QuantitativeResolutionsPropertyName, oldValue, value, true);
				}
			}
		}

		public PageResolution SelectedPageResolution {
			get {
				return _selectedPageResolution;
			}
			set {
				if (_selectedPageResolution != value) {
					PageResolution oldValue = _selectedPageResolution;
					_selectedPageResolution = value;
					RaisePropertyChanged(SelectedPageResolutionPropertyName, oldValue, value, true);
				}
			}
		}

		public PageSize SelectedPageSize {
			get {
				return _selectedPageSize;
			}
			set {
				if (_selectedPageSize != value) {
					PageSize oldValue = _selectedPageSize;
					_selectedPageSize = value;
					// A null value, when the printer's default size is not listed, leaves the ticket's
					// size as it is.
					if (value != null)
						PrintQueue.UserPrintTicket.PageMediaSize = new PageMediaSize(value.PageMediaSizeName, value.Width, value.Height);
					RaisePropertyChanged("SelectedPageSize", oldValue, value, true);
				}
			}
		}

		/// <summary>
		/// Getter and setter both read PrintQueue, so they need a selected queue.
		/// </summary>
		public string SelectedPrintQueueName {
			get {
				return PrintQueue.FullName;
			}
			set {
				if (PrintQueue.FullName != value) {
					var oldValue = PrintQueue.FullName;
					// Indexing throws KeyNotFoundException for a name that is not one of
					// AvailablePrintQueueNames.
					PrintQueue = _availablePrintQueues[value];
					// The new queue's ticket takes the current orientation and copy count, so the
					// user's choices carry over.
					if ( IsPortraitOrientation ) 
					    PrintQueue.UserPrintTicket.PageOrientation = System.Printing.PageOrientation.Portrait;
					else
					    PrintQueue.UserPrintTicket.PageOrientation = System.Printing.PageOrientation.Landscape;
					PrintQueue.UserPrintTicket.CopyCount = _numberOfCopies;
					PageSizeList pageSizes = new PageSizeList();
					List<PageResolution> quantitativeResolutions = new List<PageResolution>();
					using (MemoryStream stream = PrintQueue.GetPrintCapabilitiesAsXml()) {
						pageSizes.Load(stream);
						quantitativeResolutions.LoadWithPageResolutions(stream);
					}
					// SelectedPageSize is set after PrintQueue is replaced, so its setter writes
					// the media size to the new queue's ticket. The size list is swapped in just
					// after.
					QuantitativeResolutions = quantitativeResolutions;
					SelectedPageSize = pageSizes.Where(p => p.PageMediaSizeName == PrintQueue.DefaultPrintTicket.PageMediaSize.PageMediaSizeName).FirstOrDefault();
					AvailablePageSizes = pageSizes;
					// Resolution goes back to Normal on every queue change, and the selection is
					// read back from the ticket.
					PrintQueue.UserPrintTicket.PageResolution = _normalPageResolution;
					SelectedPageResolution = PrintQueue.UserPrintTicket.PageResolution;
					RaisePropertyChanged("SelectedPrintQueueName", oldValue, value, true);
				}
			}
		}

		/// <summary>
		/// Not set in the constructor, so it starts at 0.
		/// </summary>
		public int SelectedStartingCell {
			get {
				return _selectedStartingCell;
			}
			set {
				if (_selectedStartingCell != value) {
					var oldValue = _selectedStartingCell;
					_selectedStartingCell = value;
					RaisePropertyChanged("SelectedStartingCell", oldValue, value, true);
				}
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Disposes every loaded queue, the selected one included, so the view model should not be
		/// used for printing afterwards.
		/// </summary>
		public override void Cleanup() {
			foreach (PrintQueue item in _availablePrintQueues.Values) {
				item.Dispose();
			}
			base.Cleanup();
		}

		/// <summary>
		/// The order here, Draft, Normal then High, is the order in which the qualitative choices
		/// are listed.
		/// </summary>
		private void InitializeQualitativeResolutions() {
			_qualitativeResolutions = new List<PageResolution>();
			_qualitativeResolutions.Add(_draftPageResolution);
			_qualitativeResolutions.Add(_normalPageResolution);
			_qualitativeResolutions.Add(_highPageResolution);
		}

		/// <summary>
		/// Each queue gets a fresh user ticket before it is stored. The default is matched by
		/// FullName, with the first stored queue as the fallback, and PrintQueue stays null only
		/// when the filtered list is empty.
		/// </summary>
		private void LoadPrintQueues(LocalPrintServer localPrintServer, IEnumerable<PrintQueue> printQueues) {
			bool hasDefaultPrintQueue = (localPrintServer.DefaultPrintQueue != null);
			foreach (PrintQueue printQueue in printQueues) {
                printQueue.InitializeUserPrintTicket();
				_availablePrintQueues.Add(printQueue.FullName, printQueue);
				if (hasDefaultPrintQueue && printQueue.FullName == localPrintServer.DefaultPrintQueue.FullName) {
					// The selected queue is the dictionary's entry, whose user ticket was just
					// initialized and which Cleanup disposes.
					PrintQueue = printQueue;
				}
			}
			if (PrintQueue == null) {
				PrintQueue = _availablePrintQueues.Values.FirstOrDefault();
			}
		}

		#endregion Methods
	}
}
