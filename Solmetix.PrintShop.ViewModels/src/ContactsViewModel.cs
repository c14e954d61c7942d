using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Solmetix.Common.ContactManagement;
using Solmetix.Common.Utilities.AppMessages;
using Solmetix.PrintShop.SKUs;
using Solmetix.Controls;
using Solmetix.Common.Utilities;
using Solmetix.Controls.CommonDialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using OpenFileDlg = Solmetix.Controls.CommonDialogs.OpenFileDlg;

namespace Solmetix.PrintShop.ViewModels
{
    public class ContactsViewModel : PrintShopViewModelBase, IDataErrorInfo
    {
        #region User Messages

        private const string TPS21_ADDRESS_BOOK_REQUIRED =
            "Please enter the TPS 2.1 file to import.";

        private const string TPS23_ADDRESS_BOOK_REQUIRED =
            "Please enter the TPS 23 file to import.";

        private const string PASSWORD_REQUIRED =
            "Please enter your password.";

        private const string VERIFIER_CODE_REQUIRED =
            "Please enter the verifier code.";

        private const string EMAIL_REQUIRED =
            "Please enter your email address.";
        
        private const string INVALID_EMAIL_FORMAT =
            "Please enter a valid email address.";

        private const string FLAT_FILE_NAME_REQUIRED =
            "Please enter the name of the file to import.";

        private const string SUCCESSFUL_IMPORT_MESSAGE_FORMAT =
            "Successfully imported {0} contact(s).";

        private const string SUCCESSFUL_IMPORT_MESSAGE_HEADER =
            "Contacts Imported";

        private const string IMPORT_FAILED_MESSAGE_HEADER =
            "Import Failed";

        private const string NOTHING_IMPORTED_HEADER =
            "No Contacts Imported";

        private const string NOTHING_IMPORTED =
            "No contacts were found that could be imported.";

        #endregion

        #region Command Properties

        /// <summary> Gets the ImportOutlookContacts command. </summary>
        public RelayCommand ImportOutlookContactsCommand { get; protected set; }

        /// <summary> Gets the ImportTPS2Dot1Contacts command. </summary>
        public RelayCommand ImportTPS2Dot1ContactsCommand { get; protected set; }

        /// <summary> Gets the SelectTPS2Dot1AddressBook command. </summary>
        public RelayCommand SelectTPS2Dot1AddressBookCommand { get; protected set; }

        /// <summary> Gets the ImportGoogleContacts command. </summary>
        public RelayCommand ImportGoogleContactsCommand { get; protected set; }

        /// <summary> Gets the YahooRequestAuthorization command. </summary>
        public RelayCommand YahooRequestAuthorizationCommand { get; protected set; }

        /// <summary> Gets the ImportYahooContacts command. </summary>
        public RelayCommand ImportYahooContactsCommand { get; protected set; }

        /// <summary> Gets the SelectFlatFile command. </summary>
        public RelayCommand SelectFlatFileCommand { get; protected set; }

        /// <summary> Gets the ImportFlatFileContacts command. </summary>
        public RelayCommand ImportFlatFileContactsCommand { get; protected set; }

        /// <summary> Gets the ImportTPS23Contacts command. </summary>
        public RelayCommand ImportTPS23ContactsCommand { get; protected set; }

        /// <summary> Gets the SelectTPS23AddressBookExporterInput command. </summary>
        public RelayCommand SelectTPS23AddressBookExporterInputCommand { get; protected set; }

        #endregion

        #region Properties

        /// <summary> Gets or sets the ImportMethod. </summary>
        public ContactImportMethod ImportMethod { get; set; }

        /// <summary> Gets or sets email address for Google contact import. </summary>
        public string GoogleEmailAddress { get; set; }

        /// <summary> Gets or sets password for Google contact import. </summary>
        public string GooglePassword { get; set; }

        /// <summary> Gets or sets authorization URL for Request Authorization from Yahoo. </summary>
        public string YahooRequestAuthorizationUrl { get; set; }

        /// <summary> Gets or sets verification code int from Yahoo's request for contact authorization. </summary>
        public string YahooVerifierCode { get; set; }

        /// <summary> Gets or sets flat file name. </summary>
        public string FlatFileName
        {
            get
            {
                return _flatFileName;
            }
            set
            {
                _flatFileName = value;
                RaisePropertyChanged("ColumnDefinitions");
            }
        }

        /// <summary> Gets or sets a list of available row delimiters. </summary>
        public List<ComboBoxDisplayValue> RowDelimiters { get; set; }

        /// <summary> Gets or sets the selected row delimiter. </summary>
        public ComboBoxDisplayValue RowDelimiter
        {
            get
            {
                return _rowDelimiter;
            }
            set
            {
                _rowDelimiter = value;
                RaisePropertyChanged("ColumnDefinitions");
            }
        }

        /// <summary> Gets or sets a list of available column delimiters. </summary>
        public List<ComboBoxDisplayValue> ColumnDelimiters { get; set; }

