/*
 * Stand-in for the three Windows system calls the editor imports (kernel32's
 * QueryPerformanceFrequency/QueryPerformanceCounter, User32's PeekMessage), which Mono does not
 * have. Built with gcc into libwin32stub.so and mapped by Editor/App.config (<dllmap>).
 */
#include <stdint.h>
#include <time.h>

/* 100 ns ticks, as on current Windows, so that EditorControl's new TimeSpan(ticks) is right. */
int QueryPerformanceFrequency(int64_t *frequency)
{
    *frequency = 10000000LL;
    return 1;
}

int QueryPerformanceCounter(int64_t *count)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    *count = (int64_t)ts.tv_sec * 10000000LL + ts.tv_nsec / 100;
    return 1;
}

/* Reports a waiting message on every second call, so EditorControl.UpdateLoop runs one frame
 * each time the application goes idle and then hands back to the Windows Forms loop. */
static int calls;

int PeekMessage(void *msg, void *hwnd, unsigned min, unsigned max, unsigned flags)
{
    return (++calls % 2) == 0;
}

int PeekMessageW(void *msg, void *hwnd, unsigned min, unsigned max, unsigned flags)
{
    return PeekMessage(msg, hwnd, min, max, flags);
}

int PeekMessageA(void *msg, void *hwnd, unsigned min, unsigned max, unsigned flags)
{
    return PeekMessage(msg, hwnd, min, max, flags);
}
