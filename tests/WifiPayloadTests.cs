/*
 * Pins the exact JSON that JsonHelper writes for a Wi-Fi payload. Keys come out in alphabetical
 * order within each object, and the dxu and wifi objects are nested in place.
 */
using Scan2Config.Model;
using Xunit;

namespace Scan2Config.Tests
{
    public class WifiPayloadTests
    {
        [Fact]
        public void EapWithStaticIpWritesEveryField()
        {
            ConfigData configData = new ConfigData();
            // All three DXUDiscovery members are set, so all three appear in the output.
            configData.dxu = new DXUDiscovery { ip = "127.0.0.1", port = 8008, manifest = "site.ini" };
            // Qualified with Model because the Scan2Config namespace also has a WifiConfig, and
            // the tests' namespace sees that one first.
            configData.wifi = new Model.WifiConfig { ssid = "Office", pwd = "secret12", sec = 3 };
            configData.wifi.eap = 1;
            configData.wifi.p2a = 3;
            configData.wifi.pro = 2;
            configData.wifi.cc = "ca.pem";
            configData.wifi.uc = "user.pem";
            configData.wifi.id = "alice";
            configData.wifi.aid = "anon";
            // With iptype 1 and staticip, gateway and npl all set, every wifi field shows up in
            // the output.
            configData.wifi.iptype = 1;
            configData.wifi.staticip = "192.0.2.10";
            configData.wifi.gateway = "192.0.2.1";
            configData.wifi.npl = "24";

            Assert.Equal(
                "{\"dxu\":{\"ip\":\"127.0.0.1\",\"manifest\":\"site.ini\",\"port\":8008}," +
                "\"wifi\":{\"aid\":\"anon\",\"cc\":\"ca.pem\",\"eap\":1,\"gateway\":\"192.0.2.1\",\"id\":\"alice\",\"iptype\":1," +
                "\"npl\":\"24\",\"p2a\":3,\"pro\":2,\"pwd\":\"secret12\",\"sec\":3,\"ssid\":\"Office\",\"staticip\":\"192.0.2.10\",\"uc\":\"user.pem\"}}",
                JsonHelper.JsonSerializer(configData));
        }

        [Fact]
        public void DhcpLeavesOutZeroPortAndNullStrings()
        {
            ConfigData configData = new ConfigData();
            configData.dxu = new DXUDiscovery();
            configData.wifi = new Model.WifiConfig { ssid = "Guest", sec = 0 };

            // dxu comes out as an empty object, since its zero port and null strings are left out.
            // The wifi integers eap, iptype, p2a, pro and sec still appear at zero, while its
            // unset strings are dropped.
            Assert.Equal(
                "{\"dxu\":{},\"wifi\":{\"eap\":0,\"iptype\":0,\"p2a\":0,\"pro\":0,\"sec\":0,\"ssid\":\"Guest\"}}",
                JsonHelper.JsonSerializer(configData));
        }
    }
}