        /// <summary> Gets or sets the selected column delimiter. </summary>
        public ComboBoxDisplayValue ColumnDelimiter
        {
            get
            {
                return _columnDelimiter;
            }
            set
            {
                _columnDelimiter = value;
                RaisePropertyChanged("ColumnDefinitions");
            }
        }

        /// <summary> Gets or sets TPS 2.1 file. </summary>
        public string TPS2Dot1AddressBook { get; set; }

        /// <summary> Gets or sets TPS 23 file. </summary>
        public string TPS23AddressBookExporterInput { get; set; }

        /// <summary> Gets or sets whether the columns are delimited. </summary>
        public bool? IsDelimited
        {
            get
            {
                return _isDelimited;
            }
            set
            {
                _isDelimited = value;
                RaisePropertyChanged("ColumnDefinitions");
            }
        }

        /// <summary> Gets or sets whether the columns are fixed width. </summary>
        public bool? IsFixedWidth
        {
            get
            {
                return _isFixedWidth;
            }
            set
            {
                _isFixedWidth = value;
                RaisePropertyChanged("ColumnDefinitions");
            }
        }

        /// <summary> Gets or sets the number of header rows in the flat file or fixed width file. </summary>
        public string HeaderRows
        {
            get
            {
                return _headerRows;
            }
            set
            {
                _headerRows = value;
                RaisePropertyChanged("ColumnDefinitions");
            }
        }
        
        /// <summary> Gets or sets draw line list for fixed width header. </summary>
        public IList<bool> DrawLines { get; private set; }

        /// <summary> Gets column definitions with a list of each first/last name, address, etc. column. </summary>
        public ObservableCollection<string> ColumnDefinitions
        {
            get
            {
                return GetColumnDefinitions();
            }
        }

        /// <summary> 
        /// Gets or sets whether to persist contacts in TPS address book on import.
        /// </summary>
        public bool PersistContactsInTPSAddressBook { get; private set; }

        /// <summary> Gets or sets the selected FlatFileColumn. </summary>
        public FlatFileColumn SelectedFlatFileColumn { get; set; }

        /// <summary> Gets or sets collection of FlatFileColumns. </summary>
        public ObservableCollection<FlatFileColumn> FlatFileColumns { get; set; }
        
        /// <summary> Gets whether the columns have been defined. </summary>
        public bool CanDefineColumns
        {
            get
            {
                if (!string.IsNullOrEmpty(FlatFileName)
                    && RowDelimiter != null
                    && (IsDelimited == true && ColumnDelimiter != null
                        || IsFixedWidth == true))
                {
                    return true; 
                }
                return false;
            }
        }

        /// <summary> Gets whether the contacts for this flat file can be imported. </summary>
        public bool CanImportFlatFile
        {
            get
            {
                return CanDefineColumns && FlatFileColumns.Count > 0;
            }
        }

        /// <summary> Gets a value indicating whether the import was successful. </summary>
        public bool ImportWasSuccessful { get; set; }
        
        /// <summary> Gets a list of all TPS Contact property names. </summary>
        public List<string> ColumnNames
        {
            get
            {
                if (_columnNames == null)
                {
                    _columnNames = new List<string>();
                    _columnNames.Add("Anniversary");
                    _columnNames.Add("Birthday");
                    _columnNames.Add("Child1Birthday");
                    _columnNames.Add("Child1FullName");
                    _columnNames.Add("Child2Birthday");
                    _columnNames.Add("Child2FullName");
                    _columnNames.Add("Child3Birthday");
                    _columnNames.Add("Child3FullName");
                    _columnNames.Add("Child4Birthday");
                    _columnNames.Add("Child4FullName");
                    _columnNames.Add("Child5Birthday");
                    _columnNames.Add("Child5FullName");
                    _columnNames.Add("Child6Birthday");
                    _columnNames.Add("Child6FullName");
                    _columnNames.Add("Custom1");
                    _columnNames.Add("Custom2");
                    _columnNames.Add("Custom3");
                    _columnNames.Add("CustomPhone1");
                    _columnNames.Add("CustomPhone1Extension");
                    _columnNames.Add("CustomPhone2");
                    _columnNames.Add("CustomPhone2Extension");
                    _columnNames.Add("Email1");
                    _columnNames.Add("Email2");
                    _columnNames.Add("EventDate1");
                    _columnNames.Add("EventDate2");
                    _columnNames.Add("EventTitle1");
                    _columnNames.Add("EventTitle2");
                    _columnNames.Add("Fax");
                    _columnNames.Add("FirstName");
                    _columnNames.Add("HomeFax");
                    _columnNames.Add("HomePhone");
                    _columnNames.Add("HomePhoneExtension");
                    _columnNames.Add("JobTitle");
                    _columnNames.Add("LastModifiedDate");
                    _columnNames.Add("LastName");
                    _columnNames.Add("MiddleInitial");
                    _columnNames.Add("MobilePhone");
                    _columnNames.Add("Note");
                    _columnNames.Add("Organization");
                    _columnNames.Add("Pager");
                    _columnNames.Add("Prefix");
                    _columnNames.Add("PrimaryAddressLine1");
                    _columnNames.Add("PrimaryAddressLine2");
                    _columnNames.Add("PrimaryCity");
                    _columnNames.Add("PrimaryCountry");
                    _columnNames.Add("PrimaryState");
                    _columnNames.Add("PrimaryZip");
                    _columnNames.Add("SecondaryAddressLine1");
                    _columnNames.Add("SecondaryAddressLine2");
                    _columnNames.Add("SecondaryCity");
                    _columnNames.Add("SecondaryCountry");
                    _columnNames.Add("SecondaryPhone");
                    _columnNames.Add("SecondaryPhoneExtension");
                    _columnNames.Add("SecondaryState");
                    _columnNames.Add("SecondaryZip");
                    _columnNames.Add("SpouseBirthday");
                    _columnNames.Add("SpouseFax");
                    _columnNames.Add("SpouseFirstName");
                    _columnNames.Add("SpouseJobTitle");
                    _columnNames.Add("SpouseLastName");
                    _columnNames.Add("SpouseMiddleInitial");
                    _columnNames.Add("SpouseOrganization");
                    _columnNames.Add("SpousePhone");
                    _columnNames.Add("SpousePhoneExtension");
                    _columnNames.Add("SpouseTitle");
                    _columnNames.Add("Suffix");
                    _columnNames.Add("Website");
                    _columnNames.Add("WorkPhone");
                    _columnNames.Add("WorkPhoneExtension");
                }
                return _columnNames;
            }
        }
        
