using System.Globalization;
using pririvo.Resources;
using Xunit;

namespace pririvo.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void EachResourceClassFormatsItsArguments()
        {
            Assert.Contains("c:\\x.acsx", string.Format(CultureInfo.InvariantCulture, Errors.ACSDefNotFound, "c:\\x.acsx"));
        }
    }
}
