/*
 * Stand-in for the Windows user32.dll and gdi32.dll calls that BrideVia makes (GetDesktopWindow,
 * GetDC, GetPixel), over Xlib: the X screen is the desktop. Built by BrideVia/BrideVia.csproj
 * into libwin32.so; the game's App.config maps both DLL names to it for Mono.
 */
#include <stddef.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>

#define CLR_INVALID 0xFFFFFFFFu

static Display *display;

static Display *get_display(void)
{
    if (display == NULL) display = XOpenDisplay(NULL);
    return display;
}

/* The desktop is the root window of the default screen. */
void *GetDesktopWindow(void)
{
    Display *d = get_display();
    return d == NULL ? NULL : (void *)DefaultRootWindow(d);
}

/* The device context of a window is the window itself; NULL means the whole screen. */
void *GetDC(void *hwnd)
{
    return hwnd != NULL ? hwnd : GetDesktopWindow();
}

/* The colour at x,y of the drawable as a COLORREF, 0x00BBGGRR; CLR_INVALID outside it. */
unsigned int GetPixel(void *hdc, int x, int y)
{
    Display *d = get_display();
    Window root;
    int wx, wy;
    unsigned int width, height, border, depth;
    XWindowAttributes attributes;
    XImage *image;
    XColor color;

    if (d == NULL || hdc == NULL) return CLR_INVALID;
    if (!XGetGeometry(d, (Drawable)hdc, &root, &wx, &wy, &width, &height, &border, &depth)) return CLR_INVALID;
    if (x < 0 || y < 0 || (unsigned int)x >= width || (unsigned int)y >= height) return CLR_INVALID;
    image = XGetImage(d, (Drawable)hdc, x, y, 1, 1, AllPlanes, ZPixmap);
    if (image == NULL) return CLR_INVALID;
    color.pixel = XGetPixel(image, 0, 0);
    XDestroyImage(image);
    XGetWindowAttributes(d, (Window)hdc, &attributes);
    XQueryColor(d, attributes.colormap, &color);
    return (unsigned int)(color.red >> 8) | (unsigned int)(color.green >> 8) << 8 | (unsigned int)(color.blue >> 8) << 16;
}
