using System;
using System.Net;
using System.Text;
using System.Threading;
using Smart2DGameFramework.Network.Tcp;

namespace Example
{
    /// <summary>
    /// Starts a TCP server and a client on 127.0.0.1, sends one message each way and prints what arrived.
    /// Usage: Example.exe port
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: Example <port>");
                return 2;
            }

            bool started = true;
            ManualResetEvent done = new ManualResetEvent(false);
            CountdownEvent closed = new CountdownEvent(2);
            TcpServerHandler server = new TcpServerHandler(IPAddress.Loopback, port);
            TcpClientHandler client = new TcpClientHandler(IPAddress.Loopback, port);
            // Both ends count down once they have seen the disconnect.
            client.Disconnected += (s, e) => closed.Signal();
            server.ClientDisconnected += (s, e) => closed.Signal();

            // The client greets the server once connected; the server answers; the client's answer ends the run.
            client.Connected += (s, e) => client.Send(Encoding.UTF8.GetBytes("hello from client"));
            server.MessageReceived += (s, e) =>
            {
                Console.WriteLine("server got: " + Encoding.UTF8.GetString(e.Data));
                server.Send(e.Client, Encoding.UTF8.GetBytes("hello from server"));
            };
            client.MessageReceived += (s, e) =>
            {
                Console.WriteLine("client got: " + Encoding.UTF8.GetString(e.Data));
                done.Set();
            };

            server.Start((s, e) => started = false);
            if (!started)
            {
                Console.Error.WriteLine("could not start the server on port " + port);
                return 1;
            }
            client.Connect();

            bool finished = done.WaitOne(5000);
            client.Disconnect();
            closed.Wait(5000);
            server.Stop();
            if (!finished) Console.Error.WriteLine("timed out");
            // Exits once both ends have seen the disconnect, rather than returning: Mono's shutdown can
            // otherwise hang on the thread-pool workers left from the socket callbacks.
            Environment.Exit(finished ? 0 : 1);
            return 1;
        }
    }
}
