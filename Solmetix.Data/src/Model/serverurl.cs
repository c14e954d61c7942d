/*
 * Serves server URLs, paths and file extensions from an XML config file, with built-in defaults
 * when the file cannot be used. Each property getter calls isExists, which calls SLoad with the
 * config file path; SLoad deserializes and validates the file and keeps it in the static msSelf
 * instance, so after a successful load later reads return the cached values. A failed load leaves
 * msSelf null and is tried again on every later property read, and the getter returns its default,
 * some of which are built from other defaults.
 */
using System;

using Solmetix.Common.Utilities;
using System.Reflection;

namespace Solmetix.Data.Model
{
    public class ServerURL
    {
        protected ServerURL()
        {
        }

        /// <summary>
        /// Returns true at once when a config is already cached, whatever file name is passed.
        /// Otherwise it deserializes the given file; any exception, a null result, or Validate
        /// returning false resets msSelf to null and returns false.
        /// </summary>
        public static bool SLoad(string iConfigFile)
        {
            if (msSelf != null && msSelf.mServerURLConfig != null)
            {
                return true;
            }
            try
            {
                msSelf = new ServerURL();
                msSelf.mServerURLConfig = XmlData.DeserializeObject(typeof(ServerURLConfig), iConfigFile) as ServerURLConfig;
                if (!msSelf.mServerURLConfig.Validate())
                {
                    throw new Exception("Invalid ServerURL Config");
                }
            }
            catch (Exception)
            {
                msSelf = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the config from ServerURLConfigFile on first use rather than only checking that
        /// the file is present.
        /// </summary>
        public static bool isExists()
        {
            return SLoad(ServerURLConfigFile);
        }

        public static long AspNetDebugPort
        {
            get
            {
                if (isExists())
                {
                    return msSelf.mServerURLConfig.AspNetDebugPort;
                }
                else
                {
                    // default value based on its current application config. If we move forward to support differnt platfroms and solution folders, we have to find out another way.
                    return 62119;
                }
            }
        }

        public static string PatchInformation
        {
            get
            {
                if (isExists())
                {
                    return msSelf.mServerURLConfig.PatchInformation;
                }
                return "PatchInformation.xml";
            }
        }

        public static string ServerDomainDebug
        {
            get
            {
                if (isExists())
                {
                    return msSelf.mServerURLConfig.ServerDomainDebug;
                }
                // default value based on its current application config. If we move forward to support differnt platfroms and solution folders, we have to find out another way.
                return String.Format("http://localhost:{0}/", AspNetDebugPort);
            }
        }

        public static string ArtDomain
        {
            get
            {
                if (isExists())
                {
                    return msSelf.mServerURLConfig.ArtDomain;
                }
                return "http://artserver.example/";
            }
        }

        public static string Thumbnail
        {
            get
            {
                if (isExists())
                {
                    return msSelf.mServerURLConfig.Thumbnail;
                }
                return "ps25thumbs";
            }
        }

        public static string ServerDomain
        {
            get
            {
                if (isExists())
                {
                    return msSelf.mServerURLConfig.ServerDomain;
                }
                // Without a config, ServerDomain equals ArtDomain, and ArtRoot, PreviewImageServer
                // and ServerBaseUrl are built from these fallbacks; with a config, each value is
                // returned as stored, with no composition.
                return ArtDomain;
            }
        }

        public static string ArtRoot
        {
            get
            {
                if (isExists())
                {
                    return msSelf.mServerURLConfig.ArtRoot;
                }
                return ArtDomain + "Art/";
            }
        }

        public static string PreviewImageServer
        {
            get
            {
                if (isExists())
                {
                    return msSelf.mServerURLConfig.PreviewImageServer;
                }
                return ServerDomain + "previewImages\\";
            }
        }

        public static string PreviewFilePath
        {
            get
            {
                if (isExists())
                {
                    return msSelf.mServerURLConfig.PreviewFilePath;
                }
                return @"E:\TPS24\Images\Collections\Previews\";
            }
        }

        public static string ProjectFilePath
        {
            get
            {
                if (isExists())
                {
                    return msSelf.mServerURLConfig.ProjectFilePath;
                }
                return @"E:\TPS24\Projects\Collections\";
            }
        }

        public static string ServerApplication
        {
            get
            {
                if (isExists())
                {
                    return msSelf.mServerURLConfig.ServerApplication;
                }
                return "PrintShop25b/";
            }
        }

        public static string DefaultHandlerExtension
        {
            get
            {
                if (isExists())
                {
                    return msSelf.mServerURLConfig.DefaultHandlerExtension;
                }
                return ".ps2";
            }
        }

        public static string DefaultPageExtension
        {
            get
            {
                if (isExists())
                {
                    return msSelf.mServerURLConfig.DefaultPageExtension;
                }
                return ".aspx";
            }
        }

        public static string ProjectExtension
        {
            get
            {
                if (isExists())
                {
                    return msSelf.mServerURLConfig.ProjectExtension;
                }
                return ".psproj";
            }
        }

        public static string ServerBaseUrl
        {
            get
            {
                if (isExists())
                {
                    return msSelf.mServerURLConfig.ServerBaseUrl;
                }
                // With no config this is ArtDomain followed by ServerApplication's default,
                // because ServerDomain itself falls back to ArtDomain.
                return ServerDomain + ServerApplication;
            }
        }

        public static string HandlerExtension
        {
            get
            {
                if (isExists())
                {
                    return msSelf.mServerURLConfig.HandlerExtension;
                }
                // Without a config the handler extension falls back to the default page extension,
                // not to DefaultHandlerExtension.
                return DefaultPageExtension;
            }
        }
        
        public static string ServerURLConfigFile
        {
            get
            {   
                // The path is computed once and cached in filePath; the folder is everything
                // before the last backslash of the entry assembly's location, and the config file
                // name is appended to it.
                if (String.IsNullOrEmpty(filePath))
                {
                    // the config file sits in the folder of the entry assembly.
                    string loc = Assembly.GetEntryAssembly().Location;
                    int len = loc.LastIndexOf("\\");
                    loc = loc.Substring(0, len);
                    loc += "\\ServerURLConfig.xml";
                    filePath = loc;
                }
                return filePath;
            }
        }
        /// <summary>
        /// The single cached instance holding the loaded config; it is null until SLoad succeeds
        /// and is reset to null when a load fails.
        /// </summary>
        protected static ServerURL msSelf = null;
        private ServerURLConfig mServerURLConfig;
        /// <summary>
        /// Cached config file path; an empty value means it has not been computed yet.
        /// </summary>
        static private string filePath = "";
    }
}
