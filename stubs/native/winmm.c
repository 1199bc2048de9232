/* Stand-in for winmm.dll (Windows multimedia timer): timeGetTime gives milliseconds from a
 * monotonic clock, wrapping like the Windows one. */
#include <stdint.h>
#include <time.h>

uint32_t timeGetTime(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (uint32_t)((uint64_t)ts.tv_sec * 1000 + ts.tv_nsec / 1000000);
}
