/*
 * Describes a discovered server by address, port, last broadcast time and base URL; the discovery
 * listener fills it from JSON.
 */
using System;

namespace SharedLogic.Discovery
{
    public class ServerInfo
    {
        public string Address { get; set; }
        public int Port { get; set; }
        public DateTime LastResponse { get; set; }

        /// <summary>
        /// The "https://address:port/" part of the Url.
        /// </summary>
        public string DefaultUrl { get; set; }

        public ServerInfo(string ipAddress, int port)
        {
            Port = port;
            Address = ipAddress;
        }

        /// <summary>
        /// The parameterless form, used for deserialization, starts with port -1 and an empty
        /// address until JSON values overwrite them.
        /// </summary>
        public ServerInfo()
        {
            Port = -1;
            Address = string.Empty;
        }
    }
}
