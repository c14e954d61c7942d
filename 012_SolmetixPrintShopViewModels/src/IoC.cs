using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using Solmetix.PrintShop.Models;

namespace Solmetix.PrintShop.ViewModels
{
    /// <summary>
    /// A static service locator. One of the InitializeWithMef overloads must run before
    /// GetInstance, otherwise the container is null. Each call replaces the container.
    /// </summary>
    public static class IoC
    {
        #region Fields

        private static CompositionContainer _compositionContainer;

        #endregion

        #region Methods

        public static void InitializeWithMef()
        {
            // Composes parts from this assembly and from the assembly that holds PrintShopModel.
            // CompositionHost.Initialize may only be called once per application domain.
            _compositionContainer = CompositionHost.Initialize(new List<AssemblyCatalog>
                                                    {
                                                        new AssemblyCatalog(Assembly.GetExecutingAssembly()),
                                                        new AssemblyCatalog(typeof(PrintShopModel).Assembly)
                                                    }.ToArray());
        }

        /// <summary>
        /// Same as the overload above, but takes the model assembly as an argument so another one
        /// can be substituted.
        /// </summary>
        public static void InitializeWithMef(Assembly modelAssembly)
        {
            _compositionContainer = CompositionHost.Initialize(new List<AssemblyCatalog>
                                                    {
                                                        new AssemblyCatalog(Assembly.GetExecutingAssembly()),
                                                        new AssemblyCatalog(modelAssembly)
                                                    }.ToArray());
        }

        public static T GetInstance<T>()
        {
            // Throws if there is not exactly one export of T.
            return _compositionContainer.GetExportedValue<T>();
        }

        #endregion
    }
}
