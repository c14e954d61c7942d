/*
 * Holds server URL, file-path and extension settings with built-in defaults, and derives full URLs
 * from them. DebugHandlers switches the derived values: when false, ServerBaseUrl and
 * HandlerExtension use the production domain, application and handler extension; when true, they
 * use a localhost URL built from AspNetDebugPort and the page extension. ArtRoot ignores the flag.
 */
using Solmetix.Common.Utilities;

namespace Solmetix.Data.Model
{
	public class ServerURLConfig : XmlData
	{
		private bool debugHandlers;
		private long aspNetDebugPort;
		private string artDomain;
		private string previewFilePath;
		private string projectFilePath;
		private string serverApplication;
		private string defaultHandlerExtension;
		private string defaultPageExtension;
		private string thumbnail;
		private string projectExtension;
		private string patchInformation;

		/// <summary>
		/// DebugHandlers is not set here, so it stays false and the production branches apply until
		/// a caller changes it.
		/// </summary>
		public ServerURLConfig()
		{
			AspNetDebugPort = 62119;
			ArtDomain ="http://assets.example/";
			PreviewFilePath ="E:\\TPS24\\Images\\Collections\\Previews\\";
			ProjectFilePath ="E:\\TPS24\\Projects\\Collections\\";
			ServerApplication ="PrintShop25b/";
			DefaultHandlerExtension =".ps2";
			DefaultPageExtension =".aspx";
			Thumbnail ="ps25thumbs";
			ProjectExtension =".psproj";
		    PatchInformation = "PatchInformation.xml";
		}
        public string PatchInformation { 
            get { return patchInformation; } 
            set { patchInformation = value; }
        }

		public bool DebugHandlers
		{
			get{return debugHandlers;} 
			set{debugHandlers = value;}
		}
		public long AspNetDebugPort
		{
			get{return aspNetDebugPort;} 
			set{aspNetDebugPort = value;}
		}
		public string ArtDomain 
		{
			get{return artDomain;} 
			set{artDomain = value;}
		}
		public string Thumbnail
		{
			get{return thumbnail;}
			set{thumbnail = value;}
		}
		public string ProjectExtension
		{
			get{return projectExtension;}
			set{projectExtension = value;}
		}
		public string ServerDomainDebug
		{
		
			get
			{
			    return string.Format("http://localhost:{0}/", AspNetDebugPort);
			}
		}
		public string ServerDomain
		{
			get
			{
								// Outside debug mode this is simply ArtDomain; in debug mode a
								// fixed staging host is returned instead.
								if(!debugHandlers)
					return ArtDomain;
				else
					return "http://staging.example/";
			}
		}

		public string ArtRoot
		{
			get
			{
				// Built from ArtDomain directly, so it does not change with DebugHandlers.
				return ArtDomain + "Art/";
			}
		}
		public string PreviewImageServer
		{
			get
			{
				// Follows ServerDomain, so it switches host when DebugHandlers is true.
				return ServerDomain + "previewImages\\";
			}
		}
		public string PreviewFilePath 
		{
			get{return previewFilePath;} 
			set{previewFilePath = value;}
		}
		public string ProjectFilePath 
		{
			get{return projectFilePath;} 
			set{projectFilePath = value;}
		}
		public string ServerApplication 
		{
			get{return serverApplication;} 
			set{serverApplication = value;}
		}
		public string DefaultHandlerExtension 
		{
			get{return defaultHandlerExtension;} 
			set{defaultHandlerExtension = value;}
		}
		public string DefaultPageExtension 
		{
			get{return defaultPageExtension;} 
			set{defaultPageExtension = value;}
		}
		public string ServerBaseUrl
		{
			get
			{
				// ServerBaseUrl checks the flag itself, so from here ServerDomain's debug branch
				// is never reached; in debug mode the result is the localhost URL with no
				// application segment.
				if(!debugHandlers)
					return ServerDomain + ServerApplication; 
				else
					return ServerDomainDebug;
			}
		}
		public string HandlerExtension
		{
			get
			{
				// With the defaults this gives ".ps2" normally and ".aspx" in debug mode.
				if(!debugHandlers)
					return DefaultHandlerExtension;
				else
					return DefaultPageExtension;
			}
		}

	
		public bool Validate()
		{
			return true;

		}
	}
}
