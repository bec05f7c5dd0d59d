/*
 * Exercises the TCP server and client handlers over loopback, with 16-byte receive buffers. Net
 * starts a server on a free port and pushes each server event into a blocking queue or wait
 * handle. Client does the same for one client handler. Join waits until both sides report a
 * connection. The tests then check four things: framing by PacketProtocol, ordered delivery both
 * ways and to every client, continued accepting after a throwing handler, and disconnect reports
 * for kick, client disconnect and server stop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Smart2DGameFramework.Network;
using Smart2DGameFramework.Network.Tcp;
using Xunit;

namespace Smart2DGameFramework.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// Milliseconds for every wait below, so a lost event fails the test instead of hanging it.
        /// </summary>
        const int Timeout = 5000;
        /// <summary>
        /// Concatenates "0" through "199", which gives 10×1 + 90×2 + 100×3 = 490 characters.
        /// </summary>
        static readonly string Big = string.Concat(Enumerable.Range(0, 200)); // far bigger than the 16-byte buffer
        /// <summary>
        /// The empty strings check that zero-length frames still produce a message event.
        /// </summary>
        static readonly string[] Batch = { "hi", "", Big, "a", "b", "" };

        static byte[] Utf8(string s) { return Encoding.UTF8.GetBytes(s); }

        /// <summary>
        /// Fails with "timed out" if nothing is queued within Timeout.
        /// </summary>
        static T Take<T>(BlockingCollection<T> queue)
        {
            T item;
            Assert.True(queue.TryTake(out item, Timeout), "timed out");
            return item;
        }

        /// <summary>A server on a free loopback port with a 16-byte buffer, recording its events.</summary>
        sealed class Net : IDisposable
        {
            /// <summary>
            /// Port 0 lets the OS choose; Port reads the bound port back from the listener.
            /// </summary>
            public readonly TcpServerHandler Server = new TcpServerHandler(IPAddress.Loopback, 0, 16);
            public readonly BlockingCollection<TcpClientInfo> Joined = new BlockingCollection<TcpClientInfo>();
            public readonly BlockingCollection<TcpClientInfo> Left = new BlockingCollection<TcpClientInfo>();
            public readonly BlockingCollection<string> Got = new BlockingCollection<string>();
            public readonly ManualResetEvent Stopped = new ManualResetEvent(false);

            public Net()
            {
                Server.ClientConnected += (s, e) => Joined.Add(e.Client);
                Server.ClientDisconnected += (s, e) => Left.Add(e.Client);
                Server.MessageReceived += (s, e) => Got.Add(Encoding.UTF8.GetString(e.Data));
                Server.ServerStopped += (s, e) => Stopped.Set();
                Server.Start((s, e) => { throw new Exception("start failed"); });
            }

            public int Port { get { return ((IPEndPoint)Server.Listener.LocalEndPoint).Port; } }

            public void Dispose() { Server.Stop(); }
        }

        /// <summary>A client handler recording its events.</summary>
        sealed class Client
        {
            public readonly TcpClientHandler Handler;
            public readonly ManualResetEvent Up = new ManualResetEvent(false), Down = new ManualResetEvent(false);
            public readonly BlockingCollection<string> Got = new BlockingCollection<string>();

            public Client(int port)
            {
                Handler = new TcpClientHandler(IPAddress.Loopback, port, 16);
                // Handlers are attached before Connect so no early event is missed.
                Handler.Connected += (s, e) => Up.Set();
                Handler.Disconnected += (s, e) => Down.Set();
                Handler.MessageReceived += (s, e) => Got.Add(Encoding.UTF8.GetString(e.Data));
                Handler.Connect();
            }
        }

        /// <summary>Connects a client and returns the server's info for it once both sides report the connection.</summary>
        static TcpClientInfo Join(Net net, out Client client)
        {
            // Waits on the client's own Connected first, then dequeues the server's record of the
            // same connection.
            client = new Client(net.Port);
            Assert.True(client.Up.WaitOne(Timeout));
            return Take(net.Joined);
        }

        [Fact]
        public void ProtocolRebuildsMessagesFromAnySplit()
        {
            var got = new List<string>();
            var info = new TcpClientInfo(16);
            info.MessageArrived += (sender, data) => { Assert.Same(info, sender); got.Add(Encoding.UTF8.GetString(data)); };
            byte[] stream = Batch.SelectMany(m => PacketProtocol.CreateMessage(Utf8(m))).ToArray();
            // Each frame is a 4-byte little-endian length followed by the payload, so "hi" becomes
            // 2,0,0,0,'h','i'.
            Assert.Equal(new byte[] { 2, 0, 0, 0, (byte)'h', (byte)'i' }, stream.Take(6));

            // One byte per call splits every length prefix across four calls, so the same six
            // messages must come out, empty ones included.
            foreach (byte b in stream) info.Protocol.DataReceived(new[] { b });
            Assert.Equal(Batch, got);
            got.Clear();
            // The same info is reused, which also checks that the parser is back to waiting for a
            // prefix after the last frame.
            info.Protocol.DataReceived(stream); // all in one chunk
            Assert.Equal(Batch, got);
        }

        [Fact]
        public void MessagesArriveWholeBothWaysAndToAll()
        {
            using (var net = new Net())
            {
                Client c1, c2;
                TcpClientInfo info1 = Join(net, out c1);
                foreach (string m in Batch) c1.Handler.Send(Utf8(m));
                foreach (string m in Batch) net.Server.Send(info1, Utf8(m));
                // Over a single connection, messages are expected in send order in both
                // directions.
                Assert.Equal(Batch, Batch.Select(m => Take(net.Got)));
                Assert.Equal(Batch, Batch.Select(m => Take(c1.Got)));

                Join(net, out c2);
                net.Server.SendToAll(Utf8(Big));
                Assert.Equal(Big, Take(c1.Got));
                Assert.Equal(Big, Take(c2.Got));
            }
        }

        [Fact]
        public void AcceptingGoesOnAfterAClientConnectedHandlerThrows()
        {
            using (var net = new Net())
            {
                int joins = 0;
                // This handler runs after Net's own, so Joined is still filled even though the
                // first call throws after sending "welcome".
                net.Server.ClientConnected += (s, e) =>
                {
                    net.Server.Send(e.Client, Utf8("welcome"));
                    if (++joins == 1) throw new Exception("handler failed");
                };
                Client c1, c2;
                Join(net, out c1);
                Join(net, out c2);
                // The second client got its greeting, so the server kept accepting after the first
                // handler threw.
                Assert.Equal("welcome", Take(c2.Got));
            }
        }

        [Fact]
        public void KickDisconnectAndStopAreReported()
        {
            using (var net = new Net())
            {
                Client c1, c2, c3;
                TcpClientInfo info1 = Join(net, out c1);
                net.Server.Kick(info1);
                // The left event carries the same info instance that ClientConnected gave.
                Assert.Same(info1, Take(net.Left));
                Assert.True(c1.Down.WaitOne(Timeout));

                TcpClientInfo info2 = Join(net, out c2);
                c2.Handler.Disconnect();
                Assert.Same(info2, Take(net.Left));

                TcpClientInfo info3 = Join(net, out c3);
                int port = net.Port;
                // WaitOne(0) requires ServerStopped to have fired before Stop returned; the
                // remaining client must be reported left and the list emptied.
                net.Server.Stop();
                Assert.True(net.Stopped.WaitOne(0));
                Assert.Same(info3, Take(net.Left));
                Assert.True(c3.Down.WaitOne(Timeout));
                Assert.Empty(net.Server.ConnectedClients);

                // Nothing listens on the old port any more, so this connection attempt ends with
                // Disconnected and never raises Connected.
                var late = new Client(port);
                Assert.True(late.Down.WaitOne(Timeout));
                Assert.False(late.Up.WaitOne(0));
            }
        }
    }
}
