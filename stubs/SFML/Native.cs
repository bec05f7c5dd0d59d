// Stand-in for SFML.Net (stubs/SFML): no registry serves SFML.Net, so this small replacement
// declares only the CSFML 2.5 functions that the framework calls, from Debian's libcsfml-dev.
using System;
using System.Runtime.InteropServices;

namespace SFML
{
    [StructLayout(LayoutKind.Sequential)] public struct Vector2f { public float X, Y; public Vector2f(float x, float y) { X = x; Y = y; } }
    [StructLayout(LayoutKind.Sequential)] public struct Vector2i { public int X, Y; }
    [StructLayout(LayoutKind.Sequential)] public struct Vector2u { public uint X, Y; }
    [StructLayout(LayoutKind.Sequential)] public struct FloatRect { public float Left, Top, Width, Height; }
    [StructLayout(LayoutKind.Sequential)] public struct IntRect { public int Left, Top, Width, Height; }
    [StructLayout(LayoutKind.Sequential)] public struct Color4 { public byte R, G, B, A; public Color4(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; } }
    [StructLayout(LayoutKind.Sequential)] public struct VideoModeNative { public uint Width, Height, BitsPerPixel; }

    /// <summary>The sfEvent union: the type, then at most six 32-bit words of data.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct EventNative { public int Type; public int A, B, C, D, E, F; }

    /// <summary>sfRenderStates: blend mode (six factors), 3x3 transform, texture and shader.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RenderStatesNative
    {
        public int ColorSrc, ColorDst, ColorEq, AlphaSrc, AlphaDst, AlphaEq;
        public float M0, M1, M2, M3, M4, M5, M6, M7, M8;
        public IntPtr Texture, Shader;

        /// <summary>
        /// SFML.Net's RenderStates.Default pairs alpha blending with the identity transform and no
        /// texture or shader. This helper instead takes the texture and all four blend factors from
        /// the caller.
        /// </summary>
        public static RenderStatesNative Create(IntPtr texture, int colorSrc, int colorDst, int alphaSrc, int alphaDst)
        {
            RenderStatesNative s = new RenderStatesNative();
            s.ColorSrc = colorSrc; s.ColorDst = colorDst; s.AlphaSrc = alphaSrc; s.AlphaDst = alphaDst;
            // M0, M4 and M8 make the 3x3 identity transform. The two equation fields stay 0, which
            // is CSFML's add equation, and Shader stays null.
            s.M0 = 1; s.M4 = 1; s.M8 = 1;
            s.Texture = texture;
            return s;
        }
    }

    public static class Native
    {
        const string G = "csfml-graphics", W = "csfml-window", A = "csfml-audio";

        // windows, events, input
        [DllImport(G)] public static extern IntPtr sfRenderWindow_create(VideoModeNative mode, string title, uint style, IntPtr settings);
        [DllImport(G)] public static extern void sfRenderWindow_destroy(IntPtr w);
        [DllImport(G)] public static extern void sfRenderWindow_close(IntPtr w);
        [DllImport(G)] public static extern bool sfRenderWindow_isOpen(IntPtr w);
        [DllImport(G)] public static extern bool sfRenderWindow_pollEvent(IntPtr w, out EventNative e);
        [DllImport(G)] public static extern void sfRenderWindow_clear(IntPtr w, Color4 c);
        [DllImport(G)] public static extern void sfRenderWindow_display(IntPtr w);
        [DllImport(G)] public static extern void sfRenderWindow_setVerticalSyncEnabled(IntPtr w, bool on);
        [DllImport(G)] public static extern void sfRenderWindow_setView(IntPtr w, IntPtr view);
        [DllImport(G)] public static extern IntPtr sfRenderWindow_getView(IntPtr w);
        [DllImport(G)] public static extern IntPtr sfRenderWindow_getDefaultView(IntPtr w);
        [DllImport(G)] public static extern Vector2i sfMouse_getPositionRenderWindow(IntPtr w);
        [DllImport(W)] public static extern Vector2i sfMouse_getPosition(IntPtr relativeTo);
        [DllImport(W)] public static extern bool sfMouse_isButtonPressed(int button);

