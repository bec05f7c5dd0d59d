using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;

namespace Smart2DGameFramework.Network.Tcp
{
    /// <summary>
    /// Class that provides TCP sockets server side implimentation. It has built-in stream sync protocol that allows 
    /// to send and receive arrays of bytes. Use Start method to start the server.
    /// </summary>
    public class TcpServerHandler
    {
        #region Private vars

        private IPEndPoint        _endPoint   = null;
        private Socket            _listener   = null;
        private List<TcpClientInfo> _clients    = null;
        private int               _bufferSize = 16 * 1024; // default packet size in Bytes (16 kilobytes)
        /// <summary>
        /// Passed to Listen as the backlog of pending connections.
        /// </summary>
        private int               _maxQueue   = 50;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when server is started. Can be invoked using Start() method.
        /// </summary>
        public event EventHandler                               ServerStarted      = null;
        /// <summary>
        /// Occurs when server is stopped. Can be invoked using Stop() method.
        /// </summary>
        public event EventHandler                               ServerStopped      = null;
        /// <summary>
        /// Occurs when new client is connected.
        /// </summary>
        public event EventHandler<TcpClientEventArgs> ClientConnected    = null;
        /// <summary>
        /// Occurs when some client is disconnected.
        /// </summary>
        public event EventHandler<TcpClientEventArgs> ClientDisconnected = null;
        /// <summary>
        /// Occurs when message from some client has arrived.
        /// </summary>
        public event EventHandler<TcpMessageEventArgs>  MessageReceived   = null;

        #endregion

        #region Properties

        /// <summary>
        /// Specifies server listener socket.
        /// </summary>
        public Socket Listener
        {
            get { return _listener; }
            set { _listener = value; }
        }

        /// <summary>
        /// Specifies list of clients connected to this server.
        /// </summary>
        public List<TcpClientInfo> ConnectedClients
        {
            get { return _clients; }
        }

        /// <summary>
        /// Specifies buffer size. It specifies size of queue allocated in RAM (packet size).
        /// If size of was message greater than size of buffer, message would be sent and received 
        /// in packets packed in array of size = buffer size.
        /// </summary>
        public int BufferSize
        {
            get { return _bufferSize; }
        }
        