        /// <summary> Gets or sets Address Book for contact imports. </summary>
        public Solmetix.Common.ContactManagement.AddressBook AddressBook
        {
            get
            {
                if (_addressBook == null)
                {
                    switch (ImportMethod)
                    {
                        case ContactImportMethod.Google:
                            _addressBook = PersistContactsInTPSAddressBook 
                                ? Solmetix.Common.ContactManagement.AddressBook.Instance
                                : GoogleAddressBook.Instance;
                            break;
                        case ContactImportMethod.Yahoo:
                            _addressBook = PersistContactsInTPSAddressBook
                                ? Solmetix.Common.ContactManagement.AddressBook.Instance
                                : YahooAddressBook.Instance;
                            break;
                        case ContactImportMethod.Outlook:
                            _addressBook = PersistContactsInTPSAddressBook
                                ? Solmetix.Common.ContactManagement.AddressBook.Instance
                                : OutlookAddressBook.Instance;
                            break; 
                        case ContactImportMethod.FlatFile:
                            _addressBook = PersistContactsInTPSAddressBook
                                ? Solmetix.Common.ContactManagement.AddressBook.Instance
                                : FlatFileAddressBook.Instance;
                            break;
                        case ContactImportMethod.TPS23:
                            _addressBook = PersistContactsInTPSAddressBook
                                ? Solmetix.Common.ContactManagement.AddressBook.Instance
                                : TPS23AddressBook.Instance;
                            break;
                        case ContactImportMethod.TPS21:
                            _addressBook = PersistContactsInTPSAddressBook
                                ? Solmetix.Common.ContactManagement.AddressBook.Instance
                                : Solmetix.Common.ContactManagement.TPS2Dot1AddressBook.Instance;
                            break;
                        default:
                            _addressBook = Solmetix.Common.ContactManagement.AddressBook.Instance;
                            break;
                    }
                }
                return _addressBook;
            }
            set
            {
                _addressBook = value;
            }
        }

        /// <summary> Gets or sets YahooContacts. </summary>
        private YahooContacts YahooContacts
        {
            get
            {
                if (_yahooContacts == null)
                {
                    _yahooContacts = new YahooContacts();
                }
                return _yahooContacts;
            }
            set
            {
                _yahooContacts = value;
            }
        }

        /// <summary> [Controls.CommonDialogs.OpenFileDlg] link gets or sets value of [OpenFileDlg]. </summary>
        public OpenFileDlg OpenFileDlg
        {
            get
            {
                if (_openFileDlg == null)
                {
                    _openFileDlg = new OpenFileDlg();
                }
                return _openFileDlg;
            }
            set
            {
                _openFileDlg = value;
            }
        }

        /// <summary> Gets or sets default messenger service, defaulting to service from ViewModelLocator. </summary>
        public IMessenger DefaultMessenger { get; set; }

