/*
 * Stands in for VCMPhotoLib.dll, the image library the editor P/Invokes (TelbeLia/Utilities/
 * ImageManipulation.cs, AlbumMaker/PictureFileData.cs), which can't be had here. A small working
 * replacement written from its callers: it reads, resizes, rotates, crops, trims, borders and saves
 * real image files with Debian's header-only stb_image, stb_image_resize and stb_image_write
 * (libstb-dev), compiled in. Built as libVCMPhotoLib.so; App.config maps the DLL name to it.
 * Reads JPEG, PNG, BMP, GIF, TGA (no TIFF); writes JPEG, PNG, BMP, TGA by the file's extension.
 * EXIF data is not carried over and no dpi is written. ApplyFrame and ApplyTemplate only fit the
 * picture into the requested rectangle: drawing the frame and the template's elements is the
 * renderer's work, which has no stand-in here.
 *
 * Contract, from the managed side: strings are UTF-16 (CharSet.Unicode); an image handle is a C#
 * long (> 0 when valid); bool is a 4-byte int. Pixels handed to and from .NET are 32 bits per
 * pixel, B,G,R,A, top-down, stride = width * 4 (SetImage gets Scan0 of a Format32bppArgb bitmap,
 * GetImage's buffer is copied into a Format32bppRgb bitmap); the buffer GetImage returns stays
 * valid until the image is changed or released.
 */
#include <stdio.h>
#include <math.h>
#include "native_common.h"

#define STB_IMAGE_STATIC
#define STB_IMAGE_IMPLEMENTATION
#include <stb/stb_image.h>
#define STB_IMAGE_RESIZE_STATIC
#define STB_IMAGE_RESIZE_IMPLEMENTATION
#include <stb/stb_image_resize.h>

/* AutoTrimTypes of TelbeLia.Objects */
#define TRIM_PAD 0
#define TRIM_CUT 1
#define TRIM_STRETCH 3

/* Image file types as PictureFileData.MT_FileTypes numbers them */
#define FT_NONE 0
#define FT_BMP 1
#define FT_JPG 3
#define FT_PNG 4
#define FT_TIF 6

#define THUMBNAIL_SIDE 160

typedef struct
{
    int w, h;
    unsigned char *rgba;   /* w * h * 4, R,G,B,A */
    unsigned char *out;    /* the buffer last handed out by GetImage */
} vcm_image;

static vcm_image *from_handle(int64_t handle)
{
    return handle > 0 ? (vcm_image *)(intptr_t)handle : NULL;
}

static void set_pixels(vcm_image *img, unsigned char *rgba, int w, int h)
{
    free(img->rgba);
    free(img->out);
    img->out = NULL;
    img->rgba = rgba;
    img->w = rgba ? w : 0;
    img->h = rgba ? h : 0;
}

/* stb_image allocates with malloc, so its buffer is kept and released with free() like the rest. */
static unsigned char *load_rgba(const uint16_t *path, int *w, int *h)
{
    char *p = nc_utf8(path);
    int n;
    unsigned char *r = p != NULL ? stbi_load(p, w, h, &n, 4) : NULL;
    free(p);
    return r;
}

static unsigned char *filled(int w, int h, uint32_t rgb)
{
    unsigned char *r = (unsigned char *)malloc((size_t)w * h * 4);
    if (r == NULL) return NULL;
    for (size_t i = 0; i < (size_t)w * h; i++)
    {
        r[i * 4] = (unsigned char)(rgb >> 16);
        r[i * 4 + 1] = (unsigned char)(rgb >> 8);
        r[i * 4 + 2] = (unsigned char)rgb;
        r[i * 4 + 3] = 255;
    }
    return r;
}

static void paste(unsigned char *dst, int dw, int dh, const unsigned char *src, int sw, int sh, int x, int y)
{
    for (int j = 0; j < sh; j++)
        if (y + j >= 0 && y + j < dh)
            for (int i = 0; i < sw; i++)
                if (x + i >= 0 && x + i < dw)
                    memcpy(dst + ((size_t)(y + j) * dw + x + i) * 4, src + ((size_t)j * sw + i) * 4, 4);
}

