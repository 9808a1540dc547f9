// Stand-in for the desktop utility that Scan2Config belongs to (namespace Dxu): only the members
// that src/ calls. A configuration file named by the environment variable DXU_CONFIG_FILE plays
// the connected device.
using DXU_SDK;
using System;
using System.IO;

namespace Dxu
{
    public static class DxuConsts
    {
        /// <summary>
        /// The connection type while a configuration file is open instead of a device.
        /// </summary>
        public const string CONFIGFILE = "ConfigFile";

        public static readonly string DXU_SETTINGS_DIRECTORY = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Dxu");
    }

    public static class DxuHelper
    {
        public const int ServicePort = 8008;

        public const int PC_UPD_PORT = CommManager.PC_UPD_PORT;

        public static string ConnectionType
        {
            get { return File.Exists(Environment.GetEnvironmentVariable("DXU_CONFIG_FILE")) ? DxuConsts.CONFIGFILE : String.Empty; }
        }

        public static bool IsDeviceConnected
        {
            get { return ConnectionType.Equals(DxuConsts.CONFIGFILE); }
        }

        /// <summary>
        /// The same value as CommManager.DeployManifest.
        /// </summary>
        public static string DeployManifest
        {
            get { return CommManager.DeployManifest; }
            set { CommManager.DeployManifest = value; }
        }
    }
}
