/*
 * Checks that SerializeAndRefresh writes the capacities to the settings file and that
 * CurrentSettings then reads them back.
 */
using Scan2Config.Utility;
using System;
using System.IO;
using Xunit;

namespace Scan2Config.Tests
{
    public class SettingsManagerTests
    {
        [Fact]
        public void SerializeAndRefreshStoresTheCapacities()
        {
            // The settings directory lies under the per-user folder that XDG_CONFIG_HOME names.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory().FullName);
            // Five distinct values make any swapped pair of capacities fail the final comparison.
            Scan2ConfigSettings settings = new Scan2ConfigSettings { QRCodeCapacity = 11, AztecCapacity = 12, Code128Capacity = 13, DataMatrixCapacity = 14, PDFCapacity = 15 };

            SettingsManager.SerializeAndRefresh(settings);

            Scan2ConfigSettings stored = SettingsManager.CurrentSettings;
            // NotSame shows that CurrentSettings was read back from the file instead of holding
            // the instance passed in.
            Assert.NotSame(settings, stored);
            Assert.Equal(new[] { 11, 12, 13, 14, 15 }, new[] { stored.QRCodeCapacity, stored.AztecCapacity, stored.Code128Capacity, stored.DataMatrixCapacity, stored.PDFCapacity });
        }
    }
}
