using System;
using System.Net;
using System.Net.Sockets;

namespace Smart2DGameFramework.Network.Tcp
{
    /// <summary>
    /// Class that provides TCP sockets client side implimentation. It has built-in stream sync protocol that allows 
    /// to send and receive arrays of bytes. Use Connect method to connect to server.
    /// </summary>
    public class TcpClientHandler
    {
        #region Private vars

        private EndPoint      _endPoint   = null;
        private TcpClientInfo _serverInfo = null;
        /// <summary>
        /// Also used as the receive length on every BeginReceive, so it must not exceed the
        /// TcpClientInfo buffer created with it.
        /// </summary>
        private int           _bufferSize = 16 * 1024; // default packet size in Bytes (16 kilobytes)

        #endregion

        #region Events

        /// <summary>
        /// Occurs when this instance is successfully connected to remote host. 
        /// Can be invoked through Connect method.
        /// </summary>
        public event EventHandler                                Connected       = null;
        /// <summary>
        /// Occurs when this instance is disconnected from remote host. 
        /// Occurs when connection is lost or Disconnect message is sent.
        /// </summary>
        public event EventHandler                                Disconnected    = null;
        /// <summary>
        /// Occurs when message has arrived from remote host.
        /// </summary>
        public event EventHandler<TcpMessageEventArgs> MessageReceived = null;
        
        #endregion
        
        #region Properties

