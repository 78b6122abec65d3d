/* Stand-in for Windows' advapi32.dll: there is no native registry behind it, so every key is "not found". */
#include <stdint.h>
#include <stddef.h>

#define ERROR_FILE_NOT_FOUND 2

static int32_t open_key(intptr_t *phkResult)
{
	if (phkResult != NULL)
		*phkResult = 0;
	return ERROR_FILE_NOT_FOUND;
}

int32_t RegOpenKeyExW(intptr_t hKey, const uint16_t *subKey, uint32_t options, int32_t sam, intptr_t *phkResult) { return open_key(phkResult); }
int32_t RegOpenKeyExA(intptr_t hKey, const char *subKey, uint32_t options, int32_t sam, intptr_t *phkResult) { return open_key(phkResult); }
int32_t RegOpenKeyEx(intptr_t hKey, const char *subKey, uint32_t options, int32_t sam, intptr_t *phkResult) { return open_key(phkResult); }
