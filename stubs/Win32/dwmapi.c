/* Stand-in for Windows' dwmapi.dll: there is no desktop window manager and no native window, so attributes can't be set. */
#include <stdint.h>

/* HRESULT_FROM_WIN32(ERROR_INVALID_WINDOW_HANDLE) */
#define E_INVALID_WINDOW_HANDLE ((int32_t)0x80070578)

int32_t DwmSetWindowAttribute(intptr_t hwnd, int32_t dwAttribute, const void *pvAttribute, int32_t cbAttribute) { return E_INVALID_WINDOW_HANDLE; }
