/* Stands in for Windows's user32.dll under Mono's X11 Windows Forms, where a window handle is its X window id.
   It holds only the four calls that Clock makes to show itself inside a host window. */
#include <X11/Xlib.h>
#include <stdint.h>

typedef struct { int32_t L, T, R, B; } RECT;
static Display *display;

static Display *Open(void)
{
    if (!display) display = XOpenDisplay(NULL);
    return display;
}

/* Moves the child's window into the parent at 0,0 and hides the top-level window that Mono made around it. */
void *SetParent(void *child, void *parent)
{
    Display *d = Open();
    Window root, old, *kids;
    unsigned int n;
    if (!d || !XQueryTree(d, (Window)child, &root, &old, &kids, &n)) return NULL;
    if (kids) XFree(kids);
    XReparentWindow(d, (Window)child, (Window)parent, 0, 0);
    if (old != root) XUnmapWindow(d, old);
    XSync(d, False);
    return (void *)old;
}

/* Clock only adds the child style; X has no such style, so nothing is kept. */
int GetWindowLong(void *h, int index) { return 0; }
int SetWindowLong(void *h, int index, int value) { return 0; }

int GetClientRect(void *h, RECT *r)
{
    Display *d = Open();
    XWindowAttributes a;
    if (!d || !XGetWindowAttributes(d, (Window)h, &a)) return 0;
    r->L = r->T = 0; r->R = a.width; r->B = a.height;
    return 1;
}
