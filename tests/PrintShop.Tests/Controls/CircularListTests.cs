using Solmetix.Controls.Headline;
using Xunit;

namespace PrintShop.Tests.Controls
{
    /// <summary>
    /// The point list the 3D headline walks around each letter outline: indexes wrap both ways, so
    /// the side wall's last quad joins the last point back to the first.
    /// </summary>
    public class CircularListTests
    {
        [Fact]
        public void IndexesWrapAroundTheOutline()
        {
            var outline = new CircularList<string> { "a", "b", "c" };

            Assert.Equal("a", outline[3]);
            Assert.Equal("b", outline[7]);
            Assert.Equal("c", outline[-1]);

            outline[-3] = "z";
            Assert.Equal("z", outline[0]);
        }
    }
}
