/*
 * Backs an editor for a custom paper stock, where the name, width, height and an optional label
 * grid (rows, columns, gutters, top and left indents) are kept as text fields. Changing a field
 * raises notifications for the fields that share a layout check with it, so their errors are read
 * again. Errors reach the view through the IDataErrorInfo indexer. GetValidationError sends each
 * name to one Validate method, and ValidateSave runs all nine so that CanSave is true only when
 * none of them reports. The constructor either loads an existing PaperStock into the fields or
 * starts blank in inches. When SaveCommand runs, the PaperStock getter parses the fields into a
 * new PaperStock and Save keeps it in SavedPaperStock.
 */
using Solmetix.Common.Data;
using Solmetix.Common.Utilities;
using Solmetix.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Printing;
using System.Text;

namespace Solmetix.PrintShop.ViewModels
{
	/// <summary>
	/// Field values are held as strings so the view can show text that does not parse. They are
	/// parsed on every validation and again each time PaperStock is read.
	/// </summary>
	public class CustomPaperStockViewModel : ViewModelBase, IDataErrorInfo
	{
		/// <summary>
		/// Its can-execute check is CanSave, so every field validation runs again each time the
		/// command is queried.
		/// </summary>
		public RelayCommand SaveCommand { get; private set; }

		#region Properties

		#region Paper stock properties
		public string FriendlyName
		{
			get { return _friendlyName; }
			set
			{
				if (_friendlyName != value)
				{
					string oldValue = _friendlyName;
					_friendlyName = value;
					// The last argument asks MvvmLight to broadcast a PropertyChangedMessage with
					// the old and new values, besides the normal PropertyChanged event. Every
					// setter in this class does the same.
					RaisePropertyChanged(FRIENDLY_NAME, oldValue, value, true);
				}
			}
		}
		public List<UnitConversion.Unit> UnitConversionList
		{
			get { return _unitConversionList; }
			set
			{
				if (_unitConversionList != value)
				{
					List<UnitConversion.Unit> oldValue = _unitConversionList;
					_unitConversionList = value;
					RaisePropertyChanged("UnitConversionList", oldValue, value, true);
				}
			}
		}
		public UnitConversion.Unit SelectedUnitConversion
		{
			get { return _selectedUnitConversion; }
			set
			{
				if (_selectedUnitConversion != value)
				{
					UnitConversion.Unit oldValue = _selectedUnitConversion;
					_selectedUnitConversion = value;
					RaisePropertyChanged("SelectedUnitConversion", oldValue, value, true);

					// Width and height are range-checked in pixels, and the pixel count depends on
					// the unit, so switching units must make the view read both errors again. For
					// example, 10 passes in inches (960 px) but fails in mm (about 37.8 px, under
					// the 48 px minimum).
					RaisePropertyChanged(PAPER_STOCK_WIDTH);
					RaisePropertyChanged(PAPER_STOCK_HEIGHT);
				}
			}
		}
		public string PaperStockWidth
		{
			get { return _paperStockWidth; }
			set
			{
				if (_paperStockWidth != value)
				{
					string oldValue = _paperStockWidth;
					_paperStockWidth = value;
					RaisePropertyChanged(PAPER_STOCK_WIDTH, oldValue, value, true);

					// Width is part of the horizontal fit check, which the columns, column gutter
					// and left validators also run, so their errors can change with it.
					RaisePropertyChanged(PAPER_STOCK_LABEL_COLUMNS);
					RaisePropertyChanged(PAPER_STOCK_LABEL_COLUMN_GUTTER);
					RaisePropertyChanged(PAPER_STOCK_LABEL_LEFT);
				}
			}
		}
		public string PaperStockHeight
		{
			get { return _paperStockHeight; }
			set
			{
				if (_paperStockHeight != value)
				{
					string oldValue = _paperStockHeight;
					_paperStockHeight = value;
					RaisePropertyChanged(PAPER_STOCK_HEIGHT, oldValue, value, true);

					// Height is part of the vertical fit check, which the rows, row gutter and top
					// validators also run, so their errors can change with it.
					RaisePropertyChanged(PAPER_STOCK_LABEL_ROWS);
					RaisePropertyChanged(PAPER_STOCK_LABEL_ROW_GUTTER);
					RaisePropertyChanged(PAPER_STOCK_LABEL_TOP);
				}
			}
		}
		#endregion

