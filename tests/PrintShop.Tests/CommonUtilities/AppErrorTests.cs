using System;
using Solmetix.Common.Utilities;
using Xunit;

namespace PrintShop.Tests.CommonUtilities
{
    public class AppErrorTests
    {
        /// <summary>
        /// The error prompt looks up "Error_" + the AppErrors name, falling back to "Error_Unknown".
        /// </summary>
        [Fact]
        public void EveryAppErrorHasAText()
        {
            foreach (AppErrors error in Enum.GetValues(typeof(AppErrors)))
            {
                Assert.False(string.IsNullOrEmpty(AppError.GetResource("Error_" + error)), error.ToString());
            }
            Assert.False(string.IsNullOrEmpty(AppError.GetResource("Error_Unknown")));
            Assert.Null(AppError.GetResource("Error_NoSuchError"));
        }
    }
}
