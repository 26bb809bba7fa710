/*
 * Stand-in for the Windows library shell32.dll, for the call the signing client makes
 * (quateza.client: ShellIconHelper.GetFileIcon, the icon of an attachment row). Mono maps
 * "Shell32.dll" to this library through the dllmap in quateza.client.exe.config.
 * Linux has no shell icon per file type: SHGetFileInfo hands out one blank 16x16 icon, made once as
 * a GDI+ bitmap (an icon handle under Mono is such a bitmap) and shared, so DestroyIcon (stubs/user32)
 * leaves it alone. Written without the C library (it links with -nostdlib); GDI+ is libgdiplus.
 */

#define PIXEL_FORMAT_32BPP_ARGB 0x26200A
#define GDIPLUS_NOT_INITIALIZED 18

typedef struct
{
    unsigned int version;
    void *debug_event_callback;
    int suppress_background_thread;
    int suppress_external_codecs;
} GdiplusStartupInput;

extern int GdiplusStartup(unsigned long *token, const GdiplusStartupInput *input, void *output);
extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, void **bitmap);
extern int GdipCreateHICONFromBitmap(void *bitmap, void **icon);
extern int GdipDisposeImage(void *image);

typedef struct
{
    void *icon;
    int icon_index;
    unsigned int attributes;
} SHFILEINFO_HEAD;

static void *blank_icon;

static int make_blank_icon(void)
{
    void *bitmap = 0;
    int status = GdipCreateBitmapFromScan0(16, 16, 0, PIXEL_FORMAT_32BPP_ARGB, 0, &bitmap);
    if (status == GDIPLUS_NOT_INITIALIZED)
    {
        unsigned long token;
        GdiplusStartupInput input = { 1, 0, 0, 0 };
        GdiplusStartup(&token, &input, 0);
        status = GdipCreateBitmapFromScan0(16, 16, 0, PIXEL_FORMAT_32BPP_ARGB, 0, &bitmap);
    }
    if (status != 0)
        return 0;
    status = GdipCreateHICONFromBitmap(bitmap, &blank_icon);
    GdipDisposeImage(bitmap);
    return status == 0;
}

unsigned long SHGetFileInfo(const char *path, unsigned int attributes, SHFILEINFO_HEAD *info, unsigned int size, unsigned int flags)
{
    if (blank_icon == 0 && !make_blank_icon())
        return 0;
    info->icon = blank_icon;
    info->icon_index = 0;
    return 1;
}
