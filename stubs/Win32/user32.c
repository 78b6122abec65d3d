/* Stand-in for Windows' user32.dll: it knows no native windows (handles 0, window queries false or empty),
   gives each registered message name its own id and installs no hook.
   Names without a W/A suffix are the ANSI form: Mono looks them up first for CharSet.Auto and Ansi. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <pthread.h>

typedef struct { int32_t left, top, right, bottom; } RECT;

/* ---- registered window messages: one id per name (case-insensitive, as atoms), from 0xC000 up ---- */

static pthread_mutex_t messages_lock = PTHREAD_MUTEX_INITIALIZER;
static char **message_names;
static uint32_t message_count;

static uint32_t register_message(const char *name)
{
	uint32_t i, id = 0;
	if (name == NULL || *name == 0)
		return 0;
	pthread_mutex_lock(&messages_lock);
	for (i = 0; i < message_count && id == 0; i++)
		if (strcasecmp(message_names[i], name) == 0)
			id = 0xC000 + i;
	if (id == 0 && message_count < 0x4000) {
		char **names = realloc(message_names, (message_count + 1) * sizeof(char *));
		if (names != NULL) {
			message_names = names;
			message_names[message_count] = strdup(name);
			id = 0xC000 + message_count++;
		}
	}
	pthread_mutex_unlock(&messages_lock);
	return id;
}

uint32_t RegisterWindowMessageA(const char *lpString) { return register_message(lpString); }
uint32_t RegisterWindowMessage(const char *lpString) { return register_message(lpString); }

