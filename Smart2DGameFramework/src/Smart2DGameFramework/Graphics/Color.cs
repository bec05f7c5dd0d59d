/*
 * A four-byte RGBA value whose sequential layout matches CSFML's sfColor, so ToSFML can hand it to
 * the native drawing calls. The + and - operators combine colours channel by channel without
 * wrapping past 0 or 255.
 */
using System;
using System.Runtime.InteropServices;

namespace Smart2DGameFramework.Graphics
{
    /// <summary>
    /// A colour with red, green, blue and alpha channels. Laid out like CSFML's sfColor.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Color
    {
        /// <summary>
        /// The fields must stay in R, G, B, A order, because the layout is what lets the struct
        /// match the native colour.
        /// </summary>
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        /// <summary>
        /// Alpha defaults to 255, which is fully opaque.
        /// </summary>
        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }

        public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }

        public static readonly Color Black = new Color(0, 0, 0);
        public static readonly Color White = new Color(255, 255, 255);
        public static readonly Color Red = new Color(255, 0, 0);
        public static readonly Color Green = new Color(0, 255, 0);
        public static readonly Color Yellow = new Color(255, 255, 0);
        public static readonly Color Magenta = new Color(255, 0, 255);
        public static readonly Color Gray = new Color(128, 128, 128);
        public static readonly Color DarkGray = new Color(64, 64, 64);
        public static readonly Color LightOrange = new Color(255, 180, 80);

        /// <summary>
        /// Adds channel by channel, each clamped to 0..255.
        /// </summary>
        public static Color operator +(Color a, Color b)
        {
            // Channels are summed as int before clamping, so (200,100,0,255) + (100,100,0,255)
            // gives (255,200,0,255) rather than wrapping R round to 44.
            return new Color(Clamp(a.R + b.R), Clamp(a.G + b.G), Clamp(a.B + b.B), Clamp(a.A + b.A));
        }

        public static Color operator -(Color a, Color b)
        {
            // Alpha is subtracted too, so (10,0,0,255) - (20,0,0,255) gives (0,0,0,0).
            return new Color(Clamp(a.R - b.R), Clamp(a.G - b.G), Clamp(a.B - b.B), Clamp(a.A - b.A));
        }

        /// <summary>
        /// Math.Min caps the value at 255 and Math.Max raises it to at least 0, so the byte cast
        /// never truncates.
        /// </summary>
        private static byte Clamp(int value) { return (byte)Math.Max(0, Math.Min(255, value)); }

        public override string ToString() { return "(" + R + ", " + G + ", " + B + ", " + A + ")"; }

        internal SFML.Color4 ToSFML() { return new SFML.Color4(R, G, B, A); }
    }
}
