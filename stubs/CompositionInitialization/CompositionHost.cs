// Stand-in for CompositionHost of MEF's initialization library (assembly
// System.ComponentModel.Composition.Initialization), which no registry serves for .NET Framework.
// It holds only Initialize, as 012's IoC calls it.
using System.ComponentModel.Composition.Primitives;

namespace System.ComponentModel.Composition.Hosting
{
    public static class CompositionHost
    {
        private static CompositionContainer _container;

        /// <summary>
        /// Makes the application's container over the catalogs. It may be made once per
        /// application domain; a second call throws.
        /// </summary>
        public static CompositionContainer Initialize(params ComposablePartCatalog[] catalogs)
        {
            if (_container != null)
            {
                throw new InvalidOperationException("The composition host is already initialized.");
            }

            _container = new CompositionContainer(new AggregateCatalog(catalogs));
            return _container;
        }
    }
}
