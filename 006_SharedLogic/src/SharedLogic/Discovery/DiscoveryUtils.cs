/*
 * Picks the first port from a candidate list that can be bound for UDP on a given address, or -1
 * if none can.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace SharedLogic.Discovery
{
    public static class DiscoveryUtils
    {
        public static int GetNextAvailablePort(IPAddress ip, IEnumerable<int> ports)
        {
            foreach (var port in ports)
            {
                if (IsUdpPortOpen(ip, port)) return port;
            }
            return -1;
        }

        /// <summary>
        /// Tests a port by binding a UdpClient and releasing it at once; a SocketException, such as
        /// one for a port in use, yields false.
        /// </summary>
        private static bool IsUdpPortOpen(IPAddress ip, int port)
        {
            try
            {
                using (var client = new UdpClient(new IPEndPoint(ip, port)))
                {
                    client.Close();
                }
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
