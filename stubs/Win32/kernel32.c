/* Stand-in for Windows' kernel32.dll: the process, thread and locale queries the add-in makes, answered from Linux. */
#define _GNU_SOURCE
#include <stdint.h>
#include <unistd.h>
#include <sys/syscall.h>

uint32_t GetCurrentProcessId(void) { return (uint32_t)getpid(); }

uint32_t GetCurrentThreadId(void) { return (uint32_t)syscall(SYS_gettid); }

/* 1033 = en-US */
int32_t GetUserDefaultLCID(void) { return 1033; }