static int resize_to(vcm_image *img, int w, int h)
{
    unsigned char *r;
    if (img->rgba == NULL || w <= 0 || h <= 0) return 0;
    if (w == img->w && h == img->h) return 1;
    if ((r = (unsigned char *)malloc((size_t)w * h * 4)) == NULL) return 0;
    if (!stbir_resize_uint8(img->rgba, img->w, img->h, 0, r, w, h, 0, 4)) { free(r); return 0; }
    set_pixels(img, r, w, h);
    return 1;
}

static void crop_to(vcm_image *img, int x, int y, int w, int h)
{
    unsigned char *r;
    if (img->rgba == NULL || w <= 0 || h <= 0 || (x == 0 && y == 0 && w == img->w && h == img->h)) return;
    if ((r = (unsigned char *)malloc((size_t)w * h * 4)) == NULL) return;
    for (int j = 0; j < h; j++)
        memcpy(r + (size_t)j * w * 4, img->rgba + ((size_t)(y + j) * img->w + x) * 4, (size_t)w * 4);
    set_pixels(img, r, w, h);
}

/* Brings the picture to the proportion prop = height / width: Cut crops the centre, Pad widens the
 * canvas with padColor (0xRRGGBB) around the centred picture, Stretch scales the height; Leave and
 * other types keep it as it is. */
static void auto_trim(vcm_image *img, double prop, int type, uint32_t padColor)
{
    if (img->rgba == NULL || prop <= 0) return;
    double cur = img->h / (double)img->w;
    if (type == TRIM_CUT)
    {
        if (cur > prop)
        {
            int h = (int)(img->w * prop + 0.5);
            if (h < 1) h = 1;
            crop_to(img, 0, (img->h - h) / 2, img->w, h);
        }
        else
        {
            int w = (int)(img->h / prop + 0.5);
            if (w < 1) w = 1;
            crop_to(img, (img->w - w) / 2, 0, w, img->h);
        }
    }
    else if (type == TRIM_PAD)
    {
        int w = img->w, h = img->h;
        unsigned char *r;
        if (cur > prop) w = (int)(img->h / prop + 0.5);
        else h = (int)(img->w * prop + 0.5);
        if ((w == img->w && h == img->h) || (r = filled(w, h, padColor)) == NULL) return;
        paste(r, w, h, img->rgba, img->w, img->h, (w - img->w) / 2, (h - img->h) / 2);
        set_pixels(img, r, w, h);
    }
    else if (type == TRIM_STRETCH)
    {
        int h = (int)(img->w * prop + 0.5);
        resize_to(img, img->w, h < 1 ? 1 : h);
    }
}

/* Scales down (never up) so that neither side is above maxW x maxH, keeping the proportion. */
static int fit_within(vcm_image *img, int maxW, int maxH)
{
    double k;
    if (img->rgba == NULL || maxW <= 0 || maxH <= 0) return 0;
    k = fmin(maxW / (double)img->w, maxH / (double)img->h);
    if (k >= 1) return 1;
    int w = (int)(img->w * k + 0.5), h = (int)(img->h * k + 0.5);
    return resize_to(img, w < 1 ? 1 : w, h < 1 ? 1 : h);
}

