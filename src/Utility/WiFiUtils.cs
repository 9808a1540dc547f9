/*
 * Gathers this machine's IPv4 addresses as strings, from network interfaces that are up and not
 * loopback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Scan2Config.Utility
{
    static class WiFiUtils
    {
        /// <summary>
        /// This PC's IPv4 addresses on network interfaces that are up, loopback left out.
        /// </summary>
        public static List<String> GetLocalIpAddresses()
        {
            // SelectMany flattens the several unicast addresses an interface may carry, and the
            // family check then drops IPv6 ones. With no matching interface the list is empty.
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(adapter => adapter.OperationalStatus == OperationalStatus.Up && adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(adapter => adapter.GetIPProperties().UnicastAddresses)
                .Where(address => address.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(address => address.Address.ToString())
                .ToList();
        }
    }
}