		#region Label properties
		public bool IsPaperStockLabel
		{
			get { return _isPaperStockLabel; }
			set
			{
				if (_isPaperStockLabel != value)
				{
					bool oldValue = _isPaperStockLabel;
					_isPaperStockLabel = value;
					RaisePropertyChanged("IsPaperStockLabel", oldValue, value, true);

					// Every label validator returns null when the stock is not a label, so
					// toggling this decides whether any of the six label fields can show an error.
					RaisePropertyChanged(PAPER_STOCK_LABEL_ROWS);
					RaisePropertyChanged(PAPER_STOCK_LABEL_ROW_GUTTER);
					RaisePropertyChanged(PAPER_STOCK_LABEL_COLUMNS);
					RaisePropertyChanged(PAPER_STOCK_LABEL_COLUMN_GUTTER);
					RaisePropertyChanged(PAPER_STOCK_LABEL_TOP);
					RaisePropertyChanged(PAPER_STOCK_LABEL_LEFT);
				}
			}
		}
		public string PaperStockLabelRows
		{
			get { return _paperStockLabelRows; }
			set
			{
				if (_paperStockLabelRows != value)
				{
					string oldValue = _paperStockLabelRows;
					_paperStockLabelRows = value;
					RaisePropertyChanged(PAPER_STOCK_LABEL_ROWS, oldValue, value, true);

					// Rows share the vertical fit check with height, row gutter and top. The row
					// gutter, columns, column gutter, top and left setters below follow the same
					// pattern for their own axis.
					RaisePropertyChanged(PAPER_STOCK_HEIGHT);
					RaisePropertyChanged(PAPER_STOCK_LABEL_ROW_GUTTER);
					RaisePropertyChanged(PAPER_STOCK_LABEL_TOP);
				}
			}
		}
		public string PaperStockLabelRowGutter
		{
			get { return _paperStockLabelRowGutter; }
			set
			{
				if (_paperStockLabelRowGutter != value)
				{
					string oldValue = _paperStockLabelRowGutter;
					_paperStockLabelRowGutter = value;
					RaisePropertyChanged(PAPER_STOCK_LABEL_ROW_GUTTER, oldValue, value, true);

					RaisePropertyChanged(PAPER_STOCK_HEIGHT);
					RaisePropertyChanged(PAPER_STOCK_LABEL_ROWS);
					RaisePropertyChanged(PAPER_STOCK_LABEL_TOP);
				}
			}
		}
		public string PaperStockLabelColumns
		{
			get { return _paperStockLabelColumns; }
			set
			{
				if (_paperStockLabelColumns != value)
				{
					string oldValue = _paperStockLabelColumns;
					_paperStockLabelColumns = value;
					RaisePropertyChanged(PAPER_STOCK_LABEL_COLUMNS, oldValue, value, true);

					RaisePropertyChanged(PAPER_STOCK_WIDTH);
					RaisePropertyChanged(PAPER_STOCK_LABEL_COLUMN_GUTTER);
					RaisePropertyChanged(PAPER_STOCK_LABEL_LEFT);
				}
			}
		}
		public string PaperStockLabelColumnGutter
		{
			get { return _paperStockLabelColumnGutter; }
			set
			{
				if (_paperStockLabelColumnGutter != value)
				{
					string oldValue = _paperStockLabelColumnGutter;
					_paperStockLabelColumnGutter = value;
					RaisePropertyChanged(PAPER_STOCK_LABEL_COLUMN_GUTTER, oldValue, value, true);

					RaisePropertyChanged(PAPER_STOCK_WIDTH);
					RaisePropertyChanged(PAPER_STOCK_LABEL_COLUMNS);
					RaisePropertyChanged(PAPER_STOCK_LABEL_LEFT);
				}
			}
		}
		public string PaperStockLabelTop
		{
			get { return _paperStockLabelTop; }
			set
			{
				if (_paperStockLabelTop != value)
				{
					string oldValue = _paperStockLabelTop;
					_paperStockLabelTop = value;
					RaisePropertyChanged(PAPER_STOCK_LABEL_TOP, oldValue, value, true);

					RaisePropertyChanged(PAPER_STOCK_HEIGHT);
					RaisePropertyChanged(PAPER_STOCK_LABEL_ROWS);
					RaisePropertyChanged(PAPER_STOCK_LABEL_ROW_GUTTER);
				}
			}
		}
		public string PaperStockLabelLeft
		{
			get { return _paperStockLabelLeft; }
			set
			{
				if (_paperStockLabelLeft != value)
				{
					string oldValue = _paperStockLabelLeft;
					_paperStockLabelLeft = value;
					RaisePropertyChanged(PAPER_STOCK_LABEL_LEFT, oldValue, value, true);

					RaisePropertyChanged(PAPER_STOCK_WIDTH);
					RaisePropertyChanged(PAPER_STOCK_LABEL_COLUMNS);
					RaisePropertyChanged(PAPER_STOCK_LABEL_COLUMN_GUTTER);
				}
			}
		}
		/// <summary>
		/// Not in ValidatedProperties, so it never has an error. It is copied into PaperStock only
		/// when the stock is a label.
		/// </summary>
		public bool IsCircularTile
		{
			get { return _isCircularTile; }
			set
			{
				if (_isCircularTile != value)
				{
					bool oldValue = _isCircularTile;
					_isCircularTile = value;
					RaisePropertyChanged("IsCircularTile", oldValue, value, true);
				}
			}
		}
		#endregion

