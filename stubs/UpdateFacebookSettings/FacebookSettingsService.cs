// Stand-in for the maker's Facebook-settings SOAP service: answers the operations the program calls
// from a settings file of "Key=Value" lines (FacebookAppId, FacebookSharedSecret, ForceShareByEmail,
// FacebookAssembly: the path of the library it serves), read anew for every call.
// Run: UpdateFacebookSettings.exe http://127.0.0.1:PORT/UpdateFacebookSettings.asmx SETTINGS_FILE
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;

using Solmetix.Common.FacebookInteraction.UpdateFacebookSettings;

namespace UpdateFacebookSettings
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, UseSynchronizationContext = false)]
    public class FacebookSettingsService : UpdateFacebookSettingsSoap
    {
        private readonly string _settingsFile;

        public FacebookSettingsService(string settingsFile)
        {
            _settingsFile = settingsFile;
        }

        /// <summary>
        /// Serves this instance on the address (plain SOAP 1.1 over HTTP) until the host is closed.
        /// </summary>
        public ServiceHost Start(string address)
        {
            var host = new ServiceHost(this, new Uri(address));
            host.AddServiceEndpoint(typeof(UpdateFacebookSettingsSoap), new BasicHttpBinding(), "");
            host.Open();
            return host;
        }

        private string Setting(string key)
        {
            return File.ReadAllLines(_settingsFile)
                       .Select(line => line.Split(new[] { '=' }, 2))
                       .Where(pair => pair.Length == 2 && pair[0].Trim() == key)
                       .Select(pair => pair[1].Trim())
                       .FirstOrDefault();
        }

        public string UpdateFacebookAssembly()
        {
            return AssemblyName.GetAssemblyName(Setting("FacebookAssembly")).Version.ToString();
        }

        public FacebookAppSettings UpdateFacebookAppSettings()
        {
            return new FacebookAppSettings { FacebookAppId = Setting("FacebookAppId"), FacebookSharedSecret = Setting("FacebookSharedSecret") };
        }

        public byte[] DownloadFacebookAssembly()
        {
            return File.ReadAllBytes(Setting("FacebookAssembly"));
        }

        public bool UpdateForceShareByEmail()
        {
            return bool.Parse(Setting("ForceShareByEmail") ?? "false");
        }

        public static void Main(string[] args)
        {
            using (new FacebookSettingsService(args[1]).Start(args[0]))
            {
                Console.WriteLine("Serving on " + args[0] + "; press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}
