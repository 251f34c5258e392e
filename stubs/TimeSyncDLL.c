/* Stand-in for the native time synchronisation runtime TimeSyncDLL.dll behind Briberix.CaldaRex.TimeSync
 * (017_BriberixCaldaRex). One simulated clock (ns) for the units registered in this process; a handle is
 * 1..MAX_UNITS, -1 when none is free. Start puts a unit's target time at the clock; Wait moves it on by
 * addtime and blocks until the clock reaches it. The clock moves to the smallest target among the started
 * units, paced by real time times the speed factor, or at once at full speed. Pause holds the clock, Play
 * lets it go on, Step lets it reach the next target and then holds it. The simulated calendar runs with
 * the clock; it starts at the real time of its first use. Start/Wait/Unregister return 0 on success; the
 * control calls return 0 (false) for ok and 1 for an error, as the wrapper's comments say. State lives in
 * the calling process. */
#include <stdint.h>
#include <string.h>
#include <pthread.h>
#include <time.h>

#define MAX_UNITS 64

typedef struct { int used, started; uint64_t target, returned; } Unit; /* returned: real ns of the last Start/Wait */

static Unit units[MAX_UNITS];
static uint64_t sim_ns, last_target, last_real, calendar_ns, calendar_at; /* calendar_ns: posix ns at sim_ns calendar_at */
static int paused, stepping, full_speed, calendar_set;
static float speed = 1.0f;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t moved;

__attribute__((constructor)) static void init(void)
{
    pthread_condattr_t a;
    pthread_condattr_init(&a);
    pthread_condattr_setclock(&a, CLOCK_MONOTONIC);
    pthread_cond_init(&moved, &a);
}

static uint64_t clock_ns(clockid_t c)
{
    struct timespec t;
    clock_gettime(c, &t);
    return t.tv_sec * 1000000000ULL + t.tv_nsec;
}

static int min_target(uint64_t *t)
{
    int i, any = 0;
    for (i = 0; i < MAX_UNITS; i++)
        if (units[i].used && units[i].started && (!any || units[i].target < *t)) {
            *t = units[i].target;
            any = 1;
        }
    return any;
}

/* Moves the clock on by the real time since the last call (times the speed), up to the smallest target. */
static void advance(void)
{
    uint64_t real = clock_ns(CLOCK_MONOTONIC), elapsed = real - last_real, target, next;
    last_real = real;
    if (paused || !min_target(&target) || target <= sim_ns)
        return;
    next = full_speed ? target : sim_ns + (uint64_t)(elapsed * (double)speed);
    sim_ns = next;
    /* Waiters sleep until the smallest target is due, so only reaching it wakes them. */
    if (next >= target) {
        sim_ns = target;
        if (stepping)
            paused = 1, stepping = 0;
        pthread_cond_broadcast(&moved);
    }
}

static Unit *unit(void *h)
{
    intptr_t i = (intptr_t)h;
    return i >= 1 && i <= MAX_UNITS && units[i - 1].used ? &units[i - 1] : NULL;
}

/* Moves u's target on by add and waits for the clock to reach it; the lock is held. */
static void wait_for(Unit *u, uint64_t add)
{
    uint64_t target;
    advance();
    u->target += add;
    last_target = u->target;
    pthread_cond_broadcast(&moved);
    for (advance(); u->used && sim_ns < u->target; advance()) {
        if (!paused && !full_speed && min_target(&target) && target > sim_ns) {
            uint64_t until = clock_ns(CLOCK_MONOTONIC) + (uint64_t)((target - sim_ns) / (double)speed) + 1;
            struct timespec t = { until / 1000000000ULL, until % 1000000000ULL };
            pthread_cond_timedwait(&moved, &lock, &t);
        } else
            pthread_cond_wait(&moved, &lock);
    }
}

void *TimeSyncRegisterUnitDLL(const char *name, uint16_t prio, void *hParent)
{
    intptr_t i;
    pthread_mutex_lock(&lock);
    for (i = 0; i < MAX_UNITS && units[i].used; i++)
        ;
    if (i < MAX_UNITS)
        units[i].used = 1;
    pthread_mutex_unlock(&lock);
    return (void *)(i < MAX_UNITS ? i + 1 : -1);
}

