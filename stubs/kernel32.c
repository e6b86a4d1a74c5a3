/* Stand-in for Windows' kernel32 on Linux, holding only the call that Form1 makes.
 * The build compiles it into libkernel32.so beside the exe, where Mono finds it for
 * [DllImport("kernel32")]. */
#include <stdint.h>
#include <time.h>

/* Milliseconds since boot. CLOCK_BOOTTIME counts time spent suspended too, as /proc/uptime does. */
uint64_t GetTickCount64(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_BOOTTIME, &ts);
    return (uint64_t)ts.tv_sec * 1000u + (uint64_t)ts.tv_nsec / 1000000u;
}
