/*
 * Text wraps a native CSFML text. Its constructors set the font, the size and then the string, and
 * each setter keeps a managed copy and pushes the value to native. DisplayedString turns the .NET
 * UTF-16 string into a zero-ended UTF-32 array. Font reads a font file into unmanaged memory that
 * CSFML reads from, and lazily creates and caches Arial and Arial Black.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using SFML;
using Smart2DGameFramework.Utilities;

namespace Smart2DGameFramework.Graphics
{
    /// <summary>
    /// A line (or lines) of text drawn with a font.
    /// </summary>
    public class Text : GraphicalObject
    {
        /// <summary>
        /// Values match SFML.Graphics.String2D.Styles, and may be combined.
        /// </summary>
        [Flags]
        public enum Styles { Regular = 0, Bold = 1, Italic = 2, Underlined = 4 }

        private readonly IntPtr _handle = Native.sfText_create();
        private string _string;
        private Font _font;
        private uint _characterSize;
        private Styles _style = Styles.Regular;

        /// <summary>
        /// Without a font this uses the shared Arial, at size 30.
        /// </summary>
        public Text(string text) : this(text, Font.Arial) { }
        public Text(string text, Font font) : this(text, font, 30) { }

        public Text(string text, Font font, uint characterSize)
        {
            Font = font;
            CharacterSize = characterSize;
            DisplayedString = text;
        }

        ~Text() { Native.sfText_destroy(_handle); }

        public string DisplayedString
        {
            get { return _string; }
            set
            {
                // A null string is stored and shown as empty.
                _string = value ?? "";
                // A surrogate pair turns two chars into one code point, so Length + 1 always
                // leaves at least one zero at the end; e.g. "a" followed by an emoji is 3 chars,
                // gives 2 code points and an array of 4.
                int[] utf32 = new int[_string.Length + 1];
                int n = 0;
                for (int i = 0; i < _string.Length; i++)
                {
                    utf32[n++] = char.ConvertToUtf32(_string, i);
                    // The low half of a pair was already read by ConvertToUtf32, so it is skipped;
                    // a lone surrogate makes ConvertToUtf32 throw.
                    if (char.IsHighSurrogate(_string[i])) i++;
                }
                Native.sfText_setUnicodeString(_handle, utf32);
            }
        }

        public Font Font
        {
            get { return _font; }
            set { _font = value; Native.sfText_setFont(_handle, value.Handle); }
        }

        public uint CharacterSize
        {
            get { return _characterSize; }
            set { _characterSize = value; Native.sfText_setCharacterSize(_handle, value); }
        }

        public Styles Style
        {
            get { return _style; }
            // The style is translated to SFML's values by EnumTranslator before it reaches native.
            set { _style = value; Native.sfText_setStyle(_handle, (uint)EnumTranslator.TranslateTextStylesToSFML(value)); }
        }

        internal override IntPtr Handle { get { return _handle; } }

        internal override void Apply(IntPtr h, Vector2f position, float rotation, Vector2f scale, Vector2f origin, Color4 color)
        {
            Native.sfText_setPosition(h, position);
            Native.sfText_setRotation(h, rotation);
            Native.sfText_setScale(h, scale);
            Native.sfText_setOrigin(h, origin);
            Native.sfText_setFillColor(h, color);
        }

        internal override FloatRect GetBounds(IntPtr h) { return Native.sfText_getGlobalBounds(h); }

        internal override void Draw(IntPtr window, IntPtr h) { Native.sfRenderWindow_drawText(window, h, IntPtr.Zero); }
    }

    /// <summary>
    /// A font file loaded for texts.
    /// </summary>
    public class Font
    {
        /// <summary>
        /// Created on first use by the Arial and ArialBlack getters and reused after that.
        /// </summary>
        private static Font _arial, _arialBlack;
        internal readonly IntPtr Handle;

        /// <summary>
        /// Arial, from the system fonts folder.
        /// </summary>
        public Font() : this(SystemFont("arial.ttf")) { }

        /// <summary>
        /// Loads a font file; the path is read through .NET, so Mono's path mapping applies.
        /// </summary>
        public Font(string path)
        {
            // The file is read by .NET and handed over as bytes rather than by path.
            byte[] data = File.ReadAllBytes(path);
            // CSFML reads the font from this memory for as long as the font lives, so it is never freed.
            IntPtr memory = Marshal.AllocHGlobal(data.Length);
            Marshal.Copy(data, 0, memory, data.Length);
            // CSFML returns a zero handle when it cannot parse the data, which is turned into an
            // IOException.
            Handle = Native.sfFont_createFromMemory(memory, (UIntPtr)data.Length);
            if (Handle == IntPtr.Zero) throw new IOException("Cannot read the font " + path);
        }

        /// <summary>
        /// The first access loads the file, and later accesses return the same Font.
        /// </summary>
        public static Font Arial { get { return _arial ?? (_arial = new Font()); } }
        public static Font ArialBlack { get { return _arialBlack ?? (_arialBlack = new Font(SystemFont("ariblk.ttf"))); } }

        private static string SystemFont(string file)
        {
            // The font file is looked for in the system fonts folder reported by .NET.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), file);
        }
    }
}