int32_t TimeSyncUnregisterUnitDLL(void *h, uint64_t addtime, uint64_t *usedTime, uint64_t *stopTime)
{
    Unit *u;
    pthread_mutex_lock(&lock);
    *usedTime = *stopTime = 0;
    if ((u = unit(h)) != NULL) {
        if (u->started && addtime) { /* terminates addtime later */
            wait_for(u, addtime);
            *stopTime = u->target;
        }
        memset(u, 0, sizeof *u);
        advance();
        pthread_cond_broadcast(&moved);
    }
    pthread_mutex_unlock(&lock);
    return u ? 0 : -1;
}

int32_t TimeSyncStartDLL(void *h, uint64_t *usedTime, uint64_t *stopTime)
{
    Unit *u;
    pthread_mutex_lock(&lock);
    if ((u = unit(h)) != NULL) {
        advance();
        u->started = 1;
        *stopTime = last_target = u->target = sim_ns;
        *usedTime = 0;
        u->returned = clock_ns(CLOCK_MONOTONIC);
    }
    pthread_mutex_unlock(&lock);
    return u ? 0 : -1;
}

int32_t TimeSyncWaitDLL(void *h, uint64_t addtime, uint64_t *usedTime, uint64_t *stopTime)
{
    Unit *u;
    int status = -1;
    pthread_mutex_lock(&lock);
    if ((u = unit(h)) != NULL && u->started) {
        *usedTime = clock_ns(CLOCK_MONOTONIC) - u->returned; /* real time the unit used since its last call */
        wait_for(u, addtime);
        *stopTime = u->target;
        u->returned = clock_ns(CLOCK_MONOTONIC);
        status = u->used ? 0 : -1;
    }
    pthread_mutex_unlock(&lock);
    return status;
}

/* The time every started unit has reached. */
uint64_t TimeSyncGetGlobalTargetTimeDLL(void)
{
    uint64_t t;
    pthread_mutex_lock(&lock);
    advance();
    t = sim_ns;
    pthread_mutex_unlock(&lock);
    return t;
}

/* The target time set by the latest Start or Wait of any unit. */
uint64_t TimeSyncGetLastTargetTimeDLL(void)
{
    uint64_t t;
    pthread_mutex_lock(&lock);
    t = last_target;
    pthread_mutex_unlock(&lock);
    return t;
}

/* The real system time in milliseconds since 1970. */
uint64_t TimeSyncGetWinSystemTimeDLL(void)
{
    return clock_ns(CLOCK_REALTIME) / 1000000;
}

static void calendar(void)
{
    advance();
    if (!calendar_set) {
        calendar_ns = clock_ns(CLOCK_REALTIME);
        calendar_at = sim_ns;
        calendar_set = 1;
    }
}

uint16_t TimeSyncGetSimWinSystemTimeDLL(uint32_t *posixSec, uint32_t *nanosec)
{
    uint64_t t;
    pthread_mutex_lock(&lock);
    calendar();
    t = calendar_ns + (sim_ns - calendar_at);
    pthread_mutex_unlock(&lock);
    *posixSec = (uint32_t)(t / 1000000000ULL);
    *nanosec = (uint32_t)(t % 1000000000ULL);
    return 0;
}

int16_t TimeSyncSetSimWinSystemTimeDLL(uint32_t posixSec)
{
    pthread_mutex_lock(&lock);
    calendar();
    calendar_ns = posixSec * 1000000000ULL;
    calendar_at = sim_ns;
    pthread_mutex_unlock(&lock);
    return 0;
}

/* The control calls bring the clock up to now, change one setting and wake the waiting units. */
static void begin(void)
{
    pthread_mutex_lock(&lock);
    advance();
}

static int32_t end(void)
{
    pthread_cond_broadcast(&moved);
    pthread_mutex_unlock(&lock);
    return 0;
}

int32_t TimeSyncPauseDLL(void) { begin(); paused = 1; stepping = 0; return end(); }
int32_t TimeSyncPlayDLL(void) { begin(); paused = stepping = 0; return end(); }
int32_t TimeSyncStepDLL(void) { begin(); paused = 0; stepping = 1; return end(); }
int32_t TimeSyncFullSpeedDLL(int32_t fullSpeed) { begin(); full_speed = fullSpeed != 0; return end(); }

int32_t TimeSyncIsFullSpeedModeDLL(void)
{
    return full_speed;
}

int32_t TimeSyncSpeedDLL(float factor)
{
    if (!(factor > 0))
        return 1;
    begin();
    speed = factor;
    return end();
}

float TimeSyncGetSpeedFactorDLL(void)
{
    return speed;
}
