/*
 * Backs a dialog that shares the open project by email. The user picks a host, what to share (a
 * rendered image or the project file), the recipients, a subject and a body, and IDataErrorInfo
 * validation gates the share command. Share subscribes a one-shot handler to the project view's
 * SaveProjectCompleted event and then asks the view to save, either as a JPG at a fixed path under
 * application data or through SaveAs. When that event reports success with file names, SendEmail
 * builds plain and HTML bodies and sends them through the SMTP client for a named or custom host,
 * or through MAPI for the local client. Every outcome is reported as a prompt through
 * DefaultMessenger, and a success also asks the window to close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using Solmetix.Common.Data;
using Solmetix.Common.Utilities;
using AppMessages = Solmetix.Common.Utilities.AppMessages;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Solmetix.PrintShop.ProjectModel;
using System.Windows;
using Solmetix.PrintShop.Interfaces;
using Solmetix.PrintShop.Interfaces.EventArguments;
using Solmetix.Common.ContactManagement;

namespace Solmetix.PrintShop.ViewModels
{
    /// <summary>
    /// ViewModel for an email share dialog.
    /// </summary>
    public class EmailShareViewModel : PrintShopViewModelBase, IDataErrorInfo
    {
        #region Private Constants

        /// <summary>
        /// Messages returned by the validators and shown by bindings; a null result means the
        /// property is valid.
        /// </summary>
        private const string INVALID_EMAIL_FORMAT = "Please enter a valid email address.";
        private const string EMAIL_REQUIRED = "Please enter a recipient for the email.";
        private const string EMAIL_SUBJECT_REQUIRED = "Please enter a subject for the email.";
        private const string FACEBOOK_CAPTION_REQUIRED = "Please enter a caption for the post.";
        private const string EMAIL_BODY_REQUIRED = "Please enter the message to send.";
        private const string SMTP_HOST_USER_REQUIRED = "Please enter your user name.";
        private const string SMTP_HOST_PASSWORD_REQUIRED = "Please enter your password.";
        private const string STMP_HOST_IP_REQUIRED = "Please enter an IP address for the SMTP host server.";
        private const string STMP_HOST_PORT_REQUIRED = "Please enter a port for the SMTP host server.";

        /// <summary>
        /// Titles and text for the prompts sent through DefaultMessenger after a share attempt
        /// succeeds or fails.
        /// </summary>
        public const string MESSAGE_FAILED_HEADER = "Message Failed";
        public const string MESSAGE_SUCCESS_HEADER = "Message Sent";
        public const string MESSAGE_SUCCESS_PROMPT = "Your project has been successfully shared.";

        /// <summary>
        /// These must match the property names exactly, because the IDataErrorInfo indexer receives
        /// binding property names and RaisePropertyChanged raises change notifications under these
        /// strings.
        /// </summary>
        private const string EMAIL_TO = "EmailTo";
        private const string EMAIL_SUBJECT = "EmailSubject";
        private const string EMAIL_BODY = "EmailBody";
        private const string SMTP_HOST_USER = "SMTPHostUser";
        private const string SMTP_HOST_PASSWORD = "SMTPHostPassword";
        private const string CUSTOM_HOST_IP = "CustomHostIP";
        private const string CUSTOM_HOST_PORT = "CustomHostPort";
        private const string ENABLE_SSL = "EnableSSL";

        /// <summary>
        /// Display strings for ThingsToShare; Share compares the selection against SHARE_AN_IMAGE
        /// only, so any other value results in a SaveAs of the project file.
        /// </summary>
        public const string SHARE_AN_IMAGE = "An Image Of The Project";
        public const string SHARE_THE_PROJECT = "The Project File";

        /// <summary>
        /// Display strings for EmailHosts that SendEmail switches on; DEFAULT_HOST and any
        /// unmatched string both fall to the MAPI local-client branch.
        /// </summary>
        public const string AOL_HOST = "AOL";
        public const string DEFAULT_HOST = "Local Email Client";
        public const string GMAIL_HOST = "Gmail";
        public const string LIVE_HOST = "Live";
        public const string YAHOO_HOST = "Yahoo";
        public const string YAHOO_PLUS_HOST = "YahooPlus";
        public const string CUSTOM_HOST = "Custom";

        /// <summary>
        /// The properties IsValid checks, in this order; GetValidationError reports any name not in
        /// this list as valid.
        /// </summary>
        private static readonly string[] ValidatedProperties = { 
            EMAIL_TO,
            EMAIL_SUBJECT,
            EMAIL_BODY,
            SMTP_HOST_USER,
            SMTP_HOST_PASSWORD,
            CUSTOM_HOST_IP,
            CUSTOM_HOST_PORT
        };

        /// <summary>
        /// Joined to the application data folder in the constructor, so every image share
        /// overwrites the same file.
        /// </summary>
        private const string PROJECT_IMAGE_NAME = "MyPrintShopProject.jpg";

        /// <summary>
        /// Relative path returned by BackgroundImageUrl when the configured value is null, empty or
        /// whitespace.
        /// </summary>
        private const string DEFAULT_BACKGROUND_IMAGE_URL = @".\images\email_background.jpg";
        #endregion

        #region Private Variables

        /// <summary>
        /// Project view that performs the save and raises SaveProjectCompleted, which drives
        /// SendEmail.
        /// </summary>
        private IProjectReadonlyViewWrapper _projectView;
        private string _projectImagePath;
        /// <summary>
        /// Held so the handler can be detached later; Share keeps at most one subscribed at a time.
        /// </summary>
        private EventHandler<SaveProjectCompletedEventArgs> _saveProjectCompletedEventHandler;
        private string _selectedEmailHost;
        private bool _isFacebookShare = false;
        private string _selectedThingToShare;
        private string _backgroundImageUrl;
        #endregion

        #region Public Properties
        /// <summary>
        /// Facebook mode forces an image share, makes the body optional, and changes the subject
        /// error to the caption message.
        /// </summary>
        public bool IsFacebookShare
        {
            get
            {
                return _isFacebookShare;
            }
            set
            {
                if (value != _isFacebookShare)
                {
                    // The field is set before SelectedThingToShare is assigned, so that setter
                    // already sees Facebook mode and stores SHARE_AN_IMAGE.
                    _isFacebookShare = value;
                    if (_isFacebookShare)
                    {
                        SelectedThingToShare = EmailShareViewModel.SHARE_AN_IMAGE;
                    }
                }
            }
        }

        /// <summary>
        /// The email hosts to choose from.
        /// </summary>
        public ObservableCollection<string> EmailHosts { get; set; }

        /// <summary>
        /// The selected email host to use.
        /// </summary>
        public string SelectedEmailHost
        {
            get { return _selectedEmailHost; }
            set
            {
                if (value != _selectedEmailHost)
                {
                    // Every setter call with a new value runs the steps below, including the
                    // constructor's first assignment.
                    _selectedEmailHost = value;

                    // The local client needs no credentials, so switching to it clears any typed
                    // user name and password.
                    if (_selectedEmailHost == DEFAULT_HOST)
                    {
                        SMTPHostUser = string.Empty;
                        SMTPHostPassword = string.Empty;
                    }

                    // User, password, IP and port validity all depend on the host, so bound fields
                    // are told to re-query their errors; switching from Custom to the local client
                    // clears all four errors.
                    RaisePropertyChanged(SMTP_HOST_PASSWORD);
                    RaisePropertyChanged(SMTP_HOST_USER);
                    RaisePropertyChanged(CUSTOM_HOST_IP);
                    RaisePropertyChanged(CUSTOM_HOST_PORT);
                }
            }
        }

        /// <summary>
        /// The things to share list.
        /// </summary>
        public ObservableCollection<string> ThingsToShare { get; set; }

        /// <summary>
        /// The selected thing to share to use.
        /// </summary>
        public string SelectedThingToShare
        {
            get 
            {
                // While Facebook mode is on, the getter always reports the image choice, whatever
                // value is stored.
                return _isFacebookShare ? EmailShareViewModel.SHARE_AN_IMAGE : _selectedThingToShare;
            }
            set 
            {
                if (value != _selectedThingToShare)
                {
                    // In Facebook mode any assigned value is replaced by the image choice, so a
                    // project-file selection cannot be stored.
                    if (_isFacebookShare)
                    {
                        _selectedThingToShare = EmailShareViewModel.SHARE_AN_IMAGE;
                    }
                    else
                    {
                        _selectedThingToShare = value;
                    }
                }
            }
        }

        /// <summary>
        /// The email' to.
        /// </summary>
        public string EmailTo { get; set; }

        /// <summary>
        /// The email subject.
        /// </summary>
        public string EmailSubject { get; set; }

        /// <summary>
        /// The email body.
        /// </summary>
        public string EmailBody { get; set; }

        /// <summary>
        /// The smtp host user.
        /// </summary>
        public string SMTPHostUser { get; set; }

        /// <summary>
        /// The password to login with.
        /// </summary>
        public string SMTPHostPassword { get; set; }

        /// <summary>
        /// The custom host IP.
        /// </summary>
        public string CustomHostIP { get; set; }

        /// <summary>
        /// The custom host's port.
        /// </summary>
        public string CustomHostPort { get; set; }

        /// <summary>
        /// Whether to enable SSL for the custom host.
        /// </summary>
        public bool EnableSSL { get; set; }

        /// <summary>
        /// Command that shares the project.
        /// </summary>
        public RelayCommand ShareCommand { get; protected set; }

        /// <summary>
        /// Whether the ViewModel allows the sharing of this project.
        /// </summary>
        public bool CanShare
        {
            // Recomputed from IsValid on every read; ShareCommand uses it as its CanExecute test.
            get { return IsValid; }
        }

        /// <summary>
        ///  Where all messages should be sent
        /// </summary>
        public IMessenger DefaultMessenger { get; set; }

        /// <summary>
        /// The url to the background image.
        /// </summary>
        public string BackgroundImageUrl
        { 
            get 
            {
                // Example: a configuration value of "" or "  " yields
                // DEFAULT_BACKGROUND_IMAGE_URL.
                if (string.IsNullOrWhiteSpace(_backgroundImageUrl))
                {
                    return DEFAULT_BACKGROUND_IMAGE_URL;
                }
                return _backgroundImageUrl;
            }
            set
            {
                _backgroundImageUrl = value;
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="EmailShareViewModel"/> class.
        /// </summary>
        /// <param name="messageTarget">The target ViewModel of the project.</param>
        /// <param name="projectView">The Project View object.</param>
        public EmailShareViewModel(object messageTarget, IProjectReadonlyViewWrapper projectView)
            : this(messageTarget, projectView, new ConfigurationManagerWrapper(), Messenger.Default, new DirectoryWrapper())
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmailShareViewModel"/> class.
        /// The constructor is required so that a messenger and can be passed in, specially configured for unit testing.
        /// </summary>
        /// <param name="messageTarget">The target ViewModel of the project.</param>
        /// <param name="projectView">The Project View object.</param>
        public EmailShareViewModel(object messageTarget, IProjectReadonlyViewWrapper projectView, IConfigurationManagerWrapper configurationManager, IMessenger messenger, IDirectoryWrapper directoryWrapper)
        {
            // Passed along with every prompt and close message so the recipient can tell which
            // dialog they belong to.
            MessageTarget = messageTarget;
            
            // Receives the success, failure and close messages; the analytics record in Share uses
            // the static Messenger.Default instead.
            DefaultMessenger = messenger;
            EmailHosts = new ObservableCollection<string>();
            EmailHosts.Add(EmailShareViewModel.AOL_HOST);
            EmailHosts.Add(EmailShareViewModel.DEFAULT_HOST);
            EmailHosts.Add(EmailShareViewModel.GMAIL_HOST);
            EmailHosts.Add(EmailShareViewModel.LIVE_HOST);
            EmailHosts.Add(EmailShareViewModel.YAHOO_HOST);
            EmailHosts.Add(EmailShareViewModel.YAHOO_PLUS_HOST);
            EmailHosts.Add(EmailShareViewModel.CUSTOM_HOST);
            // Assigned through the property, so the DEFAULT_HOST branch sets the user and password
            // to empty strings and raises the four notifications.
            SelectedEmailHost = EmailShareViewModel.DEFAULT_HOST;

            ThingsToShare = new ObservableCollection<string>();
            ThingsToShare.Add(EmailShareViewModel.SHARE_AN_IMAGE);
            ThingsToShare.Add(EmailShareViewModel.SHARE_THE_PROJECT);
            // Image is the starting choice, matching the first entry in ThingsToShare.
            SelectedThingToShare = EmailShareViewModel.SHARE_AN_IMAGE;

            // Share() uses the default SMTP client and MAPI wrapper; CanExecute reads CanShare,
            // which reruns every validator.
            ShareCommand = new RelayCommand(() => Share(), () => CanShare);

            _projectView = projectView;
            // Subject, body and background image come from these configuration keys; an empty
            // background value falls back to the default image path.
            EmailSubject = configurationManager.AppSettings["ShareToEmailSubject"];
            EmailBody = configurationManager.AppSettings["ShareToEmailBody"];
            BackgroundImageUrl = configurationManager.AppSettings["EmailShareBackgroundImageUrl"];

            // Setup the temp file path for the Jpg image of the project.
            // Multiple copies of the image end up in multiple locations, 
            // since mapi does not support just passing in an image.
            string appDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Appends the application subfolder with exactly one separator: a folder ending in a
            // backslash gets the subfolder without a leading one, and any other folder gets one
            // added.
            appDataDirectory = appDataDirectory.EndsWith("\\") ? appDataDirectory + @"Solmetix\The Print Shop 3.5\" : appDataDirectory + @"\Solmetix\The Print Shop 3.5\";
            // With a null directory wrapper, the folder is neither checked nor created, but the
            // path is still built.
            if (directoryWrapper != null && !directoryWrapper.Exists(appDataDirectory))
            {
                directoryWrapper.CreateDirectory(appDataDirectory);
            }
            // Target path for the JPG written by SaveToJpg in Share.
            _projectImagePath = appDataDirectory + PROJECT_IMAGE_NAME;
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Handler for the ShareCommand. Sends the email using the settings the 
        /// user specifed.
        /// </summary>
        public void Share()
        {
            // Default SmtpClient Wrapper
            Share(new SmtpClient(), new MAPIWrapper());
        }

        /// <summary>
        /// Handler for the ShareCommand. Sends the email using the settings the 
        /// user specifed.
        /// </summary>
        public void Share(SmtpClient smtpClient, IMAPIWrapper mapiWrapper)
        {
            try
            {
                // Detaching the previous handler first means repeated share attempts leave only
                // one subscriber, so a single save sends a single email.
                if (_saveProjectCompletedEventHandler != null) _projectView.SaveProjectCompleted -= _saveProjectCompletedEventHandler;
                _saveProjectCompletedEventHandler = (s, e) =>
                                                        {
                                                            // The handler removes itself before doing anything
                                                            // else, so it runs for one save only.
                                                            _projectView.SaveProjectCompleted -= _saveProjectCompletedEventHandler;

                                                            // A failed save, or one that reports no files, ends
                                                            // quietly with no email and no prompt.
                                                            if (e.Successful && e.FileNames != null && e.FileNames.Count > 0)
                                                            {
                                                                SendEmail(smtpClient, mapiWrapper, e.FileNames);
                                                            }
                                                        };
                // Subscribed before the save is started, so a save that completes during the call
                // is still caught.
                _projectView.SaveProjectCompleted += _saveProjectCompletedEventHandler;

                // Records the share attempt before the save, whether or not an email is later
                // sent.
                Messenger.Default.Send(new AppMessages.RecordAnalytics(this, "Project.Share.Email"));
            
                // Save the project to get the proper file.
                if (SelectedThingToShare == EmailShareViewModel.SHARE_AN_IMAGE)
                {
                    // This is getting the image, we need the image, because there isn't
                    // another way to send the actual image to the various email clients.
                    _projectView.SaveToJpg(_projectImagePath, false, true);
                }
                else
                {
                    // The saved project's file names reach SendEmail through the
                    // SaveProjectCompleted event, not through a return value.
                    _projectView.SaveAs();
                }
            }

            catch (Exception ex)
            {
                // Handles only exceptions thrown while subscribing or starting the save; failures
                // inside SendEmail are caught and reported there.
                Logger.SLogException(this, Logger.Level.Error, "SendEmail failed", ex);
                var message = new AppMessages.UserPromptMessage(MessageTarget,
                                                                ex.Message,
                                                                EmailShareViewModel.MESSAGE_FAILED_HEADER,
                                                                AppMessages.UserPromptMessageAllowedOptions.OK,
                                                                AppMessages.UserPromptMessageType.Error);
                DefaultMessenger.Send<AppMessages.UserPromptMessage>(message);
            }
        }

        /// <summary>
        /// Sends the email to the users inbox.
        /// </summary>
        /// <param name="attachmentFileNames">The attachment file names.</param>
        private void SendEmail(SmtpClient smtpClient, IMAPIWrapper mapiWrapper,  List<string> attachmentFileNames)
        {
            // Copies the event's file list into a new list that is given to whichever sender is
            // used.
            List<string> fileNames = new List<string>();
            fileNames.AddRange(attachmentFileNames);

            // Both bodies are built from EmailBody; only the HTML one uses the background image,
            // and the MAPI branch sends only the plain-text body.
            string plainTextEmailBody = EmailShareTemplate.GetPlainTextTemplate(EmailBody);
            string htmlEmailBody = EmailShareTemplate.GetHtmlTemplate(EmailBody, BackgroundImageUrl);

            try
            {
                // Use SmtpClient to send
                switch (SelectedEmailHost)
                {
                    case EmailShareViewModel.CUSTOM_HOST:
                        // The custom host uses the user name both as sender and as login, and
                        // passes the IP, port text and SSL flag exactly as entered.
                        smtpClient.SendMessage( SMTPHostUser,
                                                EmailTo,
                                                EmailSubject,
                                                plainTextEmailBody,
                                                htmlEmailBody,
                                                SMTPHostUser,
                                                SMTPHostPassword,
                                                CustomHostIP,
                                                CustomHostPort,
                                                EnableSSL,
                                                fileNames);
                        break;

                    case EmailShareViewModel.AOL_HOST:
                        // Each named host passes the same sender, credentials and attachments,
                        // plus an SmtpServerType in place of a host address and port.
                        smtpClient.SendMessage( SMTPHostUser,
                                                EmailTo,
                                                EmailSubject,
                                                plainTextEmailBody,
                                                htmlEmailBody,
                                                SMTPHostUser,
                                                SMTPHostPassword,
                                                fileNames,
                                                SmtpServerType.AOLHost);
                        break;

                    case EmailShareViewModel.GMAIL_HOST:
                        smtpClient.SendMessage( SMTPHostUser,
                                                EmailTo,
                                                EmailSubject,
                                                plainTextEmailBody,
                                                htmlEmailBody,
                                                SMTPHostUser,
                                                SMTPHostPassword,
                                                fileNames,
                                                SmtpServerType.Gmail);
                        break;

                    case EmailShareViewModel.LIVE_HOST:
                        smtpClient.SendMessage(SMTPHostUser,
                                                EmailTo,
                                                EmailSubject,
                                                plainTextEmailBody,
                                                htmlEmailBody,
                                                SMTPHostUser,
                                                SMTPHostPassword,
                                                fileNames,
                                                SmtpServerType.LiveHost);
                        break;

                    case EmailShareViewModel.YAHOO_HOST:
                        smtpClient.SendMessage(SMTPHostUser,
                                                EmailTo,
                                                EmailSubject,
                                                plainTextEmailBody,
                                                htmlEmailBody,
                                                SMTPHostUser,
                                                SMTPHostPassword,
                                                fileNames,
                                                SmtpServerType.YahooHost);
                        break;

                    case EmailShareViewModel.YAHOO_PLUS_HOST:
                        smtpClient.SendMessage( SMTPHostUser,
                                                EmailTo,
                                                EmailSubject,
                                                plainTextEmailBody,
                                                htmlEmailBody,
                                                SMTPHostUser,
                                                SMTPHostPassword,
                                                fileNames,
                                                SmtpServerType.YahooPlusHost);
                        break;

                    // Reached for DEFAULT_HOST and for any host string not matched above.
                    default:
                        // Send mail via local email client
                        MAPI mapi = new MAPI(mapiWrapper);
                        // The whole EmailTo text is passed in one call, even when it holds several
                        // comma- or semicolon-separated addresses.
                        mapi.AddRecipientsTo(EmailTo);
                        foreach (var file in fileNames)
                        {
                            mapi.AddAttachment(file);
                        }
                        // Returns a status code that the branches below map to a thrown error, a
                        // silent return, or success.
                        int mapiError = mapi.SendMailPopup(EmailSubject, plainTextEmailBody);

                        // Codes above 1 become an exception caught below, so the user sees the
                        // MAPI error text in a failure prompt.
                        if (mapiError > 1)
                        {
                            throw new Exception(mapi.GetLastError());
                        }
                        else if (mapiError != 0) // 0 = OK, 1 = User Canceled
                        {
                            // Cancel, or any negative code, is logged and returns early, so no
                            // success prompt is sent and the window stays open.
                            Logger.SLogLine(this, Logger.Level.Error, string.Format("Send Email via MAPI failed with return value = {0}", mapiError));
                            return;
                        }
                        break;
                }
                
                // Reached after any SMTP send that did not throw, and after MAPI returns 0.
                var message = new AppMessages.UserPromptMessage(MessageTarget,
                                                                EmailShareViewModel.MESSAGE_SUCCESS_PROMPT,
                                                                EmailShareViewModel.MESSAGE_SUCCESS_HEADER,
                                                                AppMessages.UserPromptMessageAllowedOptions.OK,
                                                                AppMessages.UserPromptMessageType.Info);
                DefaultMessenger.Send<AppMessages.UserPromptMessage>(message);

                // Sent only after the success prompt; on failure the dialog remains open so the
                // user can correct the settings.
                DefaultMessenger.Send<AppMessages.CloseWindowMessage>(new AppMessages.CloseWindowMessage(MessageTarget, false));
            }
            catch (Exception ex)
            {
                // Any exception from either sender is logged and shown with its own message as the
                // prompt text.
                Logger.SLogException(this, Logger.Level.Error, "SendEmail failed", ex);
                var message = new AppMessages.UserPromptMessage(
                    MessageTarget,
                    ex.Message, 
                    EmailShareViewModel.MESSAGE_FAILED_HEADER,
                    AppMessages.UserPromptMessageAllowedOptions.OK,
                    AppMessages.UserPromptMessageType.Error);

                DefaultMessenger.Send<AppMessages.UserPromptMessage>(message);
            }
        }

        #endregion Public Methods

        #region IDataErrorInfo Implementation

        /// <summary>
        /// Whether all validated properties are valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Stops at the first property that has an error, so a later property is not
                // validated once an earlier one fails.
                foreach (string property in ValidatedProperties)
                {
                    if (GetValidationError(property) != null)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Interface implementation, does nothing.
        /// </summary>
        public string Error
        {
            // Always null; errors are reported per property through the indexer.
            get { return null; }
        }

        /// <summary>
        /// Generic Indexer - input the property you want validation information about.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                // Called by WPF bindings with each bound property's name; names outside
                // ValidatedProperties always come back valid.
                return GetValidationError(propertyName);
            }
        }

        /// <summary>
        /// Validates a particular property of the ViewModel.
        /// </summary>
        /// <param name="propertyName">The property to check the validity of.</param>
        /// <returns>Returns null if the property is valid, and an error message if it is not.</returns>
        private string GetValidationError(string propertyName)
        {
            // Guard for names such as EnableSSL, which have no rule.
            if (Array.IndexOf(ValidatedProperties, propertyName) < 0)
            {
                return null;
            }

            string error = null;
            switch (propertyName)
            {
                case EMAIL_TO:
                    error = ValidateEmail(EmailTo);
                    break;
                
                case EMAIL_SUBJECT:
                    error = ValidateEmailSubject();
                    break;

                case EMAIL_BODY:
                    error = ValidateEmailBody();
                    break;

                case SMTP_HOST_USER:
                    error = ValidateSMTPHostUser();
                    break;

                case SMTP_HOST_PASSWORD:
                    error = ValidateSMTPHostPassword();
                    break;

                case CUSTOM_HOST_IP:
                    error = VaildateCustomHostIP();
                    break;

                case CUSTOM_HOST_PORT:
                    error = ValidateCustomHostPort();
                    break;
            }
            return error;
        }

        /// <summary>
        /// Custom host IP validation.
        /// </summary>
        /// <returns></returns>
        private string VaildateCustomHostIP()
        {
            // The IP is required only for the Custom host; every other host gets null here.
            if (SelectedEmailHost != EmailShareViewModel.CUSTOM_HOST)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(CustomHostIP))
            {
                return EmailShareViewModel.STMP_HOST_IP_REQUIRED;
            }

            return null;
        }

        /// <summary>
        /// Validates the Custom host port
        /// </summary>
        /// <returns></returns>
        private string ValidateCustomHostPort()
        {
            // As with the IP, the port text must be present only for Custom, and it is checked
            // only for being non-blank.
            if (SelectedEmailHost != EmailShareViewModel.CUSTOM_HOST)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(CustomHostPort))
            {
                return EmailShareViewModel.STMP_HOST_PORT_REQUIRED;
            }

            return null;
        }

        /// <summary>
        /// Validates the email subject.
        /// </summary>
        /// <returns></returns>
        private string ValidateEmailSubject()
        {
            // A subject is required in both modes; only the message text differs, so a Facebook
            // share asks for a caption instead.
            if (string.IsNullOrWhiteSpace(EmailSubject))
            {
                if (!IsFacebookShare)
                {
                    return EMAIL_SUBJECT_REQUIRED;
                }
                else
                {
                    return FACEBOOK_CAPTION_REQUIRED;
                }
            }

            return null;
        }

        /// <summary>
        /// Validates the email body.
        /// </summary>
        /// <returns></returns>
        private string ValidateEmailBody()
        {
            // A Facebook share needs no body, so an empty body is allowed in that mode.
            if (IsFacebookShare)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(EmailBody))
            {
                return EMAIL_BODY_REQUIRED;
            }

            return null;
        }
        
        /// <summary>
        /// Validates the email address.
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        private string ValidateEmail(string email)
        {
            // Null, empty or whitespace input yields EMAIL_REQUIRED before any splitting takes
            // place.
            if (string.IsNullOrWhiteSpace(email))
            {
                return EmailShareViewModel.EMAIL_REQUIRED;
            }

            foreach (var address in email.Split(','))
            {
                foreach (var strippedAddress in address.Split(';'))
                {
                    if (!strippedAddress.Trim().IsValidEmail())
                    {
                        return EmailShareViewModel.INVALID_EMAIL_FORMAT;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Validates the email host user name.
        /// </summary>
        /// <returns></returns>
        private string ValidateSMTPHostUser()
        {
            // Credentials are not required for the local client but are required for every SMTP
            // host, including Custom.
            if (SelectedEmailHost == EmailShareViewModel.DEFAULT_HOST)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(SMTPHostUser))
            {
                return SMTP_HOST_USER_REQUIRED;
            }

            return null;
        }

        /// <summary>
        /// Validates the email host password.
        /// </summary>
        /// <returns></returns>
        private string ValidateSMTPHostPassword()
        {
            // Follows the same rule as the user name: the password is skipped for the local client
            // and must be non-blank for every SMTP host.
            if (SelectedEmailHost == EmailShareViewModel.DEFAULT_HOST)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(SMTPHostPassword))
            {
                return SMTP_HOST_PASSWORD_REQUIRED;
            }

            return null;
        }

        #endregion IDataErrorInfo Implementation
    }
}
