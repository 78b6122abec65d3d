/* Stand-in for Windows' gdi32.dll: no device contexts or GDI objects exist here; the screen reports 96 dpi. */
#include <stdint.h>

#define LOGPIXELSX 88
#define LOGPIXELSY 90

intptr_t CreateSolidBrush(uint32_t crColor) { return 0; }
intptr_t CreateCompatibleDC(intptr_t hdc) { return 0; }
intptr_t CreateCompatibleBitmap(intptr_t hdc, int32_t cx, int32_t cy) { return 0; }
intptr_t SelectObject(intptr_t hdc, intptr_t h) { return 0; }
int32_t DeleteObject(intptr_t ho) { return 0; }
int32_t DeleteDC(intptr_t hdc) { return 0; }
/* 0 = ERROR */
int32_t ExcludeClipRect(intptr_t hdc, int32_t left, int32_t top, int32_t right, int32_t bottom) { return 0; }
int32_t SelectClipRgn(intptr_t hdc, intptr_t hrgn) { return 0; }

int32_t GetDeviceCaps(intptr_t hdc, int32_t index)
{
	return index == LOGPIXELSX || index == LOGPIXELSY ? 96 : 0;
}
