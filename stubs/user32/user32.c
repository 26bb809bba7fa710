/*
 * Stand-in for the Windows library user32.dll, for the calls the SDK's WinForms controls make
 * (quateza.Sdk.WinFormControls: SystemColors, WinFormTools, MessageBoxHook) and TeldaBex's display
 * listing (KioskUtil.AllDisplays: EnumDisplayDevices). Mono maps "user32.dll" to this library through
 * the dllmaps in quateza.Sdk.WinFormControls.dll.config and TeldaBex.exe.config.
 * X11 has no system colour table, no stock icons and no window hooks:
 * - SetSysColors/GetSysColor keep the colours set by this process;
 * - SetWindowsHookEx hands out a handle whose hook is never called (no window sends it messages);
 * - LoadIcon finds no icon, SendMessage reaches no window;
 * - DestroyIcon leaves the icon alone: the only icons handed out are the shared one of stubs/shell32
 *   (the signing client's attachment rows, mapped in quateza.client.exe.config);
 * - EnumDisplayDevices answers from the X display ($DISPLAY): one adapter \\.\DISPLAYn per RandR
 *   monitor, and under it that monitor, whose id is MONITOR\<RandR name>\{monitor class}\0000.
 * Written without the C library (it links with -nostdlib); the display calls use libX11 and libXrandr.
 */

#define SYS_COLOR_COUNT 31

static int sys_colors[SYS_COLOR_COUNT];

int SetSysColors(int count, const int *elements, const int *colors)
{
    int i;
    for (i = 0; i < count; i++)
    {
        if (elements[i] < 0 || elements[i] >= SYS_COLOR_COUNT)
            return 0;
        sys_colors[elements[i]] = colors[i];
    }
    return 1;
}

int GetSysColor(int index)
{
    return (index >= 0 && index < SYS_COLOR_COUNT) ? sys_colors[index] : 0;
}

void *SetWindowsHookEx(int id, void *proc, void *module, int threadId)
{
    return proc;
}

int UnhookWindowsHookEx(void *hook)
{
    return 1;
}

void *CallNextHookEx(void *hook, int code, void *wParam, void *lParam)
{
    return 0;
}

void *LoadIcon(void *instance, const char *name)
{
    return 0;
}

int DestroyIcon(void *icon)
{
    return icon != 0;
}

void *SendMessage(void *window, unsigned int message, void *wParam, void *lParam)
{
    return 0;
}

/* Xlib and RandR, declared here so that no development headers are needed. */
typedef struct _XDisplay Display;
typedef struct
{
    unsigned long name;
    int primary, automatic, noutput, x, y, width, height, mwidth, mheight;
    unsigned long *outputs;
} XRRMonitorInfo;
extern Display *XOpenDisplay(const char *name);
extern int XCloseDisplay(Display *display);
extern unsigned long XDefaultRootWindow(Display *display);
extern char *XGetAtomName(Display *display, unsigned long atom);
extern int XFree(void *data);
extern XRRMonitorInfo *XRRGetMonitors(Display *display, unsigned long window, int active, int *count);
extern void XRRFreeMonitors(XRRMonitorInfo *monitors);

/* DISPLAY_DEVICE with the ANSI strings that the callers marshal. */
typedef struct
{
    int cb;
    char DeviceName[32];
    char DeviceString[128];
    int StateFlags;
    char DeviceID[128];
    char DeviceKey[128];
} DISPLAY_DEVICE;

#define DISPLAY_DEVICE_ATTACHED_TO_DESKTOP 0x1
#define DISPLAY_DEVICE_PRIMARY_DEVICE 0x4

static int append(char *target, int size, int at, const char *text)
{
    while (text != 0 && *text != 0 && at < size - 1)
        target[at++] = *text++;
    target[at] = 0;
    return at;
}

static int append_number(char *target, int size, int at, unsigned int number)
{
    char digits[12];
    int count = 0;
    do
    {
        digits[count++] = (char)('0' + number % 10);
        number /= 10;
    } while (number != 0);
    while (count > 0 && at < size - 1)
        target[at++] = digits[--count];
    target[at] = 0;
    return at;
}

/* "\\.\DISPLAYn" gives n, anything else 0. */
static unsigned int adapter_number(const char *device)
{
    const char *prefix = "\\\\.\\DISPLAY";
    unsigned int number = 0;
    while (*prefix != 0)
        if (*device++ != *prefix++)
            return 0;
    while (*device >= '0' && *device <= '9')
        number = number * 10 + (unsigned int)(*device++ - '0');
    return *device == 0 ? number : 0;
}

static void clear(DISPLAY_DEVICE *device)
{
    volatile char *bytes = (char *)device + sizeof(int);
    unsigned int i;
    for (i = 0; i < sizeof(DISPLAY_DEVICE) - sizeof(int); i++)
        bytes[i] = 0;
}

int EnumDisplayDevices(const char *device, unsigned int index, DISPLAY_DEVICE *info, unsigned int flags)
{
    Display *display;
    XRRMonitorInfo *monitors;
    char *name;
    int count = 0, at, found = 0;
    unsigned int number = device == 0 ? index + 1 : adapter_number(device);

    if (info == 0 || number == 0 || (device != 0 && index != 0))
        return 0;
    display = XOpenDisplay(0);
    if (display == 0)
        return 0;
    monitors = XRRGetMonitors(display, XDefaultRootWindow(display), 1, &count);
    if (monitors != 0 && (int)number <= count)
    {
        XRRMonitorInfo *monitor = &monitors[number - 1];
        name = XGetAtomName(display, monitor->name);
        clear(info);
        at = append(info->DeviceName, sizeof info->DeviceName, 0, "\\\\.\\DISPLAY");
        at = append_number(info->DeviceName, sizeof info->DeviceName, at, number);
        info->StateFlags = DISPLAY_DEVICE_ATTACHED_TO_DESKTOP | (monitor->primary ? DISPLAY_DEVICE_PRIMARY_DEVICE : 0);
        if (device == 0)
        {
            append(info->DeviceString, sizeof info->DeviceString, 0, "X display");
            append(info->DeviceID, sizeof info->DeviceID, 0, "X11\\DISPLAY");
        }
        else
        {
            append(info->DeviceName, sizeof info->DeviceName, at, "\\Monitor0");
            append(info->DeviceString, sizeof info->DeviceString, 0, name);
            at = append(info->DeviceID, sizeof info->DeviceID, 0, "MONITOR\\");
            at = append(info->DeviceID, sizeof info->DeviceID, at, name);
            append(info->DeviceID, sizeof info->DeviceID, at, "\\{4d36e96e-e325-11ce-bfc1-08002be10318}\\0000");
        }
        if (name != 0)
            XFree(name);
        found = 1;
    }
    if (monitors != 0)
        XRRFreeMonitors(monitors);
    XCloseDisplay(display);
    return found;
}

int EnumDisplayDevicesA(const char *device, unsigned int index, DISPLAY_DEVICE *info, unsigned int flags)
{
    return EnumDisplayDevices(device, index, info, flags);
}
