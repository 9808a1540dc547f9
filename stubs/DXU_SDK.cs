// Stand-in for the device SDK (namespace DXU_SDK): only the members that src/ calls. The device's
// configuration is the text of the file that the environment variable DXU_CONFIG_FILE names.
using System;
using System.IO;

namespace DXU_SDK
{
    public static class CommManager
    {
        public const int PC_UPD_PORT = 8080;

        public static string DeployManifest { get; set; }

        /// <summary>
        /// Null when no configuration file is named. The stand-in holds no pending changes, so
        /// both flags give the same text.
        /// </summary>
        public static string GetConfigurationXml(bool includeChanges, bool includeBinaryData)
        {
            string file = Environment.GetEnvironmentVariable("DXU_CONFIG_FILE");
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }
    }
}
