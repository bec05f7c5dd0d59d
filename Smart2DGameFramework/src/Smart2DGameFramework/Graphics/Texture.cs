using System;
using System.IO;
using SFML;

namespace Smart2DGameFramework.Graphics
{
    /// <summary>
    /// A picture held by the graphics card.
    /// </summary>
    public class Texture
    {
        internal readonly IntPtr Handle;

        /// <summary>
        /// Loads a picture file; the path is read through .NET, so Mono's path mapping applies.
        /// </summary>
        public Texture(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            Handle = Native.sfTexture_createFromMemory(data, (UIntPtr)data.Length, IntPtr.Zero);
            if (Handle == IntPtr.Zero) throw new IOException("Cannot read the picture " + path);
        }

        public Texture(Image image) : this(Native.sfTexture_createFromImage(image.Handle, IntPtr.Zero)) { }

        internal Texture(IntPtr handle) { Handle = handle; }

        public Vector2 Size
        {
            get
            {
                Vector2u size = Native.sfTexture_getSize(Handle);
                return new Vector2(size.X, size.Y);
            }
        }

        public Image ToImage() { return new Image(Native.sfTexture_copyToImage(Handle)); }
    }

    /// <summary>
    /// A picture held in memory.
    /// </summary>
    public class Image
    {
        internal readonly IntPtr Handle;

        public Image(Vector2 size, Color color) : this(Native.sfImage_createFromColor((uint)size.X, (uint)size.Y, color.ToSFML())) { }

        internal Image(IntPtr handle) { Handle = handle; }

        ~Image() { Native.sfImage_destroy(Handle); }

        /// <summary>
        /// Saves the picture; the file's extension picks the format (png, bmp, tga, jpg).
        /// </summary>
        public bool SaveToFile(string path) { return Native.sfImage_saveToFile(Handle, path); }
    }
}
