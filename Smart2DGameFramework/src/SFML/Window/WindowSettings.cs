/*
 * Holds the depth buffer bits, stencil bits and antialiasing level requested for a window's
 * rendering context.
 */
namespace SFML.Window
{
    public struct WindowSettings
    {
        public uint DepthBits;
        public uint StencilBits;
        public uint AntialiasingLevel;

        /// <summary>
        /// The antialiasing level defaults to 0 here.
        /// </summary>
        public WindowSettings(uint depthBits, uint stencilBits)
            : this(depthBits, stencilBits, 0) { }

        public WindowSettings(uint depthBits, uint stencilBits, uint antialiasingLevel)
        {
            DepthBits = depthBits;
            StencilBits = stencilBits;
            AntialiasingLevel = antialiasingLevel;
        }
    }
}
