using System;
using System.Reflection;
using System.ServiceModel;

namespace PrintShop.Tests
{
    /// <summary>
    /// Mono's WCF finds an endpoint's contract by looking through the types of every loaded
    /// assembly, and GetTypes throws on an assembly that needs WPF (Solmetix.Controls, …). Mono
    /// marks each assembly as looked through before it asks, so it throws once per such assembly;
    /// creating a client until it stops throwing leaves the program's own calls clear.
    /// </summary>
    internal static class MonoWcf
    {
        public static void PassAssembliesItCannotScan(Func<ICommunicationObject> createClient)
        {
            for (int attempt = 0; attempt < 50; attempt++)
            {
                try
                {
                    createClient().Abort();
                    return;
                }
                catch (ReflectionTypeLoadException)
                {
                }
            }
        }
    }
}