		#region Paper stock project properties
		public List<ProjectType> ProjectTypeList
		{
			get { return _projectTypeList; }
			set
			{
				if (_projectTypeList != value)
				{
					List<ProjectType> oldValue = _projectTypeList;
					_projectTypeList = value;
					RaisePropertyChanged("ProjectTypeList", oldValue, value, true);
				}
			}
		}
		public ProjectType SelectedProjectType
		{
			get { return _selectedProjectType; }
			set
			{
				if (_selectedProjectType != value)
				{
					ProjectType oldValue = _selectedProjectType;
					_selectedProjectType = value;
					RaisePropertyChanged("SelectedProjectType", oldValue, value, true);
				}
			}
		}
		/// <summary>
		/// Fixed at construction: true only when no existing PaperStock was given. No change
		/// notification is ever raised for it.
		/// </summary>
		public bool IsSelectedProjectTypeEnabled { get { return _isSelectedProjectTypeEnabled; } }
		#endregion

		#region Error properties
		/// <summary>
		/// The object-level error is always null; errors are reported only per property, through
		/// the indexer below.
		/// </summary>
		public string Error
		{
			get { return null; }
		}

		/// <summary>
		/// Names outside ValidatedProperties yield null, so unvalidated bindings never show an
		/// error.
		/// </summary>
		public string this[string propertyName]
		{
			get { return GetValidationError(propertyName); }
		}

		/// <summary>
		/// The nine names that have validators. Their order is the order of the messages in
		/// ValidateSave's combined text.
		/// </summary>
		private static readonly string[] ValidatedProperties = 
			{
				FRIENDLY_NAME,
				PAPER_STOCK_WIDTH,
				PAPER_STOCK_HEIGHT,
				PAPER_STOCK_LABEL_ROWS,
				PAPER_STOCK_LABEL_ROW_GUTTER,
				PAPER_STOCK_LABEL_COLUMNS,
				PAPER_STOCK_LABEL_COLUMN_GUTTER,
				PAPER_STOCK_LABEL_TOP,
				PAPER_STOCK_LABEL_LEFT
		 	};

		/// <summary>
		/// Rebuilds the full error text through ValidateSave on every read, and is true exactly
		/// when no validated property reports an error.
		/// </summary>
		public bool CanSave { get { return ValidateSave() == null; } }

		#endregion

		/// <summary>
		/// Builds a fresh PaperStock on every read, or returns null when any validation fails. Each
		/// Parse below therefore runs only on text that has already passed the matching TryParse in
		/// a validator, under the same culture.
		/// </summary>
		public PaperStock PaperStock
		{
			get
			{
				if (!CanSave)
					return null;

				PaperStock paperStock = new PaperStock();
				paperStock.CreateNewId();
				paperStock.FriendlyName = _friendlyName;
				// The unit is stored by name, while width, height, gutters and indents are stored
				// as typed, in that unit, in the PreConversion fields.
				paperStock.UnitName = UnitConversion.StringFromUnit(_selectedUnitConversion);

				double width = double.Parse(_paperStockWidth);
				double height = double.Parse(_paperStockHeight);
				paperStock.WidthPreConversion = width;
				paperStock.HeightPreConversion = height;
				// Label fields are parsed only here, matching the validators, which check them
				// only for labels.
				if (_isPaperStockLabel)
				{
					paperStock.Rows = int.Parse(_paperStockLabelRows);
					paperStock.RowGutterPreConversion = double.Parse(_paperStockLabelRowGutter);
					paperStock.Cols = int.Parse(_paperStockLabelColumns);
					paperStock.ColGutterPreConversion = double.Parse(_paperStockLabelColumnGutter);
					paperStock.TopIndentPreConversion = double.Parse(_paperStockLabelTop);
					paperStock.LeftIndentPreConversion = double.Parse(_paperStockLabelLeft);
					paperStock.IsCircularTile = _isCircularTile;
				}
				else
				{
					// A plain sheet is recorded as a one-by-one grid. The label-only fields,
					// including IsCircularTile, are not set on this path.
					paperStock.Rows = 1;
					paperStock.Cols = 1;
				}

				// Uses the current selection, which starts as the project type passed to the
				// constructor.
				paperStock.AssocProjectTypeId = _selectedProjectType.Id;
				return paperStock;
			}
		}

