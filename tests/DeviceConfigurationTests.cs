/*
 * Checks that CreateJson keeps only elements that carry an id, at any depth, in document order.
 */
using Scan2Config.Utility;
using Xunit;

namespace Scan2Config.Tests
{
    public class DeviceConfigurationTests
    {
        [Fact]
        public void CreateJsonListsElementsWithAnIdInDocumentOrder()
        {
            // The second setting has no id and is left out, while the nested beep setting comes
            // before the top-level volume one.
            string xml =
                "<configuration><group name=\"scanner\">" +
                "<setting id=\"beep\" type=\"bool\" value=\"true\"/>" +
                "<setting type=\"int\" value=\"5\"/>" +
                "</group><setting id=\"volume\" type=\"int\" value=\"7\"/></configuration>";

            Assert.Equal(
                "[{\"Id\":\"beep\",\"typ\":\"bool\",\"val\":\"true\"},{\"Id\":\"volume\",\"typ\":\"int\",\"val\":\"7\"}]",
                BarcodeUtility.CreateJson(xml));
        }
    }
}
