/*
 * Shared by the native stand-ins in this folder (libVCMPhotoLib.so, libTemplateDll.so): the
 * editor declares their entry points with CharSet.Unicode, so every string arrives as UTF-16;
 * file names are turned into UTF-8 for the C library. Image files are written with Debian's
 * header-only stb_image_write (package libstb-dev), compiled in, so the .so needs nothing else.
 */
#ifndef NATIVE_COMMON_H
#define NATIVE_COMMON_H

#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define STB_IMAGE_WRITE_STATIC
#define STB_IMAGE_WRITE_IMPLEMENTATION
#include <stb/stb_image_write.h>

#define NC_EXPORT __attribute__((visibility("default")))

/* UTF-16 (as marshalled for CharSet.Unicode) to a malloc'd UTF-8 string, a backslash becoming a
 * slash (every such string is a file name); NULL for a NULL string or an unpaired surrogate. */
static char *nc_utf8(const uint16_t *s)
{
    size_t n = 0, o = 0;
    char *r;
    if (s == NULL) return NULL;
    while (s[n]) n++;
    if ((r = (char *)malloc(n * 3 + 1)) == NULL) return NULL;
    for (size_t i = 0; i < n; i++)
    {
        uint32_t c = s[i];
        if (c == '\\') c = '/'; /* the Windows path separator the callers write */
        if (c >= 0xD800 && c <= 0xDBFF)
        {
            if (i + 1 >= n || s[i + 1] < 0xDC00 || s[i + 1] > 0xDFFF) { free(r); return NULL; }
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        }
        else if (c >= 0xDC00 && c <= 0xDFFF) { free(r); return NULL; }
        if (c < 0x80) r[o++] = (char)c;
        else if (c < 0x800) { r[o++] = (char)(0xC0 | (c >> 6)); r[o++] = (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { r[o++] = (char)(0xE0 | (c >> 12)); r[o++] = (char)(0x80 | ((c >> 6) & 0x3F)); r[o++] = (char)(0x80 | (c & 0x3F)); }
        else { r[o++] = (char)(0xF0 | (c >> 18)); r[o++] = (char)(0x80 | ((c >> 12) & 0x3F)); r[o++] = (char)(0x80 | ((c >> 6) & 0x3F)); r[o++] = (char)(0x80 | (c & 0x3F)); }
    }
    r[o] = 0;
    return r;
}

/* Writes 8-bit RGBA pixels to path in the format its extension names (.png, .bmp, .tga, else
 * JPEG with the given quality); JPEG and BMP drop the alpha channel. Returns non-zero on success. */
static int nc_write_image(const char *path, int w, int h, const unsigned char *rgba, int quality)
{
    const char *name = strrchr(path, '/'), *ext = strrchr(name ? name : path, '.');
    int ok;
    if (ext != NULL && strcasecmp(ext, ".png") == 0) return stbi_write_png(path, w, h, 4, rgba, w * 4);
    if (ext != NULL && strcasecmp(ext, ".tga") == 0) return stbi_write_tga(path, w, h, 4, rgba);
    unsigned char *rgb = (unsigned char *)malloc((size_t)w * h * 3);
    if (rgb == NULL) return 0;
    for (size_t i = 0; i < (size_t)w * h; i++) memcpy(rgb + i * 3, rgba + i * 4, 3);
    if (quality < 1) quality = 1;
    if (quality > 100) quality = 100;
    if (ext != NULL && strcasecmp(ext, ".bmp") == 0) ok = stbi_write_bmp(path, w, h, 3, rgb);
    else ok = stbi_write_jpg(path, w, h, 3, rgb, quality);
    free(rgb);
    return ok;
}

#endif
