/* Stand-in for Windows' ole32.dll: there is no running object table here, so no moniker or table is handed out. */
#include <stdint.h>
#include <stddef.h>

#define E_NOTIMPL ((int32_t)0x80004001)

int32_t CreateItemMoniker(const uint16_t *lpszDelim, const uint16_t *lpszItem, void **ppmk)
{
	if (ppmk != NULL)
		*ppmk = NULL;
	return E_NOTIMPL;
}

int32_t GetRunningObjectTable(int32_t reserved, void **pprot)
{
	if (pprot != NULL)
		*pprot = NULL;
	return E_NOTIMPL;
}