        /// <summary>
        /// projectType becomes the first selection. When paperStock is not null it is the stock
        /// being edited and seeds the fields; otherwise the form starts empty in inches.
        /// </summary>
        public CustomPaperStockViewModel(ProjectType projectType, PaperStock paperStock)
		{
			SaveCommand = new RelayCommand(() => Save(), () => CanSave);

			var dataController = ProjectDataController.Create();
			// Takes the controller's project types into a new list owned by this view model.
			_projectTypeList = new List<ProjectType>(dataController.ProjectTypeList);
			_selectedProjectType = projectType;

			// Only inches and millimetres are offered, and the validators treat any unit other
			// than INCH as millimetres.
			_unitConversionList = new List<UnitConversion.Unit>();
			_unitConversionList.Add(UnitConversion.Unit.INCH);
			_unitConversionList.Add(UnitConversion.Unit.MM);

			_isSelectedProjectTypeEnabled = paperStock == null;
			if (paperStock != null)
			{
				_friendlyName = paperStock.FriendlyName;
				_selectedUnitConversion = paperStock.Unit;
				// Numbers are turned into text with the current culture, the same culture that the
				// later Parse and TryParse calls use.
				_paperStockWidth = paperStock.WidthPreConversion.ToString();
				_paperStockHeight = paperStock.HeightPreConversion.ToString();
				// Label fields are filled only for label stocks. For other stocks they stay null,
				// which would fail parsing, but the validators skip them until IsPaperStockLabel
				// is set.
				_isPaperStockLabel = paperStock.IsStockALabel();
				if (_isPaperStockLabel)
				{
					_paperStockLabelRows = paperStock.Rows.ToString();
					_paperStockLabelRowGutter = paperStock.RowGutterPreConversion.ToString();
					_paperStockLabelColumns = paperStock.Cols.ToString();
					_paperStockLabelColumnGutter = paperStock.ColGutterPreConversion.ToString();
					_paperStockLabelTop = paperStock.TopIndentPreConversion.ToString();
					_paperStockLabelLeft = paperStock.LeftIndentPreConversion.ToString();
					_isCircularTile = paperStock.IsCircularTile;
				}
			}
			else
			{
				// A new stock starts in inches with every text field null, so the name, width and
				// height show their required errors at once.
				_selectedUnitConversion = UnitConversion.Unit.INCH;
			}
		}

