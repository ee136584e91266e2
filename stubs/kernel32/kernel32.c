/* Stand-in for the Windows kernel32 calls that Melrotor's MachineIdentifier makes, answered
 * from the Linux system it runs on. Mono maps kernel32.dll here through Melrotor.dll.config. */
#include <locale.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include <sys/statvfs.h>
#include <sys/utsname.h>

typedef struct {
    uint16_t wProcessorArchitecture, wReserved;
    uint32_t dwPageSize;
    void *lpMinimumApplicationAddress, *lpMaximumApplicationAddress;
    uintptr_t dwActiveProcessorMask;
    uint32_t dwNumberOfProcessors, dwProcessorType, dwAllocationGranularity;
    uint16_t wProcessorLevel, wProcessorRevision;
} SYSTEM_INFO;

/* The language of the user's locale: LOCALE_INVARIANT for C/POSIX, else a neutral language id
 * built from the locale's two letters. */
uint32_t GetSystemDefaultLCID(void)
{
    const char *l = setlocale(LC_ALL, "");
    if (!l || !strcmp(l, "C") || !strcmp(l, "POSIX") || strlen(l) < 2) return 0x007F;
    return 0x0400 | (uint32_t)((l[0] - 'a') * 26 + (l[1] - 'a')) % 0x400;
}

/* The kernel's version in Windows' layout: major, minor, build. */
uint32_t GetVersion(void)
{
    struct utsname u;
    unsigned major = 0, minor = 0, build = 0;
    if (uname(&u) == 0) sscanf(u.release, "%u.%u.%u", &major, &minor, &build);
    return (major & 0xFF) | (minor & 0xFF) << 8 | (build & 0xFFFF) << 16;
}

void GetSystemInfo(SYSTEM_INFO *si)
{
    long cpus = sysconf(_SC_NPROCESSORS_ONLN);
    memset(si, 0, sizeof *si);
#if defined(__x86_64__)
    si->wProcessorArchitecture = 9;  si->dwProcessorType = 8664;
#elif defined(__aarch64__)
    si->wProcessorArchitecture = 12;
#endif
    si->dwPageSize = (uint32_t)sysconf(_SC_PAGESIZE);
    si->lpMinimumApplicationAddress = (void *)(uintptr_t)si->dwPageSize;
    si->lpMaximumApplicationAddress = (void *)(uintptr_t)0x7FFFFFFEFFFF;
    si->dwNumberOfProcessors = (uint32_t)cpus;
    si->dwActiveProcessorMask = cpus >= 64 ? ~(uintptr_t)0 : ((uintptr_t)1 << cpus) - 1;
    si->dwAllocationGranularity = 65536;
}

/* The root file system stands for the volume: its id is the serial number. */
int GetVolumeInformation(const char *root, char *name, int nameSize, uint32_t *serial,
                         uint32_t *maxComponent, uint32_t *flags, char *fsName, int fsNameSize)
{
    struct statvfs st;
    (void)root;
    if (statvfs("/", &st) != 0) return 0;
    if (nameSize > 0) name[0] = 0;
    if (fsNameSize > 0) fsName[0] = 0;
    *serial = (uint32_t)st.f_fsid;
    *maxComponent = (uint32_t)st.f_namemax;
    *flags = 1 | 2; /* case-sensitive search, case-preserved names */
    return 1;
}

/* Milliseconds since the system started. */
uint32_t GetTickCount(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (uint32_t)(ts.tv_sec * 1000 + ts.tv_nsec / 1000000);
}