static int file_type(const char *p)
{
    unsigned char b[4] = { 0 };
    FILE *f = p ? fopen(p, "rb") : NULL;
    size_t n;
    if (f == NULL) return FT_NONE;
    n = fread(b, 1, 4, f);
    fclose(f);
    if (n >= 2 && b[0] == 'B' && b[1] == 'M') return FT_BMP;
    if (n >= 3 && b[0] == 0xFF && b[1] == 0xD8 && b[2] == 0xFF) return FT_JPG;
    if (n == 4 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G') return FT_PNG;
    if (n == 4 && ((b[0] == 'I' && b[1] == 'I' && b[2] == 42 && b[3] == 0) || (b[0] == 'M' && b[1] == 'M' && b[2] == 0 && b[3] == 42))) return FT_TIF;
    return FT_NONE;
}

/* The file type a destination name asks for, -1 when it is none that file_type knows. */
static int ext_type(const char *p)
{
    const char *e = strrchr(p, '.');
    if (e == NULL) return -1;
    if (strcasecmp(e, ".png") == 0) return FT_PNG;
    if (strcasecmp(e, ".bmp") == 0) return FT_BMP;
    if (strcasecmp(e, ".jpg") == 0 || strcasecmp(e, ".jpeg") == 0) return FT_JPG;
    return -1;
}

static int copy_file(const char *from, const char *to)
{
    char buf[65536];
    size_t n;
    int ok = 1;
    FILE *in = fopen(from, "rb"), *out;
    if (in == NULL) return 0;
    if ((out = fopen(to, "wb")) == NULL) { fclose(in); return 0; }
    while ((n = fread(buf, 1, sizeof buf, in)) > 0)
        if (fwrite(buf, 1, n, out) != n) { ok = 0; break; }
    if (ferror(in)) ok = 0;
    fclose(in);
    if (fclose(out) != 0) ok = 0;
    return ok;
}

/* Writes next to the destination first, so that a source that is also the destination survives a
 * failed write. */
static int save_as(vcm_image *img, const char *dest, int quality)
{
    size_t n = strlen(dest);
    char *tmp = (char *)malloc(n + 16);
    const char *name = strrchr(dest, '/'), *ext = strrchr(name ? name : dest, '.');
    int ok;
    if (tmp == NULL) return 0;
    /* the temporary name keeps the extension, which picks the format */
    snprintf(tmp, n + 16, "%.*s.vcmtmp%s", (int)(ext ? ext - dest : (ptrdiff_t)n), dest, ext ? ext : "");
    ok = nc_write_image(tmp, img->w, img->h, img->rgba, quality) && rename(tmp, dest) == 0;
    if (!ok) remove(tmp);
    free(tmp);
    return ok;
}

NC_EXPORT int64_t VCMPhoto_SetImage(const unsigned char *image, int bytesPerPixel, int w, int h, int fromDotNet)
{
    vcm_image *img = (vcm_image *)calloc(1, sizeof(vcm_image));
    if (img == NULL) return 0;
    if (image != NULL && w > 0 && h > 0)
    {
        /* from .NET the buffer is a 32-bit B,G,R,A bitmap, whatever bytesPerPixel says */
        int bpp = fromDotNet ? 4 : bytesPerPixel;
        unsigned char *r = (bpp >= 1 && bpp <= 4) ? (unsigned char *)malloc((size_t)w * h * 4) : NULL;
        if (r != NULL)
        {
            for (size_t i = 0; i < (size_t)w * h; i++)
            {
                const unsigned char *s = image + i * bpp;
                if (fromDotNet) { r[i * 4] = s[2]; r[i * 4 + 1] = s[1]; r[i * 4 + 2] = s[0]; r[i * 4 + 3] = s[3]; }
                else if (bpp >= 3) { r[i * 4] = s[0]; r[i * 4 + 1] = s[1]; r[i * 4 + 2] = s[2]; r[i * 4 + 3] = bpp == 4 ? s[3] : 255; }
                else { r[i * 4] = r[i * 4 + 1] = r[i * 4 + 2] = s[0]; r[i * 4 + 3] = bpp == 2 ? s[1] : 255; }
            }
            set_pixels(img, r, w, h);
        }
    }
    return (int64_t)(intptr_t)img;
}

NC_EXPORT void *VCMPhoto_GetImage(int64_t handle, int *bytesPerPixel, int *w, int *h, int toDotNet)
{
    vcm_image *img = from_handle(handle);
    if (img == NULL || img->rgba == NULL) return NULL;
    if (w) *w = img->w;
    if (h) *h = img->h;
    if (bytesPerPixel) *bytesPerPixel = 4;
    if (!toDotNet) return img->rgba;
    free(img->out);
    if ((img->out = (unsigned char *)malloc((size_t)img->w * img->h * 4)) == NULL) return NULL;
    for (size_t i = 0; i < (size_t)img->w * img->h; i++)
    {
        img->out[i * 4] = img->rgba[i * 4 + 2];
        img->out[i * 4 + 1] = img->rgba[i * 4 + 1];
        img->out[i * 4 + 2] = img->rgba[i * 4];
        img->out[i * 4 + 3] = img->rgba[i * 4 + 3];
    }
    return img->out;
}

/* The picture scaled to fit within w x h (proportion kept); w and h receive its size. */
NC_EXPORT int64_t VCMPhoto_GetResizedImageFromFile(const uint16_t *imagePath, int resizeMethod, int bytesPerPixel, int *w, int *h)
{
    int iw, ih;
    unsigned char *px = load_rgba(imagePath, &iw, &ih);
    vcm_image *img;
    (void)resizeMethod; (void)bytesPerPixel;
    if (px == NULL) return 0;
    if ((img = (vcm_image *)calloc(1, sizeof(vcm_image))) == NULL) { free(px); return 0; }
    set_pixels(img, px, iw, ih);
    if (*w > 0 && *h > 0)
    {
        double k = fmin(*w / (double)iw, *h / (double)ih);
        int nw = (int)(iw * k + 0.5), nh = (int)(ih * k + 0.5);
        resize_to(img, nw < 1 ? 1 : nw, nh < 1 ? 1 : nh);
    }
    *w = img->w;
    *h = img->h;
    return (int64_t)(intptr_t)img;
}

NC_EXPORT void VCMPhoto_GetImageDimensions(int64_t handle, int *w, int *h)
{
    vcm_image *img = from_handle(handle);
    *w = img ? img->w : 0;
    *h = img ? img->h : 0;
}

NC_EXPORT void VCMPhoto_ReleaseImage(int64_t handle)
{
    vcm_image *img = from_handle(handle);
    if (img == NULL) return;
    set_pixels(img, NULL, 0, 0);
    free(img);
}

NC_EXPORT void VCMPhoto_ApplyAutoTrim(int64_t handle, double prop, int autoTrimType, int autoTrimParam)
{
    vcm_image *img = from_handle(handle);
    (void)autoTrimParam;
    if (img) auto_trim(img, prop, autoTrimType, 0xFFFFFF);
}

/* left, right, top, bottom: the parts of the width and height (0..1) cut off at each side. */
NC_EXPORT void VCMPhoto_ApplyCrop(int64_t handle, double left, double right, double top, double bottom)
{
    vcm_image *img = from_handle(handle);
    if (img == NULL || img->rgba == NULL) return;
    int x = (int)(img->w * fmax(left, 0) + 0.5), y = (int)(img->h * fmax(top, 0) + 0.5);
    int w = img->w - x - (int)(img->w * fmax(right, 0) + 0.5), h = img->h - y - (int)(img->h * fmax(bottom, 0) + 0.5);
    if (x < img->w && y < img->h && w > 0 && h > 0) crop_to(img, x, y, w, h);
}

/* Makes the picture rectWidth x rectHeight pixels standing for a print of outputWidth x
 * outputHeight, with a border of the given width (in the print's unit) in color (a Windows
 * COLORREF, 0x00BBGGRR); the picture is trimmed into the inner area with autoTrimType. */
NC_EXPORT void VCMPhoto_ApplyBorder(int64_t handle, int rectWidth, int rectHeight, double outputWidth, double outputHeight,
                                    int autoTrimType, int autoTrimParam, double border, int64_t color)
{
    vcm_image *img = from_handle(handle);
    unsigned char *r;
    uint32_t rgb = (uint32_t)(((color & 0xFF) << 16) | (color & 0xFF00) | ((color >> 16) & 0xFF));
    (void)autoTrimParam;
    if (img == NULL || img->rgba == NULL || rectWidth <= 0 || rectHeight <= 0) return;
    int bx = outputWidth > 0 ? (int)(border * rectWidth / outputWidth + 0.5) : 0;
    int by = outputHeight > 0 ? (int)(border * rectHeight / outputHeight + 0.5) : 0;
    int iw = rectWidth - 2 * bx, ih = rectHeight - 2 * by;
    if (iw < 1 || ih < 1 || (r = filled(rectWidth, rectHeight, rgb)) == NULL) return;
    auto_trim(img, ih / (double)iw, autoTrimType, rgb);
    if (autoTrimType == TRIM_CUT || autoTrimType == TRIM_PAD || autoTrimType == TRIM_STRETCH) resize_to(img, iw, ih);
    else fit_within(img, iw, ih);
    paste(r, rectWidth, rectHeight, img->rgba, img->w, img->h, (rectWidth - img->w) / 2, (rectHeight - img->h) / 2);
    set_pixels(img, r, rectWidth, rectHeight);
}

/* The picture cut to fill rectWidth x rectHeight (a white one if there is none); the frame itself
 * is not drawn (see the top of the file). */
NC_EXPORT int VCMPhoto_ApplyFrame(int64_t handle, int rectWidth, int rectHeight, const uint16_t *frameName,
                                  const uint16_t *baseFolder, int method, int reloadFrame)
{
    vcm_image *img = from_handle(handle);
    (void)frameName; (void)baseFolder; (void)method; (void)reloadFrame;
    if (img == NULL || rectWidth <= 0 || rectHeight <= 0) return 0;
    if (img->rgba == NULL)
    {
        set_pixels(img, filled(rectWidth, rectHeight, 0xFFFFFF), rectWidth, rectHeight);
        return img->rgba != NULL;
    }
    auto_trim(img, rectHeight / (double)rectWidth, TRIM_CUT, 0);
    return resize_to(img, rectWidth, rectHeight);
}

/* Degrees clockwise, a multiple of 90. */
NC_EXPORT int VCMPhoto_ApplyRotate(int64_t handle, int degrees)
{
    vcm_image *img = from_handle(handle);
    int d = ((degrees % 360) + 360) % 360, w, h;
    unsigned char *r;
    if (img == NULL || img->rgba == NULL || d % 90 != 0) return 0;
    if (d == 0) return 1;
    w = d == 180 ? img->w : img->h;
    h = d == 180 ? img->h : img->w;
    if ((r = (unsigned char *)malloc((size_t)w * h * 4)) == NULL) return 0;
    for (int y = 0; y < img->h; y++)
        for (int x = 0; x < img->w; x++)
        {
            int nx = d == 90 ? img->h - 1 - y : d == 180 ? img->w - 1 - x : y;
            int ny = d == 90 ? x : d == 180 ? img->h - 1 - y : img->w - 1 - x;
            memcpy(r + ((size_t)ny * w + nx) * 4, img->rgba + ((size_t)y * img->w + x) * 4, 4);
        }
    set_pixels(img, r, w, h);
    return 1;
}

/* A rectWidth x rectHeight white page with the picture (the handle's, or else pictureFileName's)
 * fitted in its centre; the template's own elements are not drawn (see the top of the file). */
NC_EXPORT int VCMPhoto_ApplyTemplate(int64_t handle, int rectWidth, int rectHeight, const uint16_t *templateFileName,
                                     const uint16_t *pictureFileName, const uint16_t *fileComment, const uint16_t *orderComment,
                                     const uint16_t *framesBaseFolder, const uint16_t *effectsBaseFolder,
                                     const uint16_t *backgroundsBaseFolder, const uint16_t *maskFolder,
                                     const uint16_t *clipartFolder, int outputType)
{
    vcm_image *img = from_handle(handle);
    unsigned char *page;
    (void)templateFileName; (void)fileComment; (void)orderComment; (void)framesBaseFolder; (void)effectsBaseFolder;
    (void)backgroundsBaseFolder; (void)maskFolder; (void)clipartFolder; (void)outputType;
    if (img == NULL || rectWidth <= 0 || rectHeight <= 0 || (page = filled(rectWidth, rectHeight, 0xFFFFFF)) == NULL) return 0;
    if (img->rgba == NULL)
    {
        int w, h;
        unsigned char *px = load_rgba(pictureFileName, &w, &h);
        if (px != NULL) set_pixels(img, px, w, h);
    }
    if (img->rgba != NULL)
    {
        double k = fmin(rectWidth / (double)img->w, rectHeight / (double)img->h);
        int w = (int)(img->w * k + 0.5), h = (int)(img->h * k + 0.5);
        if (resize_to(img, w < 1 ? 1 : w, h < 1 ? 1 : h))
            paste(page, rectWidth, rectHeight, img->rgba, img->w, img->h, (rectWidth - img->w) / 2, (rectHeight - img->h) / 2);
    }
    set_pixels(img, page, rectWidth, rectHeight);
    return 1;
}

NC_EXPORT int VCMPhoto_ResizeImage(int64_t handle, int width, int height)
{
    vcm_image *img = from_handle(handle);
    return img != NULL && resize_to(img, width, height);
}

/* compression: the JPEG quality (1..100). */
NC_EXPORT int VCMPhoto_SaveImage(int64_t handle, const uint16_t *destPath, int compression)
{
    vcm_image *img = from_handle(handle);
    char *p = nc_utf8(destPath);
    int ok = img != NULL && img->rgba != NULL && p != NULL && save_as(img, p, compression);
    free(p);
    return ok;
}

/* A copy of sourcePath at destPath (which may be the same file) whose long side is at most
 * longSidePixelNum; a picture already that small is left as it is (copied when destPath is
 * another file of the same format). */
NC_EXPORT int VCMPhoto_CreateLowResFile(const uint16_t *sourcePath, const uint16_t *destPath, int longSidePixelNum,
                                        int compression, int maintainExifData, int DPI)
{
    char *src = nc_utf8(sourcePath), *dest = nc_utf8(destPath);
    int ok = 0, w, h, n;
    (void)maintainExifData; (void)DPI;
    if (src != NULL && dest != NULL && longSidePixelNum > 0 && stbi_info(src, &w, &h, &n))
    {
        int same = strcmp(src, dest) == 0;
        if (w <= longSidePixelNum && h <= longSidePixelNum && (same || file_type(src) == ext_type(dest)))
            ok = same || copy_file(src, dest);
        else
        {
            vcm_image img = { 0 };
            unsigned char *px = load_rgba(sourcePath, &w, &h);
            if (px != NULL)
            {
                set_pixels(&img, px, w, h);
                ok = fit_within(&img, longSidePixelNum, longSidePixelNum) && save_as(&img, dest, compression);
                set_pixels(&img, NULL, 0, 0);
            }
        }
    }
    free(src);
    free(dest);
    return ok;
}

/* bytesPerPixel receives the number of colour channels in the file. */
NC_EXPORT int VCMPhoto_GetImageFileDimensions(const uint16_t *sourcePath, int *bytesPerPixel, int *w, int *h)
{
    char *p = nc_utf8(sourcePath);
    int x = 0, y = 0, n = 0;
    int ok = p != NULL && stbi_info(p, &x, &y, &n);
    free(p);
    *w = ok ? x : 0;
    *h = ok ? y : 0;
    if (ok) *bytesPerPixel = n;
    return ok;
}

/* The picture scaled down to at most THUMBNAIL_SIDE pixels on its long side. */
NC_EXPORT int64_t VCMPhoto_GetImageFileThumbnail(const uint16_t *imagePath, int *byteDepth, int *w, int *h)
{
    int tw = THUMBNAIL_SIDE, th = THUMBNAIL_SIDE, iw, ih;
    char *p = nc_utf8(imagePath);
    int ok = p != NULL && stbi_info(p, &iw, &ih, byteDepth);
    free(p);
    if (!ok) return 0;
    if (iw <= tw && ih <= th) { tw = iw; th = ih; }
    int64_t handle = VCMPhoto_GetResizedImageFromFile(imagePath, 0, 4, &tw, &th);
    if (handle != 0) { *w = tw; *h = th; *byteDepth = 4; }
    return handle;
}

NC_EXPORT int VCMPhoto_GetImageFileType(const uint16_t *imagePath)
{
    char *p = nc_utf8(imagePath);
    int t = file_type(p);
    free(p);
    return t;
}

/* A name is valid when it is well-formed UTF-16 and the file it names can be opened. */
NC_EXPORT int VCMPhoto_ValidateFileName(const uint16_t *fileName)
{
    char *p = nc_utf8(fileName);
    FILE *f = (p != NULL && *p) ? fopen(p, "rb") : NULL;
    free(p);
    if (f == NULL) return 0;
    fclose(f);
    return 1;
}
