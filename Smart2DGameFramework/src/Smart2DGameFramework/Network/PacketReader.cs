using System.IO;

namespace Smart2DGameFramework.Network
{
    /// <summary>
    /// Reads values from an array of bytes (a BinaryReader over a MemoryStream that wraps the array).
    /// </summary>
    public class PacketReader : BinaryReader
    {
        /// <summary>
        /// Initializes a new instance of PacketReader class.
        /// </summary>
        /// <param name="data">Bytes to read; they are not copied.</param>
        public PacketReader(byte[] data) : base(new MemoryStream(data)) { }
    }
}
