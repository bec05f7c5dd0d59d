using System;

namespace Smart2DGameFramework.Network
{
    /// <summary>
    /// Stream sync protocol: every message is sent as its length (4 bytes, little-endian) followed by its data,
    /// so whole messages can be rebuilt from a TCP byte stream however it is split.
    /// </summary>
    public class PacketProtocol
    {
        #region Private vars

        private readonly byte[] _lengthBuffer = new byte[4];
        /// <summary>
        /// Data of the message being rebuilt; null while its length prefix is still being read.
        /// </summary>
        private byte[] _dataBuffer = null;
        /// <summary>
        /// Bytes already stored in the buffer being filled (length prefix or data).
        /// </summary>
        private int _received = 0;

        #endregion

        #region Events

        /// <summary>
        /// Occurs once for every whole message rebuilt by DataReceived (zero-length messages included).
        /// </summary>
        internal event EventHandler<ProtocolMessageArrivedEventArgs> MessageArrived = null;

        #endregion

        #region Methods

        /// <summary>
        /// Builds a message to send: the data length (4 bytes, little-endian) followed by the data.
        /// </summary>
        /// <param name="data">Data of the message.</param>
        public static byte[] CreateMessage(byte[] data)
        {
            byte[] message = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
                message[i] = (byte)(data.Length >> (8 * i));
            Buffer.BlockCopy(data, 0, message, 4, data.Length);
            return message;
        }

        /// <summary>
        /// Handles the next chunk of the received stream; raises MessageArrived for each message it completes.
        /// </summary>
        /// <param name="bytes">Received bytes, in stream order.</param>
        public void DataReceived(byte[] bytes)
        {
            int index = 0;
            while (index < bytes.Length)
            {
                byte[] target = _dataBuffer ?? _lengthBuffer;
                int count = Math.Min(target.Length - _received, bytes.Length - index);
                Buffer.BlockCopy(bytes, index, target, _received, count);
                index     += count;
                _received += count;

                if (_received < target.Length) break;
                _received = 0;
                if (_dataBuffer == null) LengthReceived();
                else Deliver();
            }
        }

        /// <summary>
        /// Starts collecting the data of a message whose length prefix is complete.
        /// </summary>
        private void LengthReceived()
        {
            int length = _lengthBuffer[0] | _lengthBuffer[1] << 8 | _lengthBuffer[2] << 16 | _lengthBuffer[3] << 24;
            if (length < 0) throw new System.Net.ProtocolViolationException("Negative message length.");
            _dataBuffer = new byte[length];
            if (length == 0) Deliver();
        }

        /// <summary>
        /// Resets for the next message, then raises MessageArrived with the completed one.
        /// </summary>
        private void Deliver()
        {
            byte[] message = _dataBuffer;
            _dataBuffer = null;
            if (MessageArrived != null) MessageArrived(this, new ProtocolMessageArrivedEventArgs(message));
        }

        #endregion
    }
}
