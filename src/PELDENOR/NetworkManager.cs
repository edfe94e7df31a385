/*
 * Connects over TCP to the address given by SetIPPort, which must be called before ConnectServer.
 * ConnectServer starts a background thread that tries to connect up to tryCount times; once
 * connected, that thread stays blocked reading UTF-8 text one line at a time. Each event the
 * thread raises is queued as an action and run in queue order by OnUpdate, which Facde calls from
 * Update. _client and IsConnect are written from both threads. DisconnectServer closes the socket,
 * and Receive treats the resulting IOException or ObjectDisposedException as the end of the
 * stream.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PELDENOR
{
    /// <summary>
    /// TCP client to the controller. Connecting and reading run on a background thread; the events
    /// are raised in order on the main thread from OnUpdate. One message a line.
    /// </summary>
    public class NetworkManager : ModuleManagerBase
    {
        /// <summary>
        /// The reader thread enqueues and the thread running OnUpdate dequeues, so the queue has to
        /// be a concurrent one.
        /// </summary>
        private readonly ConcurrentQueue<Action> _events = new ConcurrentQueue<Action>();
        private string _ip;
        private int _port;
        private TcpClient _client;

        public bool IsConnect { get; private set; }

        public event Action ConnectSuccessEvent;
        public event Action ConnectFailEvent;
        public event Action<string> ReceiveMessageEvent;

        public void SetIPPort(string ip, int port)
        {
            _ip = ip;
            _port = port;
        }

        /// <summary>
        /// Connects in the background, trying up to tryCount times.
        /// </summary>
        public void ConnectServer(int tryCount)
        {
            // Every call starts a new thread. A tryCount of zero or less skips the loop and queues
            // ConnectFailEvent at once.
            new Thread(() => Connect(tryCount)) { IsBackground = true }.Start();
        }

        public void DisconnectServer()
        {
            IsConnect = false;
            _client?.Close();
            _client = null;
        }

        public override void OnUpdate()
        {
            while (_events.TryDequeue(out var action))
            {
                // Handlers run here rather than on the socket thread, so they may touch scene
                // objects.
                action();
            }
        }

        public override void OnTermination()
        {
            DisconnectServer();
        }

        private void Connect(int tryCount)
        {
            for (var i = 0; i < tryCount; i++)
            {
                var client = new TcpClient();
                try
                {
                    client.Connect(_ip, _port);
                }
                catch (SocketException)
                {
                    client.Close();
                    // A refused attempt is retried at once with no delay. With tryCount 3 and
                    // three refusals, the fail event is queued right after the third.
                    continue;
                }
                _client = client;
                // IsConnect is already true before the queued success handlers run.
                IsConnect = true;
                _events.Enqueue(() => ConnectSuccessEvent?.Invoke());
                // This blocks the background thread until the stream ends.
                Receive(client);
                return;
            }
            _events.Enqueue(() => ConnectFailEvent?.Invoke());
        }

        private void Receive(TcpClient client)
        {
            try
            {
                var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var message = line;
                    // message is declared inside the loop, so each closure keeps its own line;
                    // capturing line would give every queued action the last value read.
                    _events.Enqueue(() => ReceiveMessageEvent?.Invoke(message));
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
            // Only the client that is still current may clear IsConnect, so a reader that ends
            // after a newer connection has replaced it leaves the new state alone.
            if (_client == client)
            {
                IsConnect = false;
            }
            client.Close();
        }
    }
}
