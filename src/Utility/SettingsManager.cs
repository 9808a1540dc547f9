using Dxu;
using Scan2Config.Model;
using System.IO;

namespace Scan2Config.Utility
{
    /// <summary>
    /// Keeps the barcode capacities in a JSON file in the settings directory.
    /// </summary>
    static class SettingsManager
    {
        private static Scan2ConfigSettings currentSettings;

        private static string SettingsFile
        {
            get { return Path.Combine(DxuConsts.DXU_SETTINGS_DIRECTORY, "Scan2ConfigSettings.json"); }
        }

        /// <summary>
        /// The stored settings, or the defaults while nothing has been stored.
        /// </summary>
        public static Scan2ConfigSettings CurrentSettings
        {
            get
            {
                if (currentSettings == null)
                {
                    currentSettings = File.Exists(SettingsFile) ? JsonHelper.JsonDeserialize<Scan2ConfigSettings>(File.ReadAllText(SettingsFile)) : new Scan2ConfigSettings();
                }
                return currentSettings;
            }
        }

        /// <summary>
        /// Writes the settings to the file and reads them back as the new CurrentSettings.
        /// </summary>
        public static void SerializeAndRefresh(Scan2ConfigSettings settings)
        {
            Directory.CreateDirectory(DxuConsts.DXU_SETTINGS_DIRECTORY);
            File.WriteAllText(SettingsFile, JsonHelper.JsonSerializer(settings));
            currentSettings = null;
        }
    }
}