        /// <summary> Gets or sets the initial directory for file open dialogs. </summary>
        public string InitialFileOpenDirectory
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_initialFileOpenDirectory)) // Return default directory.
                {
                    return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                }
                return _initialFileOpenDirectory;
            }
            set
            {
                _initialFileOpenDirectory = value;
            }
        }

        #endregion // Properties

        #region Private Fields

        // private Fields
        private OpenFileDlg _openFileDlg;
        private string _initialFileOpenDirectory = string.Empty;
        private AddressBook _addressBook;
        private YahooContacts _yahooContacts;
        private bool? _isDelimited;
        private bool? _isFixedWidth;
        private string _flatFileName;
        private string _headerRows;
        private ComboBoxDisplayValue _columnDelimiter;
        private ComboBoxDisplayValue _rowDelimiter;
        private List<string> _columnNames;

        /// <summary> Gets an array of all the validated properties. </summary>
        private static readonly string[] ValidatedProperties =
        {
            "TPS2Dot1AddressBook",
            "TPS23AddressBookExporterInput",
            "YahooVerifierCode",
            "GoogleEmailAddress",
            "GooglePassword",
            "FlatFileName"
        };

        /// <summary> Constants are named using their associated property names. </summary>
        private const string TPS21_ADDRESS_BOOK = "TPS2Dot1AddressBook";
        private const string TPS23_ADDRSSS_BOOK = "TPS23AddressBookExporterInput";
        private const string YAHOO_VERIFIER_CODE = "YahooVerifierCode";
        private const string GOOGLE_EMAIL_ADDRESS = "GoogleEmailAddress";
        private const string GOOGLE_PASSWORD = "GooglePassword";
        private const string FLAT_FILE_NAME = "FlatFileName";

        #endregion // Private Fields

        #region Constructors

        /// <summary> Prevent clients from using the default constructor. </summary>
        private ContactsViewModel()
        { }

        /// <summary> Initializes a new instance of the [ContactsViewModel] class. </summary>
        /// <param name="messageTarget"> Object interested in keeping track of this [ContactsViewMode]. </param>
        /// <param name="importMethod"> The import method. </param>
        public ContactsViewModel(object messageTarget, ContactImportMethod importMethod)
            : this(messageTarget, importMethod, Messenger.Default, true)
        { }

        /// <summary> Initializes a new instance of the [ContactsViewModel] class. </summary>
        /// <param name="messageTarget"> Object interested in keeping track of this [ContactsViewMode]. </param>
        /// <param name="importMethod"> The import method. </param>
        /// <param name="messenger"> The messenger service to use. </param>
        public ContactsViewModel(object messageTarget, ContactImportMethod importMethod, IMessenger messenger)
            : this(messageTarget, importMethod, messenger, true)
        { }

        /// <summary> Initializes a new instance of the [ContactsViewModel] class. </summary>
        /// <param name="messageTarget"> Object interested in keeping track of this [ContactsViewMode]. </param>
        /// <param name="importMethod"> The import method. </param>
        /// <param name="messenger"> The messenger service to use. </param>
        /// <param name="persistContactsInTPSAddressBook"> Whether to persist contacts in TPS address book on import. </param>
        public ContactsViewModel(object messageTarget, 
            ContactImportMethod importMethod, 
            IMessenger messenger,
            bool persistContactsInTPSAddressBook)
        {
            MessageTarget = messageTarget;
            DefaultMessenger = messenger;
            _isDelimited = true;
            _isFixedWidth = false;
            ImportMethod = importMethod;
            PersistContactsInTPSAddressBook = persistContactsInTPSAddressBook;
            FlatFileColumns = new ObservableCollection<FlatFileColumn>();
            DrawLines = new List<bool>();
            RowDelimiters = new List<ComboBoxDisplayValue>();
            RowDelimiters.Add(new ComboBoxDisplayValue("CR/LF", "\r\n"));
            RowDelimiters.Add(new ComboBoxDisplayValue("CR", "\r"));
            RowDelimiters.Add(new ComboBoxDisplayValue("LF", "\n"));
            RowDelimiter = new ComboBoxDisplayValue("CR/LF", "\r\n");
            ColumnDelimiters = new List<ComboBoxDisplayValue>();
            ColumnDelimiters.Add(new ComboBoxDisplayValue("Comma (,)", ","));
            ColumnDelimiters.Add(new ComboBoxDisplayValue("Pipe (|)", "|"));
            ColumnDelimiters.Add(new ComboBoxDisplayValue("Tab", "\t"));
            ColumnDelimiter = new ComboBoxDisplayValue("Comma (,)", ",");


            // Init values based on last import loaded

            switch (importMethod)
            {
                case ContactImportMethod.Google:
                    GoogleEmailAddress = MailMergeDataManager.MailMergeDataMgrInstance.GoogleEmail ?? string.Empty;
                    GooglePassword = MailMergeDataManager.MailMergeDataMgrInstance.GooglePassword ?? string.Empty;
                    break;
                case ContactImportMethod.TPS23:
                    TPS23AddressBookExporterInput = MailMergeDataManager.MailMergeDataMgrInstance.TPS23FilenameAndPath ?? string.Empty;
                    break;
                case ContactImportMethod.TPS21:
                    TPS2Dot1AddressBook = MailMergeDataManager.MailMergeDataMgrInstance.TPS2Dot1FilenameAndPath ?? string.Empty;
                    break;
                case ContactImportMethod.FlatFile:
                    FlatFileName = MailMergeDataManager.MailMergeDataMgrInstance.FlatFileFilenameAndPath ?? string.Empty;
                    break;
            }

            // Create RelayCommands

            ImportOutlookContactsCommand = new RelayCommand(() =>
            {
                ImportOutlookContacts();
            });

            ImportTPS2Dot1ContactsCommand = new RelayCommand(() =>
            {
                ImportTPS2Dot1Contacts();
            },
            () => IsValid);

            SelectTPS2Dot1AddressBookCommand = new RelayCommand(() =>
            {
                SelectTPS2Dot1AddressBook();
            });

            ImportGoogleContactsCommand = new RelayCommand(() =>
            {
                ImportGoogleContacts();
            },
            () => IsValid);

            YahooRequestAuthorizationCommand = new RelayCommand(() =>
            {
                YahooRequestAuthorization();
            });

            ImportYahooContactsCommand = new RelayCommand(() =>
            {
                ImportYahooContacts();
            },
            () => IsValid);

            ImportTPS23ContactsCommand = new RelayCommand(() =>
            {
                ImportTPS23Contacts();
            },
            () => IsValid);

            SelectTPS23AddressBookExporterInputCommand = new RelayCommand(() =>
            {
                SelectTPS23AddressBookExporterInput();
            });

            SelectFlatFileCommand = new RelayCommand(() =>
            {
                SelectFlatFile();
            });

            ImportFlatFileContactsCommand = new RelayCommand(() =>
            {
                ImportFlatFileContacts();
            },
            () => CanDefineColumns);
        }

        #endregion // Constructors

        #region Public Methods

        /// <summary>
        /// Defines FlatFileColumns clearing any previous definition of LeftIndex and RightIndex.
        /// </summary>
        public void DefineColumns()
        {
            FlatFileColumns = new ObservableCollection<FlatFileColumn>();

            int currentIndex = 0;
            foreach (bool each in DrawLines)
            {
                currentIndex++;
                if (each)
                {
                    FlatFileColumns.Add(new FlatFileColumn(string.Format("Column{0}", FlatFileColumns.Count), currentIndex));
                    currentIndex = 0;
                }
            }

            RaisePropertyChanged("FlatFileColumns");
        }

        /// <summary> Imports flat file contacts. </summary>
        public void ImportFlatFileContacts()
        {
            try
            {
                int contactsImported = 0;
                int headerRows = 0;
                int.TryParse(HeaderRows, out headerRows);

                if (IsDelimited.Value)
                {
                    DelimitedFileContacts delimitedFileContacts = new DelimitedFileContacts();
                    delimitedFileContacts.Filename = FlatFileName;
                    delimitedFileContacts.FlatFileColumns = FlatFileColumns;
                    delimitedFileContacts.ColumnDelimiter = ColumnDelimiter.Value;
                    delimitedFileContacts.RowDelimiter = RowDelimiter.Value;
                    delimitedFileContacts.HeaderRowsToSkip = headerRows;

                    contactsImported = AddressBook.ImportContacts(delimitedFileContacts);
                }
                else
                {
                    FixedWidthContacts fixedWidthContacts = new FixedWidthContacts();
                    fixedWidthContacts.Filename = FlatFileName;
                    fixedWidthContacts.FlatFileColumns = FlatFileColumns;
                    fixedWidthContacts.RowDelimiter = RowDelimiter.Value;
                    fixedWidthContacts.HeaderRowsToSkip = headerRows;

                    contactsImported = AddressBook.ImportContacts(fixedWidthContacts);
                }

                MailMergeDataManager.MailMergeDataMgrInstance.FlatFileFilenameAndPath = FlatFileName;
                ImportSucceeded(contactsImported);
            }
            catch (Exception ex)
            {
                ImportExcepted(ex, "ImportFlatFileContacts failed");
            }
        }

        /// <summary> Opens [OpenFileDlg] to browse for a flat file. </summary>
        public void SelectFlatFile()
        {
            if (OpenFileDlg.ShowDialog(Constants.Filters.CSV_Files, InitialFileOpenDirectory, false))
            {
                FlatFileName = OpenFileDlg.FileName;
                InitialFileOpenDirectory = OpenFileDlg.FinalDirectory;
                RaisePropertyChanged(FLAT_FILE_NAME);
            }
        }

        /// <summary> Imports contact's from TPS 23. </summary>
        public void ImportTPS23Contacts()
        {
            try
            {
                int contactsImported = AddressBook.ImportContactsFromTPS23(TPS23AddressBookExporterInput);
                MailMergeDataManager.MailMergeDataMgrInstance.TPS23FilenameAndPath = TPS23AddressBookExporterInput;
                ImportSucceeded(contactsImported);
            }
            catch (Exception ex)
            {
                ImportExcepted(ex, "ImportTPS23Contacts failed");
            }
        }

        /// <summary> Opens [OpenFileDlg] to browse for a TPS 23 file. </summary>
        public void SelectTPS23AddressBookExporterInput()
        {
            if (OpenFileDlg.ShowDialog(Constants.Filters.XML_Files, InitialFileOpenDirectory, false))
            {
                TPS23AddressBookExporterInput = OpenFileDlg.FileName;
                InitialFileOpenDirectory = OpenFileDlg.FinalDirectory;
                RaisePropertyChanged(TPS23_ADDRSSS_BOOK);
            }
        }

        /// <summary>
        /// Import contact's from Outlook.
        /// </summary>
        public void ImportOutlookContacts()
        {
            OutlookContacts outlookContacts = new OutlookContacts();
            ImportOutlookContacts(outlookContacts);
        }

        /// <summary>
        /// Import contact's from Outlook.
        /// </summary>
        /// <param name="contacts"> The contacts from Outlook. </param>
        public void ImportOutlookContacts(IContacts contacts)
        {
            try
            {
                int contactsImported = AddressBook.ImportContacts(contacts);
                ImportSucceeded(contactsImported);
            }
            catch (Exception ex)
            {
                ImportExcepted(ex, "ImportOutlookContacts failed");
            }
        }

        /// <summary> Opens [OpenFileDlg] to browse for a TPS 2.1 file. </summary>
        public void SelectTPS2Dot1AddressBook()
        {
            if (OpenFileDlg.ShowDialog(Constants.Filters.TPS_Files, InitialFileOpenDirectory, false))
            {
                TPS2Dot1AddressBook = OpenFileDlg.FileName;
                InitialFileOpenDirectory = OpenFileDlg.FinalDirectory;
                RaisePropertyChanged(TPS21_ADDRESS_BOOK);
            }
        }

        /// <summary> Imports contact's from TPS 2.1. </summary>
        public void ImportTPS2Dot1Contacts()
        {
            try
            {
                int contactsImported = AddressBook.ImportContactsFromTPS2Dot1(TPS2Dot1AddressBook);
                MailMergeDataManager.MailMergeDataMgrInstance.TPS2Dot1FilenameAndPath = TPS2Dot1AddressBook;
                ImportSucceeded(contactsImported);
            }
            catch (Exception ex)
            {
                ImportExcepted(ex, "ImportTPS2Dot1Contacts failed");
            }
        }

        /// <summary>
        /// Import contact's from Google.
        /// </summary>
        public void ImportGoogleContacts()
        {
            GoogleContacts googleContacts = new GoogleContacts();
            googleContacts.Email = GoogleEmailAddress;
            googleContacts.PassWord = GooglePassword;
            ImportGoogleContacts(googleContacts);
        }

        /// <summary>
        /// Import contact's from Google.
        /// </summary>
        /// <param name="contacts"> The contacts from Google. </param>
        public void ImportGoogleContacts(IContacts contacts)
        {
            try
            {
                int contactsImported = AddressBook.ImportContacts(contacts);
                MailMergeDataManager.MailMergeDataMgrInstance.GoogleEmail = ((GoogleContacts)contacts).Email;
                MailMergeDataManager.MailMergeDataMgrInstance.GooglePassword = ((GoogleContacts)contacts).PassWord;
                ImportSucceeded(contactsImported);
            }
            catch (Exception ex)
            {
                ImportExcepted(ex, "ImportGoogleContacts failed");
            }
        }
        
        /// <summary> Requests authorization from Yahoo. </summary>
        public void YahooRequestAuthorization()
        {
            YahooRequestAuthorization(YahooContacts);
        }

        /// <summary> Requests authorization from Yahoo.s </summary>
        /// <param name="yahooContacts"> The yahoo contacts. </param>
        public void YahooRequestAuthorization(YahooContacts yahooContacts)
        {
            try
            {
                YahooRequestAuthorizationUrl = AddressBook.RequestAuthorization(yahooContacts);
                RaisePropertyChanged("YahooRequestAuthorizationUrl");
            }
            catch (Exception ex)
            {
                ImportExcepted(ex, "YahooRequestAuthorization failed");
            }
        }

        /// <summary>
        /// Import contact's from Yahoo.
        /// </summary>
        public void ImportYahooContacts()
        {
            YahooContacts.Verifier = YahooVerifierCode;
            ImportYahooContacts(YahooContacts);
        }

        /// <summary>
        /// Import contact's from Yahoo.
        /// </summary>
        /// <param name="contacts"> The contacts from Yahoo. </param>
        public void ImportYahooContacts(IContacts contacts)
        {
            try
            {
                int contactsImported = AddressBook.ImportContacts(contacts);
                ImportSucceeded(contactsImported);
            }
            catch (Exception ex)
            {
                ImportExcepted(ex, "ImportYahooContacts failed");
            }
        }

        #endregion

        #region Private Functions

        /// <summary> Handle importect exceptions. </summary>
        /// <param name="ex"> Impoorted exception. </param>
        /// <param name="logMsg"> Message to use in error log. </param>
        private void ImportExcepted(Exception ex, string logMsg)
        {
            Logger.SLogException(this, Logger.Level.DEBUG, logMsg, ex);

            UserPromptMessage userPromptMessageStructure = new UserPromptMessage(
                MessageTarget,
                ex.Message, 
                IMPORT_FAILED_MESSAGE_HEADER, 
                UserPromptMessageAllowedOptions.OkayOnly, 
                UserPromptMessageType.ErrorMessage);
            DefaultMessenger.Send(userPromptMessageStructure);

            ImportWasSuccessful = false;
        }

        /// <summary> When imports succeed send message to close window. </summary>
        /// <param name="contactsImported"></param>
        private void ImportSucceeded(int contactsImported)
        {
            UserPromptMessage userPromptMessageStructure = null;
            
            if (PersistContactsInTPSAddressBook)
            {
                if (contactsImported >= 1)
                {
                    userPromptMessageStructure = new UserPromptMessage(
                       MessageTarget,
                       string.Format(SUCCESSFUL_IMPORT_MESSAGE_FORMAT, contactsImported),
                       SUCCESSFUL_IMPORT_MESSAGE_HEADER,
                       UserPromptMessageAllowedOptions.OkayOnly,
                       UserPromptMessageType.ConfirmMessage);
                }
                else
                {
                    userPromptMessageStructure = new UserPromptMessage(
                         MessageTarget,
                         NOTHING_IMPORTED,
                         NOTHING_IMPORTED_HEADER,
                         UserPromptMessageAllowedOptions.OkayOnly,
                         UserPromptMessageType.ConfirmMessage);
                }
                DefaultMessenger.Send(userPromptMessageStructure);
            }
            ImportWasSuccessful = true;
            DefaultMessenger.Send(new CloseWindowMessage(MessageTarget, false));
        }

        /// <summary> Gets a nice columnar list of the column data.  Useful for showing with fixed width fonts. </summary>
        /// <returns> </returns>
        private ObservableCollection<string> GetColumnDefinitions()
        {
            ObservableCollection<string> columnDefinitions = new ObservableCollection<string>();

            if (CanDefineColumns == false)
            {
                return columnDefinitions;
            }

            string fileContent = string.Empty;

            //try opening our file
            if (File.Exists(FlatFileName))
            {
                try
                {
                    using (TextReader textReader = File.OpenText(FlatFileName))
                    {
                        fileContent = textReader.ReadToEnd();
                    }
                }
                catch (IOException ex)
                {
                    Logger.SLogException(this, Logger.Level.DEBUG, "GetColumnDefinitions failed", ex);
                    ShowError.ShowErrorDialog(AppErrors.Error_Common_FileOpenErrorFormat, ex, null);
                    FlatFileName = string.Empty;
                    return columnDefinitions;
                }
            }

            bool[] copyOfPreviousDrawLines = new bool[DrawLines.Count];
            DrawLines.CopyTo(copyOfPreviousDrawLines, 0);
            DrawLines = new List<bool>();
            string[] rows = fileContent.Split(new string[] { RowDelimiter.Value }, StringSplitOptions.None);

            // Get the header.
            int headerCount;
            if (int.TryParse(HeaderRows, out headerCount))
            {
                rows = rows.Skip(headerCount).ToArray();
            }

            if (IsDelimited.Value)
            {
                GetDelimitedColumnDefinitions(columnDefinitions, rows);
            }
            else
            {
                GetFixedWidthColumnDefinitions(columnDefinitions, rows);
            }

            if (copyOfPreviousDrawLines.Length == DrawLines.Count)
            {
                bool unchanged = true;
                for (int i = 0; i < copyOfPreviousDrawLines.Length; i++)
                {
                    if (copyOfPreviousDrawLines[i] != DrawLines[i])
                    {
                        unchanged = false;
                        break;
                    }
                }
                if (unchanged)
                {
                    return columnDefinitions;
                }
            }

            DefineColumns();
            return columnDefinitions;
        }

        private void GetFixedWidthColumnDefinitions(ObservableCollection<string> columnDefinitions, string[] rows)
        {
            int rowAreaLength = 0;

            foreach (string each in rows)
            {
                rowAreaLength = rowAreaLength < each.Length ? each.Length : rowAreaLength;
                columnDefinitions.Add(each);
            }

            // Draw lines is the length of the row area in characters

            for (int i = 0; i < rowAreaLength; i++)
            {
                DrawLines.Add(false);
            }
        }

        private void GetDelimitedColumnDefinitions(ObservableCollection<string> columnDefinitions, string[] rows)
        {
            List<int> columnWidths = new List<int>();

            //Go through the samples to get column widths
            for (int rowNumber = 0; rowNumber < rows.Length && rowNumber < 100; rowNumber++)
            {
                string[] columns = rows[rowNumber].Split(new string[] { ColumnDelimiter.Value }, StringSplitOptions.None);
                for (int columnNumber = 0; columnNumber < columns.Length; columnNumber++)
                {
                    string columnValue = columns[columnNumber];
                    int columnWidth = Math.Max(columnValue.Length, 1);
                    if (columnWidths.Count < columnNumber + 1)
                    {
                        columnWidths.Add(columnWidth);
                    }
                    else
                    {
                        columnWidths[columnNumber] = columnWidths[columnNumber] < columnWidth ? columnWidth : columnWidths[columnNumber];
                    }
                }
            }

            // drawlines is the area of the row associated with the header.  For a comma delimited file, this means the area of the row
            // that is between the commas.  The last column will be a line to the end.

            foreach (int each in columnWidths)
            {
                for (int i = 0; i < each; i++)
                {
                    DrawLines.Add(i == each - 1);
                }
            }

            // Pad the individual columns out so all column widths are the same.  Can add a space at the end, but is just a 
            //cosmetic item, so that the columns line up properly when set with a fixed width font.

            for (int rowNumber = 0; rowNumber < rows.Length && rowNumber < 100; rowNumber++)
            {
                string[] columns = rows[rowNumber].Split(new string[] { ColumnDelimiter.Value }, StringSplitOptions.None);
                StringBuilder stringBuilder = new StringBuilder();
                for (int columnNumber = 0; columnNumber < columns.Length; columnNumber++)
                {
                    string paddedColumnValue = columns[columnNumber].PadRight(columnWidths[columnNumber]);
                    stringBuilder.Append(paddedColumnValue);
                }
                columnDefinitions.Add(stringBuilder.ToString());
            }
        }

        #endregion

        #region IDataErrorInfo Members

        /// <summary> Gets a value indicating whether all properties are valud. </summary>
        public bool IsValid
        {
            get
            {
                foreach (string propertyName in ValidatedProperties)
                {
                    if (GetValidationError(propertyName) != null)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// <para> Gets an error message indicating what is wrong with this object. </para>
        /// <para> This object's indexer supports validation and exposes a string 
        /// indexer that returns error information for each property. Unfortunately, 
        /// the value in this case is not important, because validation 
        /// is performed only when the IsValid function is called. </para>
        /// </summary>
        public string Error
        {
            get
            {
                return null;
            }
        }

        /// <summary> Gets an error message indicating what is wrong with the specified property. </summary>
        /// <param name="propertyName"> The property name. </param>
        public string this[string propertyName]
        {
            get
            {
                return GetValidationError(propertyName);
            }
        }

        /// <summary> Gets validation error if present, and null otherwise. </summary>
        /// <param name="propertyName"> The property name. </param>
        private string GetValidationError(string propertyName)
        {
            if (Array.IndexOf(ValidatedProperties, propertyName) < 0)
            {
                return null;
            }

            string validationResult = null;

            switch (propertyName)
            {
                case TPS21_ADDRESS_BOOK:
                    validationResult = ValidateTPS21AddressBook();
                    break;
                case TPS23_ADDRSSS_BOOK:
                    validationResult = ValidateTPS23AddressBook();
                    break;
                case YAHOO_VERIFIER_CODE:
                    validationResult = ValidateVerifierCode();
                    break;
                case GOOGLE_EMAIL_ADDRESS:
                    validationResult = ValidateEmail(GoogleEmailAddress);
                    break;
                case GOOGLE_PASSWORD:
                    validationResult = ValidatePassword(GooglePassword);
                    break;
                case FLAT_FILE_NAME:
                    validationResult = ValidateFlatFileName();
                    break;
            }
            return validationResult;
        }

        /// <summary> Validates TPS 2.1 Address Book. </summary>
        private string ValidateTPS21AddressBook()
        {
            if (ImportMethod != ContactImportMethod.TPS21)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(TPS2Dot1AddressBook))
            {
                return TPS21_ADDRESS_BOOK_REQUIRED;
            }

            return null;
        }

        /// <summary> Validates TPS 23 Address Book. </summary>
        private string ValidateTPS23AddressBook()
        {
            if (ImportMethod != ContactImportMethod.TPS23)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(TPS23AddressBookExporterInput))
            {
                return TPS23_ADDRESS_BOOK_REQUIRED;
            }

            return null;
        }

        /// <summary> Validates flat file name. </summary>
        private string ValidateFlatFileName()
        {
            if (ImportMethod != ContactImportMethod.FlatFile)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(FlatFileName))
            {
                return FLAT_FILE_NAME_REQUIRED;
            }

            return null;
        }

        /// <summary> Validates verifier code. </summary>
        private string ValidateVerifierCode()
        {
            if (ImportMethod != ContactImportMethod.Yahoo)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(YahooVerifierCode))
            {
                return VERIFIER_CODE_REQUIRED;
            }

            return null;
        }

        /// <summary> Validates email. </summary>
        private string ValidateEmail(string email)
        {
            if (ImportMethod != ContactImportMethod.Google)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(email))
            {
                return EMAIL_REQUIRED;
            }

            if (!email.IsValidEmail())
            {
                return INVALID_EMAIL_FORMAT;
            }

            return null;
        }

        /// <summary> Validates password. </summary>
        private string ValidatePassword(string password)
        {
            if (ImportMethod != ContactImportMethod.Google)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(password))
            {
                return PASSWORD_REQUIRED;
            }

            return null;
        }
        #endregion
    }
}