		#region Label validation methods (for binding)
		/// <summary>
		/// Fails when left is missing or negative, and then when the sheet is too narrow for the
		/// gutters plus both side margins. The fit check runs only if width, columns and column
		/// gutter all parse; otherwise their own validators report the problem.
		/// </summary>
		public string ValidatePaperStockLabelLeft()
		{
			if (_isPaperStockLabel)
			{
				double left;
				if (!double.TryParse(_paperStockLabelLeft, out left))
					return PAPER_STOCK_LABEL_LEFT_REQUIRED;
				if (left < 0)
					return PAPER_STOCK_LABEL_LEFT_MINIMUM_REQUIRED;

				double width;
				int columns;
				double gutter;
				// For example, width 4, columns 5, gutter 0.5 and left 1 give 4 × 0.5 + 1 × 2 = 4,
				// which is not above 4, so the check passes. Left 1.1 gives 4.2 and fails. The
				// label widths themselves are not part of the sum.
				if (double.TryParse(_paperStockWidth, out width) &&
					int.TryParse(_paperStockLabelColumns, out columns) &&
					double.TryParse(_paperStockLabelColumnGutter, out gutter) &&
					width < ((columns - 1) * gutter + left * 2))
					return PAPER_STOCK_LABEL_HORIZONTAL_INVALID_INPUT;
			}
			return null;
		}
		/// <summary>
		/// Mirrors the left check for the vertical axis: top, doubled for the top and bottom
		/// margins, plus a row gutter between each pair of rows must not exceed height.
		/// </summary>
		public string ValidatePaperStockLabelTop()
		{
			if (_isPaperStockLabel)
			{
				double top;
				if (!double.TryParse(_paperStockLabelTop, out top))
					return PAPER_STOCK_LABEL_TOP_REQUIRED;
				if (top < 0)
					return PAPER_STOCK_LABEL_TOP_MINIMUM_REQUIRED;

				double height;
				int rows;
				double gutter;
				if (double.TryParse(_paperStockHeight, out height) &&
					int.TryParse(_paperStockLabelRows, out rows) &&
					double.TryParse(_paperStockLabelRowGutter, out gutter) &&
					height < ((rows - 1) * gutter + top * 2))
					return PAPER_STOCK_LABEL_VERTICAL_INVALID_INPUT;
			}
			return null;
		}
		/// <summary>
		/// The same horizontal fit check, preceded by the gutter's own parse and a zero-or-more
		/// rule, so a gutter of 0 is accepted.
		/// </summary>
		public string ValidatePaperStockLabelColumnGutter()
		{
			if (_isPaperStockLabel)
			{
				double gutter;
				if (!double.TryParse(_paperStockLabelColumnGutter, out gutter))
					return PAPER_STOCK_LABEL_COLUMN_GUTTER_REQUIRED;
				if (gutter < 0)
					return PAPER_STOCK_LABEL_COLUMN_GUTTER_MINIMUM_REQUIRED;

				double width;
				int columns;
				double indent;
				if (double.TryParse(_paperStockWidth, out width) &&
					int.TryParse(_paperStockLabelColumns, out columns) &&
					double.TryParse(_paperStockLabelLeft, out indent) &&
					width < ((columns - 1) * gutter + indent * 2))
					return PAPER_STOCK_LABEL_HORIZONTAL_INVALID_INPUT;
			}
			return null;
		}
		/// <summary>
		/// Columns must parse as an integer of at least 1, so 2.5 gives the required message rather
		/// than the minimum one. With 1 column the gutter drops out of the fit check.
		/// </summary>
		public string ValidatePaperStockLabelColumns()
		{
			if (_isPaperStockLabel)
			{
				int columns;
				if (!int.TryParse(_paperStockLabelColumns, out columns))
					return PAPER_STOCK_LABEL_COLUMNS_REQUIRED;
				if (columns < 1)
					return PAPER_STOCK_LABEL_COLUMNS_MINIMUM_REQUIRED;

				double width;
				double gutter;
				double indent;
				if (double.TryParse(_paperStockWidth, out width) &&
					double.TryParse(_paperStockLabelColumnGutter, out gutter) &&
					double.TryParse(_paperStockLabelLeft, out indent) &&
					width < ((columns - 1) * gutter + indent * 2))
					return PAPER_STOCK_LABEL_HORIZONTAL_INVALID_INPUT;
			}
			return null;
		}
		/// <summary>
		/// The vertical counterpart of the column gutter check: it must parse, must be zero or
		/// more, and must then pass the shared vertical fit.
		/// </summary>
		public string ValidatePaperStockLabelRowGutter()
		{
			if (_isPaperStockLabel)
			{
				double gutter;
				if (!double.TryParse(_paperStockLabelRowGutter, out gutter))
					return PAPER_STOCK_LABEL_ROW_GUTTER_REQUIRED;
				if (gutter < 0)
					return PAPER_STOCK_LABEL_ROW_GUTTER_MINIMUM_REQUIRED;

				double height;
				int rows;
				double indent;
				if (double.TryParse(_paperStockHeight, out height) &&
					int.TryParse(_paperStockLabelRows, out rows) &&
					double.TryParse(_paperStockLabelTop, out indent) &&
					height < ((rows - 1) * gutter + indent * 2))
					return PAPER_STOCK_LABEL_VERTICAL_INVALID_INPUT;
			}
			return null;
		}
		/// <summary>
		/// The vertical counterpart of the columns check: an integer of at least 1, then the shared
		/// vertical fit.
		/// </summary>
		public string ValidatePaperStockLabelRows()
		{
			if (_isPaperStockLabel)
			{
				int rows;
				if (!int.TryParse(_paperStockLabelRows, out rows))
					return PAPER_STOCK_LABEL_ROWS_REQUIRED;
				if (rows < 1)
					return PAPER_STOCK_LABEL_ROWS_MINIMUM_REQUIRED;

				double height;
				double gutter;
				double indent;
				if (double.TryParse(_paperStockHeight, out height) &&
					double.TryParse(_paperStockLabelRowGutter, out gutter) &&
					double.TryParse(_paperStockLabelTop, out indent) &&
					height < ((rows - 1) * gutter + indent * 2))
					return PAPER_STOCK_LABEL_VERTICAL_INVALID_INPUT;
			}
			return null;
		}
		/// <summary>
		/// Parses height and converts it to pixels at the unit's rate, then checks it against the
		/// 48 to 11520 px range. For labels only, it then runs the vertical fit check.
		/// </summary>
		public string ValidatePaperStockHeight()
		{
			double height;
			if (!double.TryParse(_paperStockHeight, out height))
				return PAPER_STOCK_HEIGHT_REQUIRED;

			double heightInPixels;
			if (_selectedUnitConversion == UnitConversion.Unit.INCH)
			{
				// For example, 11 inches gives 1056 px, which is inside the range, while 0.4
				// inches gives 38.4 px and fails.
				heightInPixels = height * PIXELS_PER_INCH;
				if (heightInPixels < MIN_PAPER_STOCK_HEIGHT || heightInPixels > MAX_PAPER_STOCK_HEIGHT)
					return PAPER_STOCK_INVALID_HEIGHT_INCHES;
			}
			else
			{
				// Any unit other than INCH lands here. At this rate 12.7 mm and 3048 mm correspond
				// to 48 and 11520 px.
				heightInPixels = height * PIXELS_PER_MM;
				if (heightInPixels < MIN_PAPER_STOCK_HEIGHT || heightInPixels > MAX_PAPER_STOCK_HEIGHT)
					return PAPER_STOCK_INVALID_HEIGHT_MM;
			}

			int rows;
			double gutter;
			double top;
			// The fit check compares the typed numbers directly, without pixel conversion, because
			// they are all in the selected unit.
			if (_isPaperStockLabel &&
				int.TryParse(_paperStockLabelRows, out rows) &&
				double.TryParse(_paperStockLabelRowGutter, out gutter) &&
				double.TryParse(_paperStockLabelTop, out top) &&
				height < ((rows - 1) * gutter + top * 2))
				return PAPER_STOCK_LABEL_VERTICAL_INVALID_INPUT;

			return null;
		}
		/// <summary>
		/// The horizontal counterpart of ValidatePaperStockHeight, with the same pixel range
		/// followed by the column fit check.
		/// </summary>
		public string ValidatePaperStockWidth()
		{
			double width;
			if (!double.TryParse(_paperStockWidth, out width))
				return PAPER_STOCK_WIDTH_REQUIRED;

			double widthInPixels;
			if (_selectedUnitConversion == UnitConversion.Unit.INCH)
			{
				widthInPixels = width * PIXELS_PER_INCH;
				if (widthInPixels < MIN_PAPER_STOCK_WIDTH || widthInPixels > MAX_PAPER_STOCK_WIDTH)
					return PAPER_STOCK_INVALID_WIDTH_INCHES;
			}
			else
			{
				widthInPixels = width * PIXELS_PER_MM;
				if (widthInPixels < MIN_PAPER_STOCK_WIDTH || widthInPixels > MAX_PAPER_STOCK_WIDTH)
					return PAPER_STOCK_INVALID_WIDTH_MM;
			}

			int columns;
			double gutter;
			double left;
			if (_isPaperStockLabel &&
				int.TryParse(_paperStockLabelColumns, out columns) &&
				double.TryParse(_paperStockLabelColumnGutter, out gutter) &&
				double.TryParse(_paperStockLabelLeft, out left) &&
				width < ((columns - 1) * gutter + left * 2))
				return PAPER_STOCK_LABEL_HORIZONTAL_INVALID_INPUT;

			return null;
		}
		#endregion