        /// <summary>
        /// Specifies connection info of client.
        /// Use it to send messages, to monitorize connection status, to kick, to get IP address.
        /// </summary>
        public TcpClientInfo ServerInfo
        {
            get { return _serverInfo; }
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

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of TcpClientHandler class.
        /// </summary>
        /// <param name="ip">Remote host IP address.</param>
        /// <param name="port">Remote host port.</param>
        public TcpClientHandler(IPAddress ip, int port) : this(new IPEndPoint(ip, port)) { }

        /// <summary>
        /// Initializes a new instance of TcpClientHandler class.
        /// </summary>
        /// <param name="ip">Remote host IP address.</param>
        /// <param name="port">Remote host port.</param>
        /// <param name="bufferSize">Buffer size (in Bytes).</param>
        public TcpClientHandler(IPAddress ip, int port, int bufferSize) : this(new IPEndPoint(ip, port), bufferSize) { }

        /// <summary>
        /// Initializes a new instance of TcpClientHandler class.
        /// </summary>
        /// <param name="endPoint">Remote host end point.</param>
        public TcpClientHandler(EndPoint endPoint) : this (endPoint, 16 * 1024) { }

        /// <summary>
        /// Initializes a new instance of TcpClientHandler class.
        /// </summary>
        /// <param name="endPoint">Remote host end point.</param>
        /// <param name="bufferSize">Buffer size (in Bytes).</param>
        public TcpClientHandler(EndPoint endPoint, int bufferSize)
        {
            _endPoint   = endPoint;
            _bufferSize = bufferSize;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Connects to remote host.
        /// </summary>
        public void Connect()
        {
            Connect(null);
        }

        /// <summary>
        /// Connects to remote host.
        /// </summary>
        /// <param name="onConnectFailed">Occurs if connection to remote host failure.</param>
        public void Connect(EventHandler onConnectFailed)
        {
            try
            {
                //create server instance
                _serverInfo = new TcpClientInfo(_bufferSize);
                
                //create socket
                _serverInfo.Socket = new Socket(_endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

                //begin connecting
                _serverInfo.Socket.BeginConnect(_endPoint, Callback_Connect, _serverInfo);
            }
            catch
            {
                // Only synchronous setup failures reach this handler; asynchronous connect
                // failures raise Disconnected from the callback instead.
                if (onConnectFailed != null) onConnectFailed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Disconnects from server.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                // Throws and is swallowed if Connect was never called, because the server info is
                // still null.
                _serverInfo.Socket.Shutdown(SocketShutdown.Both);
                _serverInfo.Socket.BeginDisconnect(false, Callback_Disconnect, _serverInfo);
            }
            catch
            { }
        }

        /// <summary>
        /// Sends an array of bytes to remote host.
        /// </summary>
        /// <param name="data">Array of bytes to send.</param>
        public void Send(byte[] data)
        {
            // Messages are length-framed by the packet protocol so the receiver can rebuild them
            // from a TCP byte stream.
            try
            {
                //get bytes to send
                byte[] buildMessage = PacketProtocol.CreateMessage(data);
                //begin sending data
                _serverInfo.Socket.BeginSend(buildMessage, 0, buildMessage.Length, SocketFlags.None, Callback_Send, _serverInfo);
            }
            catch
            { }
        }
        
        /// <summary>
        /// Is called when TCP client is connected to remote host.
        /// </summary>
        /// <param name="result">Result that declares asynchronous operation.</param>
        private void Callback_Connect(IAsyncResult result)
        {
            try
            {
                // Rethrows any connection error here, which routes the failure to the Disconnected
                // event.
                _serverInfo.Socket.EndConnect(result);

                //subscribe to events of information arriving
                _serverInfo.MessageArrived += new TcpClientInfo.BytesReceivedEventHandler(_serverInfo_MessageArrived);
                //start packet receiving operation
                _serverInfo.Socket.BeginReceive(_serverInfo.Buffer, 0, _bufferSize, SocketFlags.None, Callback_Receive, _serverInfo);
                
                //invoke "Connected" event
                if(Connected != null) Connected(this, EventArgs.Empty);
            }
            catch
            {
                //release the socket of the failed connection
                ((TcpClientInfo)result.AsyncState).Socket.Close();
                //invoke "Disconnected" event
                if (Disconnected != null) Disconnected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Is called when data arrived.
        /// </summary>
        /// <param name="result">Result that declares asynchronous operation.</param>
        private void Callback_Receive(IAsyncResult result)
        {
            bool connectionLost = false;
            try
            {
                //get amount of bytes received
                int dataSize = _serverInfo.Socket.EndReceive(result);
                //if connection OK
                if (dataSize > 0)
                {
                    //create temporary buffer
                    byte[] tempBuffer;
                    // Only the first dataSize bytes are copied out, because the shared buffer is
                    // reused by the next receive.
                    using (PacketReader reader = new PacketReader(_serverInfo.Buffer))
                    {
                        //get data from buffer
                        tempBuffer = reader.ReadBytes(dataSize);
                        // Close and Dispose are repeated by the using block; they are harmless but
                        // not needed.
                        reader.Close();
                        reader.Dispose();
                    }

                    //handle data
                    _serverInfo.Protocol.DataReceived(tempBuffer);

                    //continue receiving data
                    _serverInfo.Socket.BeginReceive(_serverInfo.Buffer, 0, _bufferSize, SocketFlags.None, Callback_Receive, _serverInfo);
                }
                else
                {
                    // A zero-byte receive means the remote side closed the connection gracefully.
                    connectionLost = true;
                }
            }
            catch
            {
                connectionLost = true;
            }

            //disconnect if connection lost
            if (connectionLost)
            {
                try
                {
                    // Unsubscribing stops further message events for this connection before
                    // Disconnected is raised; the connection's socket is released.
                    _serverInfo.MessageArrived -= _serverInfo_MessageArrived;
                    ((TcpClientInfo)result.AsyncState).Socket.Close();
                }
                catch
                { }

                //invoke "Disconnected" event
                if (Disconnected != null) Disconnected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Is called when server has sent a packet.
        /// </summary>
        /// <param name="result">Result that declares asynchronous operation.</param>
        private void Callback_Send(IAsyncResult result)
        {
            try
            {
                //end sending
                _serverInfo.Socket.EndSend(result);
            }
            catch
            { }
        }

        /// <summary>
        /// Is called when server is disconnecting from remote host.
        /// </summary>
        /// <param name="result">Result that declares asynchronous operation</param>
        private void Callback_Disconnect(IAsyncResult result)
        {
            try
            {
                _serverInfo.Socket.EndDisconnect(result);
            }
            catch
            { }
        }

        /// <summary>
        /// Is called when data from client has arrived. It invokes MessageReceived event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="data">Arrived data.</param>
        private void _serverInfo_MessageArrived(TcpClientInfo sender, byte[] data)
        {
            // Events are raised on the socket callback thread, not the caller's thread.
            if (MessageReceived != null) MessageReceived(this, new TcpMessageEventArgs(data, sender));
        }

        #endregion
    }
}
