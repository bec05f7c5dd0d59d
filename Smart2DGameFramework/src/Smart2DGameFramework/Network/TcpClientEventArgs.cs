/*
 * Event arguments carrying one TcpClientInfo, which handlers can read or replace through the
 * Client property.
 */
namespace Smart2DGameFramework.Network
{
    public class TcpClientEventArgs : System.EventArgs
    {
        private TcpClientInfo _client;
        public TcpClientInfo Client
        {
            get { return _client; }
            set { _client = value; }
        }

        public TcpClientEventArgs(TcpClientInfo client) { _client = client; }
    }
}