		/// <summary>
		/// Internal, so code anywhere in this assembly can call it as well as the indexer.
		/// </summary>
		internal string GetValidationError(string propertyName)
		{
			// Names that are not listed, such as IsCircularTile or SelectedProjectType, return
			// null here, and the switch below has no default case either.
			if (Array.IndexOf(ValidatedProperties, propertyName) < 0)
				return null;

			string error = null;
			switch (propertyName)
			{
				case FRIENDLY_NAME:
					error = ValidateFriendlyName();
					break;
				case PAPER_STOCK_WIDTH:
					error = ValidatePaperStockWidth();
					break;
				case PAPER_STOCK_HEIGHT:
					error = ValidatePaperStockHeight();
					break;
				case PAPER_STOCK_LABEL_ROWS:
					error = ValidatePaperStockLabelRows();
					break;
				case PAPER_STOCK_LABEL_ROW_GUTTER:
					error = ValidatePaperStockLabelRowGutter();
					break;
				case PAPER_STOCK_LABEL_COLUMNS:
					error = ValidatePaperStockLabelColumns();
					break;
				case PAPER_STOCK_LABEL_COLUMN_GUTTER:
					error = ValidatePaperStockLabelColumnGutter();
					break;
				case PAPER_STOCK_LABEL_TOP:
					error = ValidatePaperStockLabelTop();
					break;
				case PAPER_STOCK_LABEL_LEFT:
					error = ValidatePaperStockLabelLeft();
					break;
			}
			return error;
		}

