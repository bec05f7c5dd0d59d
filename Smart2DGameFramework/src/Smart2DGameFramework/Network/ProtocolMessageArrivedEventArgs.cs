using System;

namespace Smart2DGameFramework.Network
{
    /// <summary>
    /// Provides data for MessageArrived events.
    /// </summary>
    class ProtocolMessageArrivedEventArgs : EventArgs
    {
        #region Private vars

        /// <summary>
        /// Holds the same array reference passed in; it is not copied.
        /// </summary>
        private byte[] _message = null;

        #endregion

        #region Properties

        /// <summary>
        /// Data of message that has arrived.
        /// </summary>
        public byte[] Message
        {
            get { return _message; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of ProtocolMessageArrivedEventArgs class.
        /// </summary>
        public ProtocolMessageArrivedEventArgs()
        {
            // Parameterless form yields an empty message rather than null, so readers can use
            // Length without a null check.
            _message = new byte[0];
        }

        /// <summary>
        /// Initializes a new instance of ProtocolMessageArrivedEventArgs class.
        /// </summary>
        /// <param name="message">Data of message that has arrived.</param>
        public ProtocolMessageArrivedEventArgs(byte[] message)
        {
            // A null argument is stored as is, so Message can be null with this constructor.
            _message = message;
        }

        #endregion
    }
}
