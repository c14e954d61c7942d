using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using GalaSoft.MvvmLight.Messaging;
using Solmetix.Common.Utilities;
using Solmetix.PrintShop.ViewModels;
using Xunit;

namespace PrintShop.Tests.Start
{
    /// <summary>
    /// The program's own app config (PrintShop.exe.config) and the files it ships beside the exe.
    /// </summary>
    [Collection("AddressBook")]
    public class ProgramSettingsTests
    {
        private class ProgramConfig : IConfigurationManagerWrapper
        {
            public NameValueCollection AppSettings { get; } = new NameValueCollection();

            public ProgramConfig()
            {
                var map = new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrintShop.exe.config") };
                foreach (KeyValueConfigurationElement setting in ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).AppSettings.Settings)
                {
                    AppSettings[setting.Key] = setting.Value;
                }
            }
        }

        [Fact]
        public void ProductStoreShowsTheShippedListStartedFromTheProgramsFolder()
        {
            string currentDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            try
            {
                var store = new ProductStoreViewModel(this, new ProgramConfig(), Messenger.Default);
                store.SetProductStoreHtml();
                Assert.True(store.IsConnected);
                Assert.Contains("Birthday Card", store.DocumentHtml);
                Assert.Contains("http://links.designstore.example/921.png", store.DocumentHtml);
            }
            finally
            {
                Environment.CurrentDirectory = currentDirectory;
            }
        }
    }
}
