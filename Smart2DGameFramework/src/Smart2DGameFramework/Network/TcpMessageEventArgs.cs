/*
 * Event arguments pairing a byte payload with its TcpClientInfo; handlers can replace the client,
 * but Data has no setter.
 */
namespace Smart2DGameFramework.Network
{
    public class TcpMessageEventArgs : System.EventArgs
    {
        private TcpClientInfo _client;
        private byte[] _data;
        
        public TcpClientInfo Client
        { get { return _client; } set { _client = value; } }
        public byte[] Data
        { get { return _data; } }

        /// <summary>
        /// The array is kept by reference, so later changes to it show through Data.
        /// </summary>
        public TcpMessageEventArgs(byte[] data, TcpClientInfo client)
        { _data = data; _client = client; }
    }
}