        // drawing
        [DllImport(G)] public static extern void sfRenderWindow_drawSprite(IntPtr w, IntPtr o, IntPtr states);
        /// <summary>
        /// states is a raw pointer in these draw calls, so callers pass IntPtr.Zero for CSFML's
        /// default states. SFML.Net passes a RenderStates value instead.
        /// </summary>
        [DllImport(G)] public static extern void sfRenderWindow_drawText(IntPtr w, IntPtr o, IntPtr states);
        [DllImport(G)] public static extern void sfRenderWindow_drawConvexShape(IntPtr w, IntPtr o, IntPtr states);
        [DllImport(G)] public static extern void sfRenderWindow_drawPrimitives(IntPtr w, IntPtr vertices, UIntPtr count, int type, ref RenderStatesNative states);
        [DllImport(G)] public static extern IntPtr sfRenderTexture_create(uint width, uint height, bool depth);
        [DllImport(G)] public static extern void sfRenderTexture_clear(IntPtr t, Color4 c);
        [DllImport(G)] public static extern void sfRenderTexture_display(IntPtr t);
        [DllImport(G)] public static extern IntPtr sfRenderTexture_getTexture(IntPtr t);
        [DllImport(G)] public static extern void sfRenderTexture_drawPrimitives(IntPtr t, IntPtr vertices, UIntPtr count, int type, ref RenderStatesNative states);

        // views
        [DllImport(G)] public static extern IntPtr sfView_copy(IntPtr v);
        [DllImport(G)] public static extern Vector2f sfView_getCenter(IntPtr v);
        [DllImport(G)] public static extern void sfView_setCenter(IntPtr v, Vector2f c);

        // textures and images
        [DllImport(G)] public static extern IntPtr sfTexture_createFromMemory(byte[] data, UIntPtr size, IntPtr area);
        [DllImport(G)] public static extern IntPtr sfTexture_createFromImage(IntPtr image, IntPtr area);
        [DllImport(G)] public static extern Vector2u sfTexture_getSize(IntPtr t);
        [DllImport(G)] public static extern IntPtr sfTexture_copyToImage(IntPtr t);
        [DllImport(G)] public static extern IntPtr sfImage_createFromColor(uint width, uint height, Color4 c);
        [DllImport(G)] public static extern bool sfImage_saveToFile(IntPtr i, string path);
        [DllImport(G)] public static extern void sfImage_destroy(IntPtr i);

        // sprites
        [DllImport(G)] public static extern IntPtr sfSprite_create();
        [DllImport(G)] public static extern void sfSprite_destroy(IntPtr s);
        [DllImport(G)] public static extern void sfSprite_setTexture(IntPtr s, IntPtr t, bool resetRect);
        [DllImport(G)] public static extern void sfSprite_setTextureRect(IntPtr s, IntPtr rect);
        [DllImport(G)] public static extern void sfSprite_setTextureRect(IntPtr s, IntRect rect);
        [DllImport(G)] public static extern void sfSprite_setPosition(IntPtr s, Vector2f p);
        [DllImport(G)] public static extern void sfSprite_setRotation(IntPtr s, float a);
        [DllImport(G)] public static extern void sfSprite_setScale(IntPtr s, Vector2f f);
        [DllImport(G)] public static extern void sfSprite_setOrigin(IntPtr s, Vector2f o);
        [DllImport(G)] public static extern void sfSprite_setColor(IntPtr s, Color4 c);
        [DllImport(G)] public static extern FloatRect sfSprite_getGlobalBounds(IntPtr s);

