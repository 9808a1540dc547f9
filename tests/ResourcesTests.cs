using Scan2Config.Properties;
using System;
using Xunit;

namespace Scan2Config.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void PrintPreviewAndWifiWarningStringsAreEmbedded()
        {
            // Each of these properties reads its text from the embedded resources.
            string[] strings = { Resources.Scan2Config, Resources.Print_Preview, Resources.Barcode_Configuration, Resources.Clone_Configuration, Resources.Fill_mandatory_fields, Resources.Pwd_Error, Resources.Pwd_Error_Length };

            // Assert.All applies the check to every string and reports which ones fail.
            Assert.All(strings, text => Assert.False(String.IsNullOrEmpty(text)));
        }
    }
}
