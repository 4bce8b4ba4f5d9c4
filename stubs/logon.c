/*
 * Stand-in for the Windows logon API (advapi32 LogonUser, kernel32 CloseHandle), which Linux lacks.
 * Mono loads it as libadvapi32.so and libkernel32.so beside the assembly; the build makes both from this file.
 * LogonUser refuses an empty user name; otherwise it succeeds and hands out the process's own effective uid
 * as the token, which Mono's WindowsIdentity takes on Unix. No password is checked.
 */
#include <stdint.h>
#include <unistd.h>

int LogonUser(const uint16_t *userName, const uint16_t *domain, const uint16_t *passWord,
              int logonType, int logonProvider, intptr_t *accessToken)
{
    if (userName == 0 || userName[0] == 0)
    {
        return 0;
    }

    *accessToken = (intptr_t)geteuid();
    return 1;
}

int CloseHandle(intptr_t handle)
{
    return 1;
}