        // fonts and texts
        [DllImport(G)] public static extern IntPtr sfFont_createFromMemory(IntPtr data, UIntPtr size);
        [DllImport(G)] public static extern IntPtr sfText_create();
        [DllImport(G)] public static extern void sfText_destroy(IntPtr t);
        /// <summary>
        /// CSFML reads the array up to a 0 terminator. SFML.Net's Text adds that terminator itself
        /// when it converts the string, but here the caller must end the array with 0.
        /// </summary>
        [DllImport(G)] public static extern void sfText_setUnicodeString(IntPtr t, int[] utf32);
        [DllImport(G)] public static extern void sfText_setFont(IntPtr t, IntPtr f);
        [DllImport(G)] public static extern void sfText_setCharacterSize(IntPtr t, uint size);
        [DllImport(G)] public static extern void sfText_setStyle(IntPtr t, uint style);
        [DllImport(G)] public static extern void sfText_setFillColor(IntPtr t, Color4 c);
        [DllImport(G)] public static extern void sfText_setPosition(IntPtr t, Vector2f p);
        [DllImport(G)] public static extern void sfText_setRotation(IntPtr t, float a);
        [DllImport(G)] public static extern void sfText_setScale(IntPtr t, Vector2f f);
        [DllImport(G)] public static extern void sfText_setOrigin(IntPtr t, Vector2f o);
        [DllImport(G)] public static extern FloatRect sfText_getGlobalBounds(IntPtr t);

        // shapes
        [DllImport(G)] public static extern IntPtr sfConvexShape_create();
        [DllImport(G)] public static extern void sfConvexShape_destroy(IntPtr s);
        [DllImport(G)] public static extern void sfConvexShape_setPointCount(IntPtr s, UIntPtr count);
        [DllImport(G)] public static extern void sfConvexShape_setPoint(IntPtr s, UIntPtr index, Vector2f p);
        [DllImport(G)] public static extern void sfConvexShape_setFillColor(IntPtr s, Color4 c);
        [DllImport(G)] public static extern void sfConvexShape_setOutlineColor(IntPtr s, Color4 c);
        [DllImport(G)] public static extern void sfConvexShape_setOutlineThickness(IntPtr s, float t);
        [DllImport(G)] public static extern void sfConvexShape_setPosition(IntPtr s, Vector2f p);
        [DllImport(G)] public static extern void sfConvexShape_setRotation(IntPtr s, float a);
        [DllImport(G)] public static extern void sfConvexShape_setScale(IntPtr s, Vector2f f);
        [DllImport(G)] public static extern void sfConvexShape_setOrigin(IntPtr s, Vector2f o);
        [DllImport(G)] public static extern FloatRect sfConvexShape_getGlobalBounds(IntPtr s);

        // sound
        [DllImport(A)] public static extern bool sfSoundRecorder_isAvailable();
        [DllImport(A)] public static extern IntPtr sfSoundBufferRecorder_create();
        [DllImport(A)] public static extern void sfSoundBufferRecorder_destroy(IntPtr r);
        [DllImport(A)] public static extern bool sfSoundBufferRecorder_start(IntPtr r, uint sampleRate);
        [DllImport(A)] public static extern void sfSoundBufferRecorder_stop(IntPtr r);
        [DllImport(A)] public static extern IntPtr sfSoundBufferRecorder_getBuffer(IntPtr r);
        [DllImport(A)] public static extern IntPtr sfSoundBuffer_copy(IntPtr b);
        [DllImport(A)] public static extern void sfSoundBuffer_destroy(IntPtr b);
        [DllImport(A)] public static extern ulong sfSoundBuffer_getSampleCount(IntPtr b);
        [DllImport(A)] public static extern IntPtr sfSound_create();
        [DllImport(A)] public static extern void sfSound_destroy(IntPtr s);
        [DllImport(A)] public static extern void sfSound_setBuffer(IntPtr s, IntPtr b);
        [DllImport(A)] public static extern void sfSound_play(IntPtr s);
        /// <summary>
        /// This gives the raw sfSoundStatus number (0 stopped, 1 paused, 2 playing) for the caller
        /// to cast to SoundStatus. SFML.Net's Sound.Status returns the enum directly.
        /// </summary>
        [DllImport(A)] public static extern int sfSound_getStatus(IntPtr s);
    }
}
