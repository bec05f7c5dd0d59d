// Stand-in for SFML.Net (stubs/SFML): a CSFML render window and its views.
using System;

namespace SFML.Graphics
{
    public class View
    {
        public readonly IntPtr Handle;

        /// <summary>Keeps its own copy of the given CSFML view.</summary>
        public View(IntPtr view) { Handle = Native.sfView_copy(view); }

        public Vector2f Center
        {
            get { return Native.sfView_getCenter(Handle); }
            set { Native.sfView_setCenter(Handle, value); }
        }
    }

    public class RenderWindow
    {
        public readonly IntPtr Handle;

        /// <summary>Opens a window with a title bar and a close button, not resizable.</summary>
        public RenderWindow(uint width, uint height, string title)
        {
            VideoModeNative mode = new VideoModeNative { Width = width, Height = height, BitsPerPixel = 32 };
            // The style is fixed to title bar plus close (CSFML flags 1 and 4), with no style
            // argument. SFML.Net's default window style also includes resize.
            Handle = Native.sfRenderWindow_create(mode, title, 1 | 4, IntPtr.Zero);
            if (Handle == IntPtr.Zero) throw new InvalidOperationException("The window could not be created (is DISPLAY set?)");
        }

        public View CurrentView
        {
            get { return new View(Native.sfRenderWindow_getView(Handle)); }
            set { Native.sfRenderWindow_setView(Handle, value.Handle); }
        }

        public View DefaultView
        {
            get { return new View(Native.sfRenderWindow_getDefaultView(Handle)); }
        }

        public bool IsOpened() { return Native.sfRenderWindow_isOpen(Handle); }
        public void Close() { Native.sfRenderWindow_close(Handle); }
        public void Display() { Native.sfRenderWindow_display(Handle); }
        public void Clear(Color4 color) { Native.sfRenderWindow_clear(Handle, color); }
        public bool PollEvent(out EventNative e) { return Native.sfRenderWindow_pollEvent(Handle, out e); }
        public void UseVerticalSync(bool enabled) { Native.sfRenderWindow_setVerticalSyncEnabled(Handle, enabled); }
    }
}