		#region Validation Methods
		/// <summary>
		/// A name made only of whitespace counts as missing.
		/// </summary>
		private string ValidateFriendlyName()
		{
			if (string.IsNullOrWhiteSpace(_friendlyName))
				return FRIENDLY_NAME_REQUIRED;

			return null;
		}
		/// <summary>
		/// Collects each non-blank message, one per line in ValidatedProperties order, and returns
		/// null when there are none. CanSave depends on that null.
		/// </summary>
		private string ValidateSave()
		{
			StringBuilder builder = new StringBuilder();

			string error;
			foreach (string property in ValidatedProperties)
			{
				error = GetValidationError(property);
				if (!string.IsNullOrWhiteSpace(error))
					builder.AppendLine(error);
			}

            if (builder.Length > 0)
                return builder.ToString();

			return null;
		}
		#endregion


		/// <summary>
		/// The paper that Save kept, for the project to take: PaperStock read once.
		/// </summary>
		public PaperStock SavedPaperStock { get; private set; }

		/// <summary>
		/// Keeps the paper for the selected project type, where the blank project screen lists it.
		/// </summary>
		private void Save()
		{
			// If validation fails at this moment the getter returns null, and SavedPaperStock then
			// holds that null.
			SavedPaperStock = PaperStock;
			UserPaperStocks.Add(SavedPaperStock);
		}

		#region Variables + Constants
		/// <summary>
		/// Used only to range-check width and height; the stored values stay in the typed unit.
		/// </summary>
		private const double PIXELS_PER_INCH = 96.000;
		/// <summary>
		/// 96 pixels per inch divided by 25.4 mm per inch.
		/// </summary>
		private const double PIXELS_PER_MM = 3.7795275590551185;

		private const double MIN_PAPER_STOCK_HEIGHT = 48.000; // 0.5 inch = 48 px
		private const double MIN_PAPER_STOCK_WIDTH = 48.000; // 0.5 inch = 48 px

		private const double MAX_PAPER_STOCK_HEIGHT = 11520.000; // 120 inches = 11520 px
		private const double MAX_PAPER_STOCK_WIDTH = 11520.000; // 120 inches = 11520 px

		// Property Values
		private const string FRIENDLY_NAME = "FriendlyName";
		/// <summary>
		/// These must match the public property names exactly. They are passed to
		/// RaisePropertyChanged and compared with the names the indexer receives.
		/// </summary>
		private const string PAPER_STOCK_WIDTH = "PaperStockWidth";
		private const string PAPER_STOCK_HEIGHT = "PaperStockHeight";
		private const string PAPER_STOCK_LABEL_ROWS = "PaperStockLabelRows";
		private const string PAPER_STOCK_LABEL_ROW_GUTTER = "PaperStockLabelRowGutter";
		private const string PAPER_STOCK_LABEL_COLUMNS = "PaperStockLabelColumns";
		private const string PAPER_STOCK_LABEL_COLUMN_GUTTER = "PaperStockLabelColumnGutter";
		private const string PAPER_STOCK_LABEL_TOP = "PaperStockLabelTop";
		private const string PAPER_STOCK_LABEL_LEFT = "PaperStockLabelLeft";

