using System.Net.Sockets;

namespace Smart2DGameFramework.Network
{
    /// <summary>
    /// Connection info of one TCP peer: its socket, its receive buffer and the protocol that rebuilds its messages.
    /// </summary>
    public class TcpClientInfo
    {
        /// <summary>
        /// Represents the method that handles a whole message received from a peer.
        /// </summary>
        /// <param name="sender">Peer the message came from.</param>
        /// <param name="data">Data of the message.</param>
        public delegate void BytesReceivedEventHandler(TcpClientInfo sender, byte[] data);

        #region Private vars

        private Socket         _socket   = null;
        private byte[]         _buffer   = null;
        private PacketProtocol _protocol = null;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when Protocol has rebuilt a whole message.
        /// </summary>
        public event BytesReceivedEventHandler MessageArrived = null;

        #endregion

        #region Properties

        /// <summary>
        /// Socket connected to the peer.
        /// </summary>
        public Socket Socket
        {
            get { return _socket; }
            set { _socket = value; }
        }

        /// <summary>
        /// Receive buffer (of the size given to the constructor).
        /// </summary>
        public byte[] Buffer
        {
            get { return _buffer; }
        }

        /// <summary>
        /// Protocol fed with the received bytes; each whole message it rebuilds raises MessageArrived.
        /// </summary>
        public PacketProtocol Protocol
        {
            get { return _protocol; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of TcpClientInfo class without a socket.
        /// </summary>
        /// <param name="bufferSize">Receive buffer size (in Bytes).</param>
        public TcpClientInfo(int bufferSize) : this(null, bufferSize) { }

        /// <summary>
        /// Initializes a new instance of TcpClientInfo class.
        /// </summary>
        /// <param name="socket">Socket connected to the peer.</param>
        /// <param name="bufferSize">Receive buffer size (in Bytes).</param>
        public TcpClientInfo(Socket socket, int bufferSize)
        {
            _socket   = socket;
            _buffer   = new byte[bufferSize];
            _protocol = new PacketProtocol();
            _protocol.MessageArrived += Protocol_MessageArrived;
        }

        #endregion

        private void Protocol_MessageArrived(object sender, ProtocolMessageArrivedEventArgs e)
        {
            BytesReceivedEventHandler handler = MessageArrived;
            if (handler != null) handler(this, e.Message);
        }
    }
}
