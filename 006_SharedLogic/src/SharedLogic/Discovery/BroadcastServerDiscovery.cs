/*
 * Finds servers by listening for UDP datagrams that carry JSON ServerInfo on every IPv4 address of
 * the local host, with one background thread per address. StartListening first calls
 * StopListening, then starts a ReceiveServerInfo thread for each address and spins until that
 * thread records an entry in _ports, so addresses are bound one after another. Each parsed
 * datagram adds a server, or refreshes one already known by address and port. The listener threads
 * and the caller share _servers, _clientListeners and _ports. The instance is a lazily created
 * singleton that ResetInstance drops.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Serilog;

namespace SharedLogic.Discovery
{
    public class BroadcastServerDiscovery
    {
        /// <summary>
        /// Candidate ports, tried in this order for each address; the first one that can be bound
        /// is used.
        /// </summary>
        private readonly int[] _clientPorts = { 49009, 50293, 53909, 55409, 57801, 50507, 61607, 63705, 65086, 23440 };
        private readonly List<Thread> _clientListening;
        private readonly List<UdpClient> _clientListeners;
        /// <summary>
        /// Maps address text to its bound port. StartListening watches its count, and a port of 0
        /// marks a thread that failed before binding.
        /// </summary>
        private readonly Dictionary<string, int> _ports;
        private List<ServerInfo> _servers;
        private static BroadcastServerDiscovery _instance;

        public bool ServerFound => _servers.Count > 0;
        public List<ServerInfo> Servers
        {
            get => _servers;
            set => _servers = value;
        }

        private BroadcastServerDiscovery()
        {
            // Application start
            _servers = new List<ServerInfo>();
            _clientListeners = new List<UdpClient>();
            _clientListening = new List<Thread>();
            _ports = new Dictionary<string, int>();
        }

        public static BroadcastServerDiscovery Instance
        {
            // Created on first access, without locking.
            get { return _instance ?? (_instance = new BroadcastServerDiscovery()); }
        }

        public static void ResetInstance()
        {
            _instance = null;
        }

        private void ReceiveServerInfo(object arg)
        {
            var exitWithError = false;
            try
            {
                var ip = (IPAddress)arg;
                // Returns -1 when none of the candidate ports can be bound on this address.
                var port = DiscoveryUtils.GetNextAvailablePort(ip, _clientPorts);
                if (port < 0)
                {
                    Log.Error("ClientDiscovery could not bind to any client listening port.");
                }
                var ep = new IPEndPoint(ip, port);
                // lock the _ports until the final client CC completed
                lock (_ports)
                {
                    // Adding this entry grows _ports.Count, which lets StartListening go on to the
                    // next address.
                    _ports.Add(ip.ToString(), ep.Port);
                }
                // From here on a failure no longer writes the port-0 entry, because the address
                // already has one.
                exitWithError = true;

                var exclusive = false;
                // Set before Bind, as the option cannot be changed once the socket is bound.
                var client = new UdpClient { ExclusiveAddressUse = exclusive };
                client.Client.Bind(ep);
                lock (_clientListeners)
                {
                    _clientListeners.Add(client);
                }

                // Runs until the thread is aborted or StopListening closes the socket; either one
                // makes Receive throw into a catch block below.
                while (true)
                {
                    var sender = new IPEndPoint(IPAddress.Any, 0);
                    var receivedBytes = client.Receive(ref sender);
                    var jsonEncodedServerInfo = Encoding.UTF8.GetString(receivedBytes);

                    if (!string.IsNullOrEmpty(jsonEncodedServerInfo))
                    {
                        ServerInfo serverInfo;
                        try
                        {
                            // JSON that fails to parse, or parses to null, throws before reaching
                            // the list and is logged as noise.
                            serverInfo = JsonConvert.DeserializeObject<ServerInfo>(jsonEncodedServerInfo);
                            serverInfo.LastResponse = DateTime.Now;

                            // A server is identified by Address plus Port, so repeated broadcasts
                            // only update LastResponse and add no entry.
                            var server = _servers.Find(s => s.Address == serverInfo.Address && s.Port == serverInfo.Port);

                            if (server == null)
                            {
                                lock (_servers)
                                {
                                    _servers.Add(serverInfo);
                                }
                            }
                            else server.LastResponse = DateTime.Now;
                        }
                        catch
                        {
                            Log.Debug("Noise message received");
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // The entry under this address, with port 0, lets StartListening's wait loop move
                // on when this thread failed before recording its port.
                if (!exitWithError) _ports[arg.ToString()] = 0;
                // Cancels the automatic rethrow of the abort, so the thread ends normally.
                Thread.ResetAbort();
            }
            catch
            {
                // ignored
                if (!exitWithError) _ports[arg.ToString()] = 0;
            }
        }

        /// <summary>
        /// Blocks the caller until each IPv4 address's thread has recorded its _ports entry;
        /// non-IPv4 addresses get no listener.
        /// </summary>
        public void StartListening()
        {
            StopListening();

            var name = Dns.GetHostName();
            var ipEntry = Dns.GetHostEntry(name);

            foreach (var ip in ipEntry.AddressList)
            {
                if (ip.AddressFamily != AddressFamily.InterNetwork)
                    continue;
                var t = new Thread(ReceiveServerInfo);
                _clientListening.Add(t);
                // Count snapshot taken before the thread starts; the loop below polls every
                // millisecond until the new thread adds or marks its entry.
                var cur = _ports.Count;
                t.Start(ip);
                while (_ports.Count == cur)
                {
                    Thread.Sleep(1);
                }
            }
        }

        /// <summary>
        /// Aborts the listener threads, closes their sockets and clears all tracking. Servers found
        /// earlier stay in _servers.
        /// </summary>
        public void StopListening()
        {
            foreach (var thread in _clientListening)
            {
                thread.Abort();
            }
            lock (_clientListeners)
            {
                foreach (var udpClient in _clientListeners)
                {
                    udpClient.Close();
                }
                _clientListeners.Clear();
            }
            _clientListening.Clear();
            _ports.Clear();
        }
    }
}
