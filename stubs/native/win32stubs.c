/*
 * Stands in for the few Windows system DLL entry points (kernel32, user32) that the editor's jobs
 * reach under Mono on Linux, where those DLLs do not exist. Built as libwin32stubs.so; App.config
 * maps the DLL names to it. Only these entry points are here: a call to any other one of those DLLs
 * still fails with EntryPointNotFoundException, which is what the managed fallbacks of the editor
 * (PaintUtils' GDI drawing, BitmapCursor's icons, RichTextBoxEx's paragraph format) test for.
 */
#include <stdint.h>

#define EXPORT __attribute__((visibility("default")))

/* kernel32 MulDiv: number * numerator / denominator with a 64-bit product, rounded half away from
 * zero; -1 when the denominator is 0 or the result does not fit an int (the font size helpers of
 * ElementPaint and UIUtil). */
EXPORT int MulDiv(int number, int numerator, int denominator)
{
    int64_t p, q;
    if (denominator == 0) return -1;
    p = (int64_t)number * numerator;
    q = ((p < 0) != (denominator < 0) ? p - denominator / 2 : p + denominator / 2) / denominator;
    return (q > INT32_MAX || q < INT32_MIN) ? -1 : (int)q;
}

/* user32 SetWindowsHookEx: there are no Windows hooks here, so none is installed and 0 (no hook) is
 * returned, as Windows does when it cannot install one. The pop-up forms of the order wizard
 * (SelectConverFrm, SelectSelfDeliveryFrm, SelectShipmentMethodFrm, SelectShipmentFrm) then keep
 * m_hHook at 0 and never unhook; their mouse hook procedure is never called. */
EXPORT int SetWindowsHookEx(int idHook, void *lpfn, void *hInstance, int threadId)
{
    (void)idHook; (void)lpfn; (void)hInstance; (void)threadId;
    return 0;
}