        /// <summary>
        /// Specifies maximum length of the queue of pending connections.
        /// </summary>
        public int MaxQueue
        {
            get { return _maxQueue;  }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of TcpServerHandler class.
        /// </summary>
        /// <param name="port">Port on which server will be run.</param>
        public TcpServerHandler(int port) : this(new IPEndPoint(IPAddress.Any, port)) { }

        /// <summary>
        /// Initializes a new instance of TcpServerHandler class.
        /// </summary>
        /// <param name="ip">IP on which server will be run.</param>
        /// <param name="port">Port on which server will be run.</param>
        public TcpServerHandler(IPAddress ip, int port) : this(new IPEndPoint(ip, port)) { }

        /// <summary>
        /// Initializes a new instance of TcpServerHandler class.
        /// </summary>
        /// <param name="ip">IP on which server will be run.</param>
        /// <param name="port">Port on which server will be run.</param>
        /// <param name="bufferSize">Buffer size (in Bytes).</param>
        public TcpServerHandler(IPAddress ip, int port, int bufferSize) : this(new IPEndPoint(ip, port), bufferSize) { }

        /// <summary>
        /// Initializes a new instance of TcpServerHandler class.
        /// </summary>
        /// <param name="ip">IP on which server will be run.</param>
        /// <param name="port">Port on which server will be run.</param>
        /// <param name="bufferSize">Buffer size (in Bytes).</param>
        /// <param name="maxQueue">Maximum length of the pending connections queue.</param>
        public TcpServerHandler(IPAddress ip, int port, int bufferSize, int maxQueue) : this(new IPEndPoint(ip, port), bufferSize, maxQueue) { }

        /// <summary>
        /// Initializes a new instance of TcpServerHandler class.
        /// </summary>
        /// <param name="endPoint">Server end point.</param>
        public TcpServerHandler(IPEndPoint endPoint) : this(endPoint, 16 * 1024) { }

        /// <summary>
        /// Initializes a new instance of TcpServerHandler class.
        /// </summary>
        /// <param name="endPoint">Server end point.</param>
        /// <param name="bufferSize">Buffer size (in Bytes).</param>
        public TcpServerHandler(IPEndPoint endPoint, int bufferSize) : this(endPoint, bufferSize, 50) { }

        /// <summary>
        /// Initializes a new instance of TcpServerHandler class.
        /// </summary>
        /// <param name="endPoint">Server end point.</param>
        /// <param name="bufferSize">Buffer size (in Bytes).</param>
        /// <param name="maxQueue">Maximum length of the pending connections queue.</param>
        public TcpServerHandler(IPEndPoint endPoint, int bufferSize, int maxQueue)
        {
            _endPoint   = endPoint;
            _bufferSize = bufferSize;
            _maxQueue   = maxQueue;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Starts server.
        /// </summary>
        public void Start()
        {
            Start(null);
        }

        /// <summary>
        /// Starts server.
        /// </summary>
        /// <param name="onServerStartupFailed">Occurs when server startup was failed.</param>
        public void Start(EventHandler onServerStartupFailed)
        {
            try
            {
                // A fresh client list is created each start, dropping any clients tracked from a
                // previous run.
                _clients  = new List<TcpClientInfo>();
                _listener = new Socket(_endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

                _listener.Bind(_endPoint);
                _listener.Listen(_maxQueue);
                
                // Only one accept is pending at a time; the accept callback starts the next one.
                _listener.BeginAccept(Callback_Accept, _listener);

                if(ServerStarted != null) ServerStarted(this, EventArgs.Empty);
            }
            catch
            {
                if (onServerStartupFailed != null) onServerStartupFailed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stops server.
        /// </summary>
        public void Stop()
        {
            // Stop assumes Start succeeded; a null listener throws here.
            _listener.Close();
            // Kicking closes each client socket, whose pending receives then fail and raise
            // ClientDisconnected.
            KickAll();
            
            if(ServerStopped != null) ServerStopped(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sends an array of bytes to specified client.
        /// </summary>
        /// <param name="client">Client that will receive message.</param>
        /// <param name="data">Array of bytes to send.</param>
        public void Send(TcpClientInfo client, byte[] data)
        {
            // Frames the payload once, then hands it to the raw sender.
            SendBuilt(client, PacketProtocol.CreateMessage(data));
        }

        /// <summary>
        /// Sends a data array with already added first 4 bytes (array length) to specified client.
        /// </summary>
        /// <param name="client">Client that will receive message.</param>
        /// <param name="data">Array of bytes to send.</param>
        protected void SendBuilt(TcpClientInfo client, byte[] data)
        {
            try
            {
                // Callback_Send reads the client from the async state, so the client must be
                // passed here.
                client.Socket.BeginSend(data, 0, data.Length, SocketFlags.None, Callback_Send, client);
            }
            catch
            { }
        }
        
        /// <summary>
        /// Sends an array of bytes to all connected clients.
        /// </summary>
        /// <param name="data">Array of bytes to send.</param>
        public void SendToAll(byte[] data)
        {
            // Framing is done once and the same array is shared by every send.
            byte[] newData = PacketProtocol.CreateMessage(data);
            // A copy is enumerated: receive callbacks remove clients that disconnect meanwhile.
            TcpClientInfo[] clients;
            lock (_clients) clients = _clients.ToArray();
            foreach (TcpClientInfo client in clients)
                SendBuilt(client, newData);
        }

        /// <summary>
        /// Disconnects specified client.
        /// </summary>
        /// <param name="client">Client to disconnect.</param>
        public void Kick(TcpClientInfo client)
        {
            try
            {
                // Closing makes the pending receive fail, so removal and the disconnect event
                // happen in Callback_Receive.
                client.Socket.Close();
            }
            catch
            { }
        }

        /// <summary>
        /// Disconnects all clients from server.
        /// </summary>
        public void KickAll()
        {
            // A copy is enumerated: each kick makes a receive callback remove that client.
            TcpClientInfo[] clients;
            lock (_clients) clients = _clients.ToArray();
            foreach (TcpClientInfo client in clients)
                Kick(client);
        }

        /// <summary>
        /// Is called when new client is connected.
        /// </summary>
        /// <param name="result">Result that declares asynchronous operation.</param>
        private void Callback_Accept(IAsyncResult result)
        {
            try
            {
                TcpClientInfo info = new TcpClientInfo(_listener.EndAccept(result), _bufferSize);
                // The client is listed before ClientConnected fires so handlers can already find
                // it in ConnectedClients.
                lock (_clients) _clients.Add(info);

                //invoke clients connected event
                if(ClientConnected != null) ClientConnected(this, new TcpClientEventArgs(info));
            
                //set MessageArrived event method
                info.MessageArrived += new TcpClientInfo.BytesReceivedEventHandler(info_MessageArrived);

                //begin receiving from remote host
                info.Socket.BeginReceive(info.Buffer, 0, info.Buffer.Length, SocketFlags.None, Callback_Receive, info);
            }
            catch
            { }

            //continue accepting clients, also after a failed accept; this throws once the listener is closed
            try
            {
                _listener.BeginAccept(Callback_Accept, _listener);
            }
            catch
            { }
        }

        /// <summary>
        /// Is called when data from client has arrived.
        /// </summary>
        /// <param name="result">Result that declares asynchronous operation.</param>
        private void Callback_Receive(IAsyncResult result)
        {
            bool connectionLost = false;
            // Read before the try so the disconnect branch can still tell which client failed.
            TcpClientInfo info = (TcpClientInfo)result.AsyncState;
            try
            {
                //get amount of received bytes
                int dataSize = info.Socket.EndReceive(result);
                //if connection is ok
                if (dataSize > 0)
                {
                    //create temporary buffer
                    byte[] tempBuffer;
                    using (PacketReader reader = new PacketReader(info.Buffer))
                    {
                        //get data from temporary buffer
                        tempBuffer = reader.ReadBytes(dataSize);
                        reader.Close();
                        reader.Dispose();
                    }
                    
                    //handle data
                    info.Protocol.DataReceived(tempBuffer);

                    //continue receiving data
                    info.Socket.BeginReceive(info.Buffer, 0, info.Buffer.Length, SocketFlags.None, Callback_Receive, info);
                }
                else
                {
                    connectionLost = true;
                }
            }
            catch
            {
                connectionLost = true;
            }

            //raise disconnected event if connection lost or exception
            if (connectionLost)
            {
                try
                {
                    // Removing the client first ensures SendToAll no longer targets it when
                    // ClientDisconnected handlers run.
                    lock (_clients) _clients.Remove(info);
                    // A new delegate built from the same method and target compares equal, so it
                    // removes the earlier subscription.
                    info.MessageArrived -= new TcpClientInfo.BytesReceivedEventHandler(info_MessageArrived);
                    info.Socket.Close();
                }
                catch
                { }
                if(ClientDisconnected != null)
                    ClientDisconnected(this, new TcpClientEventArgs(info));
            }
        }

        /// <summary>
        /// Is called when clien has received packet.
        /// </summary>
        /// <param name="result">Result that declares asynchronous call.</param>
        private void Callback_Send(IAsyncResult result)
        {
            try
            {
                TcpClientInfo client = (TcpClientInfo)result.AsyncState;
                client.Socket.EndSend(result);
            }
            catch
            { }
        }

        /// <summary>
        /// Is called when data from client has arrived. Invokes MessageReceived event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="data">Arrived data.</param>
        private void info_MessageArrived(TcpClientInfo sender, byte[] data)
        {
            if (MessageReceived != null) MessageReceived(this, new TcpMessageEventArgs(data, sender));
        }
        #endregion
    }
}