/* UTF-16 to UTF-8, so that both forms share one table */
uint32_t RegisterWindowMessageW(const uint16_t *lpString)
{
	size_t n = 0, i, j = 0;
	char *s;
	uint32_t id;
	if (lpString == NULL)
		return 0;
	while (lpString[n])
		n++;
	s = malloc(n * 3 + 1);
	if (s == NULL)
		return 0;
	for (i = 0; i < n; i++) {
		uint32_t c = lpString[i];
		if (c >= 0xD800 && c < 0xDC00 && lpString[i + 1] >= 0xDC00 && lpString[i + 1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (lpString[++i] - 0xDC00);
		if (c < 0x80)
			s[j++] = c;
		else if (c < 0x800) {
			s[j++] = 0xC0 | c >> 6;
			s[j++] = 0x80 | (c & 0x3F);
		} else if (c < 0x10000) {
			s[j++] = 0xE0 | c >> 12;
			s[j++] = 0x80 | (c >> 6 & 0x3F);
			s[j++] = 0x80 | (c & 0x3F);
		} else {
			s[j++] = 0xF0 | c >> 18;
			s[j++] = 0x80 | (c >> 12 & 0x3F);
			s[j++] = 0x80 | (c >> 6 & 0x3F);
			s[j++] = 0x80 | (c & 0x3F);
		}
	}
	s[j] = 0;
	id = register_message(s);
	free(s);
	return id;
}

/* ---- messages: no window receives them ---- */

int32_t PostMessage(intptr_t hWnd, int32_t Msg, intptr_t wParam, intptr_t lParam) { return 0; }
int32_t PostMessageA(intptr_t hWnd, int32_t Msg, intptr_t wParam, intptr_t lParam) { return 0; }
int32_t PostMessageW(intptr_t hWnd, int32_t Msg, intptr_t wParam, intptr_t lParam) { return 0; }
intptr_t SendMessage(intptr_t hWnd, int32_t Msg, intptr_t wParam, intptr_t lParam) { return 0; }
intptr_t SendMessageA(intptr_t hWnd, int32_t Msg, intptr_t wParam, intptr_t lParam) { return 0; }
intptr_t SendMessageW(intptr_t hWnd, int32_t Msg, intptr_t wParam, intptr_t lParam) { return 0; }

typedef intptr_t (*WNDPROC)(intptr_t hWnd, uint32_t Msg, intptr_t wParam, intptr_t lParam);

/* calls the procedure it is given, as Windows does; there is none to call when it is 0 */
static intptr_t call_window_proc(intptr_t lpPrevWndFunc, intptr_t hWnd, uint32_t Msg, intptr_t wParam, intptr_t lParam)
{
	return lpPrevWndFunc != 0 ? ((WNDPROC)lpPrevWndFunc)(hWnd, Msg, wParam, lParam) : 0;
}

intptr_t CallWindowProc(intptr_t p, intptr_t hWnd, uint32_t Msg, intptr_t wParam, intptr_t lParam) { return call_window_proc(p, hWnd, Msg, wParam, lParam); }
intptr_t CallWindowProcA(intptr_t p, intptr_t hWnd, uint32_t Msg, intptr_t wParam, intptr_t lParam) { return call_window_proc(p, hWnd, Msg, wParam, lParam); }
intptr_t CallWindowProcW(intptr_t p, intptr_t hWnd, uint32_t Msg, intptr_t wParam, intptr_t lParam) { return call_window_proc(p, hWnd, Msg, wParam, lParam); }

/* ---- window queries: no window exists ---- */

int32_t IsWindow(intptr_t hWnd) { return 0; }
int32_t IsWindowVisible(intptr_t hWnd) { return 0; }
int32_t IsWindowEnabled(intptr_t hWnd) { return 0; }
int32_t IsWindowUnicode(intptr_t hWnd) { return 0; }
int32_t EnableWindow(intptr_t hWnd, int32_t bEnable) { return 0; }
int32_t ShowWindow(intptr_t hWnd, int32_t nCmdShow) { return 0; }
int32_t UpdateWindow(intptr_t hWnd) { return 0; }
int32_t MoveWindow(intptr_t hWnd, int32_t x, int32_t y, int32_t w, int32_t h, int32_t bRepaint) { return 0; }
int32_t SetWindowPos(intptr_t hWnd, intptr_t hWndInsertAfter, int32_t X, int32_t Y, int32_t cx, int32_t cy, uint32_t uFlags) { return 0; }
int32_t LockWindowUpdate(intptr_t hWndLock) { return 0; }
int32_t UpdateLayeredWindow(intptr_t hwnd, intptr_t hdcDst, void *pptDst, void *psize, intptr_t hdcSrc, void *pptSrc, int32_t crKey, void *pblend, int32_t dwFlags) { return 0; }
int32_t MapWindowPoints(intptr_t hWndFrom, intptr_t hWndTo, void *lpPoints, int32_t cPoints) { return 0; }

intptr_t GetActiveWindow(void) { return 0; }
intptr_t SetActiveWindow(intptr_t hWnd) { return 0; }
intptr_t GetForegroundWindow(void) { return 0; }
int32_t SetForegroundWindow(intptr_t hWnd) { return 0; }
intptr_t GetFocus(void) { return 0; }
intptr_t SetFocus(intptr_t hWnd) { return 0; }
intptr_t GetDesktopWindow(void) { return 0; }
intptr_t GetParent(intptr_t hWnd) { return 0; }
intptr_t GetAncestor(intptr_t hWnd, int32_t gaFlags) { return 0; }
intptr_t SetCursor(intptr_t hCursor) { return 0; }
intptr_t LoadCursor(intptr_t hInstance, intptr_t lpCursorName) { return 0; }
intptr_t LoadCursorA(intptr_t hInstance, intptr_t lpCursorName) { return 0; }
intptr_t LoadCursorW(intptr_t hInstance, intptr_t lpCursorName) { return 0; }

intptr_t FindWindowEx(intptr_t hWndParent, intptr_t hWndChildAfter, const char *lpszClass, const char *lpszWindow) { return 0; }
intptr_t FindWindowExA(intptr_t hWndParent, intptr_t hWndChildAfter, const char *lpszClass, const char *lpszWindow) { return 0; }
intptr_t FindWindowExW(intptr_t hWndParent, intptr_t hWndChildAfter, const uint16_t *lpszClass, const uint16_t *lpszWindow) { return 0; }

/* the callback is never called: there are no windows to enumerate */
int32_t EnumWindows(void *lpEnumFunc, intptr_t lParam) { return 1; }
int32_t EnumChildWindows(intptr_t hWndParent, void *lpEnumFunc, intptr_t lParam) { return 1; }

uint32_t GetWindowThreadProcessId(intptr_t hWnd, uint32_t *lpdwProcessId)
{
	if (lpdwProcessId != NULL)
		*lpdwProcessId = 0;
	return 0;
}

static int32_t empty_text_a(char *s, int32_t n)
{
	if (s != NULL && n > 0)
		s[0] = 0;
	return 0;
}

static int32_t empty_text_w(uint16_t *s, int32_t n)
{
	if (s != NULL && n > 0)
		s[0] = 0;
	return 0;
}

int32_t GetClassName(intptr_t hWnd, char *lpClassName, int32_t nMaxCount) { return empty_text_a(lpClassName, nMaxCount); }
int32_t GetClassNameA(intptr_t hWnd, char *lpClassName, int32_t nMaxCount) { return empty_text_a(lpClassName, nMaxCount); }
int32_t GetClassNameW(intptr_t hWnd, uint16_t *lpClassName, int32_t nMaxCount) { return empty_text_w(lpClassName, nMaxCount); }
int32_t GetWindowText(intptr_t hWnd, char *lpString, int32_t nMaxCount) { return empty_text_a(lpString, nMaxCount); }
int32_t GetWindowTextA(intptr_t hWnd, char *lpString, int32_t nMaxCount) { return empty_text_a(lpString, nMaxCount); }
int32_t GetWindowTextW(intptr_t hWnd, uint16_t *lpString, int32_t nMaxCount) { return empty_text_w(lpString, nMaxCount); }
int32_t GetWindowTextLength(intptr_t hWnd) { return 0; }
int32_t GetWindowTextLengthA(intptr_t hWnd) { return 0; }
int32_t GetWindowTextLengthW(intptr_t hWnd) { return 0; }

int32_t GetWindowRect(intptr_t hWnd, RECT *lpRect)
{
	if (lpRect != NULL)
		memset(lpRect, 0, sizeof(RECT));
	return 0;
}

/* the caller has set cbSize; nothing else is known */
int32_t GetWindowInfo(intptr_t hWnd, void *pwi) { return 0; }

/* ---- window and class longs: nothing is stored ---- */

intptr_t GetWindowLongA(intptr_t hWnd, int32_t nIndex) { return 0; }
intptr_t GetWindowLongW(intptr_t hWnd, int32_t nIndex) { return 0; }
intptr_t GetWindowLongPtrA(intptr_t hWnd, int32_t nIndex) { return 0; }
intptr_t GetWindowLongPtrW(intptr_t hWnd, int32_t nIndex) { return 0; }
intptr_t SetWindowLongA(intptr_t hWnd, int32_t nIndex, intptr_t dwNewLong) { return 0; }
intptr_t SetWindowLongW(intptr_t hWnd, int32_t nIndex, intptr_t dwNewLong) { return 0; }
intptr_t SetWindowLongPtrA(intptr_t hWnd, int32_t nIndex, intptr_t dwNewLong) { return 0; }
intptr_t SetWindowLongPtrW(intptr_t hWnd, int32_t nIndex, intptr_t dwNewLong) { return 0; }
uint32_t SetClassLong(intptr_t hWnd, int32_t nIndex, uint32_t dwNewLong) { return 0; }
uint32_t SetClassLongA(intptr_t hWnd, int32_t nIndex, uint32_t dwNewLong) { return 0; }
uint32_t SetClassLongW(intptr_t hWnd, int32_t nIndex, uint32_t dwNewLong) { return 0; }
intptr_t SetClassLongPtr(intptr_t hWnd, int32_t nIndex, intptr_t dwNewLong) { return 0; }
intptr_t SetClassLongPtrA(intptr_t hWnd, int32_t nIndex, intptr_t dwNewLong) { return 0; }
intptr_t SetClassLongPtrW(intptr_t hWnd, int32_t nIndex, intptr_t dwNewLong) { return 0; }

/* ---- hooks: none is installed ---- */

intptr_t SetWindowsHookEx(int32_t idHook, void *lpfn, intptr_t hMod, uint32_t dwThreadId) { return 0; }
intptr_t SetWindowsHookExA(int32_t idHook, void *lpfn, intptr_t hMod, uint32_t dwThreadId) { return 0; }
intptr_t SetWindowsHookExW(int32_t idHook, void *lpfn, intptr_t hMod, uint32_t dwThreadId) { return 0; }
int32_t UnhookWindowsHookEx(intptr_t hhk) { return 1; }
intptr_t CallNextHookEx(intptr_t hhk, int32_t nCode, intptr_t wParam, intptr_t lParam) { return 0; }

/* ---- device contexts, metrics and monitors: no screen is known ---- */

intptr_t GetDC(intptr_t hWnd) { return 0; }
intptr_t GetWindowDC(intptr_t hWnd) { return 0; }
int32_t ReleaseDC(intptr_t hWnd, intptr_t hDC) { return 0; }
int32_t GetSystemMetrics(int32_t smIndex) { return 0; }
intptr_t MonitorFromWindow(intptr_t hwnd, uint32_t dwFlags) { return 0; }
intptr_t MonitorFromRect(const RECT *lprc, uint32_t dwFlags) { return 0; }
int32_t GetMonitorInfo(intptr_t hMonitor, void *lpmi) { return 0; }
int32_t GetMonitorInfoA(intptr_t hMonitor, void *lpmi) { return 0; }
int32_t GetMonitorInfoW(intptr_t hMonitor, void *lpmi) { return 0; }
/* no monitor to report: the callback is never called */
int32_t EnumDisplayMonitors(intptr_t hdc, const RECT *lprcClip, void *lpfnEnum, intptr_t dwData) { return 1; }

/* ---- rectangles: plain arithmetic ---- */

int32_t OffsetRect(RECT *lprc, int32_t dx, int32_t dy)
{
	if (lprc == NULL)
		return 0;
	lprc->left += dx;
	lprc->right += dx;
	lprc->top += dy;
	lprc->bottom += dy;
	return 1;
}

int32_t InflateRect(RECT *lprc, int32_t dx, int32_t dy)
{
	if (lprc == NULL)
		return 0;
	lprc->left -= dx;
	lprc->right += dx;
	lprc->top -= dy;
	lprc->bottom += dy;
	return 1;
}