		// Error Messages
		private const string FRIENDLY_NAME_REQUIRED = "Paper stock name is required!";
		private const string PAPER_STOCK_WIDTH_REQUIRED = "Paper stock width is required!";
		private const string PAPER_STOCK_HEIGHT_REQUIRED = "Paper stock height is required!";
		private const string PAPER_STOCK_LABEL_ROWS_REQUIRED = "Paper stock label rows is required!";
		private const string PAPER_STOCK_LABEL_ROW_GUTTER_REQUIRED = "Paper stock label row gutter is required!";
		private const string PAPER_STOCK_LABEL_COLUMNS_REQUIRED = "Paper stock label columns is required!";
		private const string PAPER_STOCK_LABEL_COLUMN_GUTTER_REQUIRED = "Paper stock label column gutter is required!";
		private const string PAPER_STOCK_LABEL_TOP_REQUIRED = "Paper stock label top is required!";
		private const string PAPER_STOCK_LABEL_LEFT_REQUIRED = "Paper stock label left is required!";

		private const string PAPER_STOCK_LABEL_ROWS_MINIMUM_REQUIRED = "Paper stock label rows must be greater than 0.";
		private const string PAPER_STOCK_LABEL_ROW_GUTTER_MINIMUM_REQUIRED = "Paper stock label row gutter must be a positive number.";
		private const string PAPER_STOCK_LABEL_COLUMNS_MINIMUM_REQUIRED = "Paper stock label columns must be greater than 0.";
		private const string PAPER_STOCK_LABEL_COLUMN_GUTTER_MINIMUM_REQUIRED = "Paper stock label column gutter must be a positive number.";
		private const string PAPER_STOCK_LABEL_TOP_MINIMUM_REQUIRED = "Paper stock label top must be a positive number.";
		private const string PAPER_STOCK_LABEL_LEFT_MINIMUM_REQUIRED = "Paper stock label left must be a positive number.";

		/// <summary>
		/// Shared by all four validators in the horizontal fit check, so any of those fields can
		/// show it.
		/// </summary>
		private const string PAPER_STOCK_LABEL_HORIZONTAL_INVALID_INPUT = "The combination of width, columns, column gutter and left are invalid!";
		/// <summary>
		/// Shared by all four validators in the vertical fit check, so any of those fields can show
		/// it.
		/// </summary>
		private const string PAPER_STOCK_LABEL_VERTICAL_INVALID_INPUT = "The combination of height, row, row gutter and top are invalid!";

		private const string PAPER_STOCK_INVALID_WIDTH_INCHES = "The width of the paper stock must be between 0.5 inches and 120 inches!";
		private const string PAPER_STOCK_INVALID_HEIGHT_INCHES = "The height of the paper stock must be between 0.5 inches and 120 inches!";
		private const string PAPER_STOCK_INVALID_WIDTH_MM = "The width of the paper stock must be between 12.7 mm and 3048 mm!";
		private const string PAPER_STOCK_INVALID_HEIGHT_MM = "The height of the paper stock must be between 12.7 mm and 3048 mm!";
		#endregion

		#region Paper stock variables
		private string _friendlyName;
		private List<UnitConversion.Unit> _unitConversionList;
		private UnitConversion.Unit _selectedUnitConversion;
		/// <summary>
		/// Raw text from the view, parsed only inside the validators and the PaperStock getter.
		/// </summary>
		private string _paperStockWidth;
		private string _paperStockHeight;
		#endregion

		#region Label variables
		/// <summary>
		/// Controls every label validator and decides which fields the PaperStock getter copies.
		/// </summary>
		private bool _isPaperStockLabel;
		private string _paperStockLabelRows;
		private string _paperStockLabelRowGutter;
		private string _paperStockLabelColumns;
		private string _paperStockLabelColumnGutter;
		private string _paperStockLabelTop;
		private string _paperStockLabelLeft;
		private bool _isCircularTile;
		#endregion

		#region Paper stock project variables
		/// <summary>
		/// A copy taken in the constructor. It is replaced only through the ProjectTypeList setter.
		/// </summary>
		private List<ProjectType> _projectTypeList;
		private ProjectType _selectedProjectType;
		private bool _isSelectedProjectTypeEnabled;
		#endregion

		#endregion
	}
}
