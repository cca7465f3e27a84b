/*
 * Stands in for TemplateDll.dll, the native page renderer the editor P/Invokes (TelbeLia/Utilities/
 * TemplateBulder.cs, called from TemplateMakerUtils, MainForm.Main, PaintUtils, DefineAlbumTypeDLG.Finish).
 * A plain stand-in that lets the code run: it renders nothing. Each entry point returns the neutral
 * success value its callers expect; a page sample the renderer would draw is written as a blank
 * white page of the page's size, and only where no sample file exists yet. Built as
 * libTemplateDll.so; App.config maps the DLL name to it. Strings arrive as UTF-16 (CharSet.Unicode),
 * a handle is a C# long, bool is a 4-byte int.
 */
#include "native_common.h"

/* The text control library needs no set-up here. */
NC_EXPORT int TextCtrlInitialize(void) { return 1; }
NC_EXPORT int TextCtrlDestroy(void) { return 1; }

/* The sample texts the renderer would print on a page: nothing is printed. */
NC_EXPORT void InitOrderSampleText(const uint16_t *orderNumber, const uint16_t *orderComment, const uint16_t *orderImgComment)
{
    (void)orderNumber; (void)orderComment; (void)orderImgComment;
}

/* Declared with 5 and with 9 strings (DllInitTemplate, DllInitTemplate2); none is read. Returns a
 * non-zero template handle. */
NC_EXPORT int64_t InitTemplate(const uint16_t *frameFolder, const uint16_t *packageFolder, const uint16_t *specialFolder,
                               const uint16_t *compositeFolder, const uint16_t *effectsFolder)
{
    (void)frameFolder; (void)packageFolder; (void)specialFolder; (void)compositeFolder; (void)effectsFolder;
    return 1;
}

NC_EXPORT void ReleaseTemplate(int64_t packageHandle) { (void)packageHandle; }

NC_EXPORT void FullBleedSetting(int64_t packageHandle, int applyFullBleed, int includeInResult, double size)
{
    (void)packageHandle; (void)applyFullBleed; (void)includeInResult; (void)size;
}

NC_EXPORT int64_t SetAlbumImageFolder(int64_t albumPageHandle, const uint16_t *picturesFolder)
{
    (void)albumPageHandle; (void)picturesFolder;
    return 0;
}

/* Non-zero: the text fits its box and needs no print warning. */
NC_EXPORT int CheckRTFTextForPrint(const uint16_t *rtf, double width, double height)
{
    (void)rtf; (void)width; (void)height;
    return 1;
}

/* Draws nothing (the lab's album type wizard ignores the result). */
NC_EXPORT void CreateAlbumPage(int64_t packageHandle, const uint16_t *imageFile, const uint16_t *outputFolder,
                               const uint16_t *templatePath, int dpi, int maxSide, int buildMask)
{
    (void)packageHandle; (void)imageFile; (void)outputFolder; (void)templatePath; (void)dpi; (void)maxSide; (void)buildMask;
}

/* The value of "name = number" in the template text (UTF-16, size bytes), or 0. */
static double template_value(const uint16_t *text, int chars, const char *name)
{
    size_t len = strlen(name);
    for (int i = 0; i + (int)len < chars; i++)
    {
        size_t k = 0;
        while (k < len && text[i + k] == (unsigned char)name[k]) k++;
        int j = i + (int)len;
        if (k < len || (i > 0 && text[i - 1] != '\n') || (text[j] != ' ' && text[j] != '=')) continue;
        while (j < chars && (text[j] == ' ' || text[j] == '=')) j++;
        double v = 0, scale = 0;
        for (; j < chars && ((text[j] >= '0' && text[j] <= '9') || text[j] == '.'); j++)
        {
            if (text[j] == '.') scale = 1;
            else { v = v * 10 + (text[j] - '0'); scale *= 10; }
        }
        return scale > 1 ? v / scale : v;
    }
    return 0;
}

/* Renders the page of templateMem into sampleFileName: here a blank white page of the template's
 * size (SIZE_X x SIZE_Y cm at dpi), written only when that file does not exist yet. */
NC_EXPORT int CreateAlbumPage5(int64_t templateHandle, const uint16_t *imageFile, const uint16_t *sampleFileName,
                               const uint16_t *outputFolder, const unsigned char *templateMem, int size, int dpi, int buildMask)
{
    char *path = nc_utf8(sampleFileName);
    FILE *f;
    (void)templateHandle; (void)imageFile; (void)outputFolder; (void)buildMask;
    if (path == NULL || *path == 0) { free(path); return 1; }
    if ((f = fopen(path, "rb")) != NULL) fclose(f);
    else
    {
        /* the managed side hands UTF-16 text as bytes; copied to be sure of its alignment */
        int chars = templateMem != NULL && size > 0 ? size / 2 : 0;
        uint16_t *text = (uint16_t *)malloc((size_t)chars * 2 + 2);
        double cmW = 0, cmH = 0;
        if (text != NULL)
        {
            memcpy(text, templateMem, (size_t)chars * 2);
            cmW = template_value(text, chars, "SIZE_X");
            cmH = template_value(text, chars, "SIZE_Y");
            free(text);
        }
        int w = (int)(cmW / 2.54 * dpi + 0.5), h = (int)(cmH / 2.54 * dpi + 0.5);
        if (w < 1 || h < 1 || w > 8000 || h > 8000) { w = 200; h = 200; }
        unsigned char *px = (unsigned char *)malloc((size_t)w * h * 4);
        if (px != NULL)
        {
            memset(px, 255, (size_t)w * h * 4);
            nc_write_image(path, w, h, px, 90);
            free(px);
        }
    }
    free(path);
    return 1;
}

/* Renders the page of templateMem into a pixel buffer (4 bytes a pixel) and gives its size in w, h:
 * here a blank white page of the template's size (SIZE_X x SIZE_Y cm at dpi). The buffer stays
 * valid until the next call; the caller copies it at once. */
NC_EXPORT unsigned char *CreateAlbumPage4(int64_t templateHandle, const uint16_t *imageFile, const uint16_t *templatePath,
                                          const unsigned char *templateMem, int size, int dpi, int layoutWidth,
                                          int layoutHeight, int buildMask, int *w, int *h)
{
    static unsigned char *page = NULL;
    int chars = templateMem != NULL && size > 0 ? size / 2 : 0;
    uint16_t *text = (uint16_t *)malloc((size_t)chars * 2 + 2);
    double cmW = 0, cmH = 0;
    (void)templateHandle; (void)imageFile; (void)templatePath; (void)layoutWidth; (void)layoutHeight; (void)buildMask;
    if (text != NULL)
    {
        memcpy(text, templateMem, (size_t)chars * 2);
        cmW = template_value(text, chars, "SIZE_X");
        cmH = template_value(text, chars, "SIZE_Y");
        free(text);
    }
    *w = (int)(cmW / 2.54 * dpi + 0.5);
    *h = (int)(cmH / 2.54 * dpi + 0.5);
    if (*w < 1 || *h < 1 || *w > 8000 || *h > 8000) { *w = 200; *h = 200; }
    free(page);
    if ((page = (unsigned char *)malloc((size_t)*w * *h * 4)) != NULL)
        memset(page, 255, (size_t)*w * *h * 4);
    return page;
}
