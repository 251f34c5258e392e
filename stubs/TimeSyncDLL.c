/* Stand-in for the native time synchronisation runtime TimeSyncDLL.dll behind Briberix.CaldaRex.TimeSync
 * (Briberix/CaldaRex/TimeSync). One simulated clock (ns) for the units registered in every process on the machine;
 * a handle is 1..MAX_UNITS, -1 when none is free. Start puts a unit's target time at the clock; Wait moves it
 * on by addtime and blocks until the clock reaches it. The clock moves to the smallest target among the
 * started units, paced by real time times the speed factor, or at once at full speed. Pause holds the clock,
 * Play lets it go on, Step lets it reach the next target and then holds it. The simulated calendar runs with
 * the clock; it starts at the real time of its first use. Start/Wait/Unregister return 0 on success; the
 * control calls return 0 (false) for ok and 1 for an error, as the wrapper's comments say. The state lives
 * in the file /dev/shm/TimeSyncDLL, mapped into each process, with a process-shared robust mutex and a
 * futex word that waiting units sleep on (a process-shared pthread condition is left stuck when a process
 * dies waiting on it); deleting the file starts afresh. Registering drops the units of processes that
 * have ended. */
#include <errno.h>
#include <fcntl.h>
#include <linux/futex.h>
#include <signal.h>
#include <stdint.h>
#include <string.h>
#include <pthread.h>
#include <sys/file.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <sys/syscall.h>
#include <time.h>
#include <unistd.h>

#define MAX_UNITS 64
#define MAGIC 0x54535931u

typedef struct { int32_t used, started, pid; uint64_t target, returned; } Unit; /* returned: real ns of the last Start/Wait */

typedef struct {
    uint32_t magic, bytes;
    pthread_mutex_t lock;
    uint32_t moved; /* futex word: counts the wakes */
    Unit units[MAX_UNITS];
    uint64_t sim_ns, last_target, last_real, calendar_ns, calendar_at; /* calendar_ns: posix ns at sim_ns calendar_at */
    int32_t paused, stepping, full_speed, calendar_set;
    float speed;
} Clock;

static Clock *s, local; /* local only when the file can't be mapped */
static pthread_once_t once = PTHREAD_ONCE_INIT;

/* Maps the shared file; the first process (or one finding an older layout) sets it up under flock. */
static void map_clock(void)
{
    int fd = open("/dev/shm/TimeSyncDLL", O_RDWR | O_CREAT, 0666);
    struct stat st;
    s = &local;
    if (fd >= 0) {
        fchmod(fd, 0666);
        flock(fd, LOCK_EX);
        if (fstat(fd, &st) == 0 && (st.st_size == sizeof(Clock) || ftruncate(fd, sizeof(Clock)) == 0)) {
            Clock *m = mmap(NULL, sizeof(Clock), PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0);
            if (m != MAP_FAILED)
                s = m;
        }
    }
    if (s->magic != MAGIC || s->bytes != sizeof(Clock)) {
        pthread_mutexattr_t ma;
        memset(s, 0, sizeof(Clock));
        pthread_mutexattr_init(&ma);
        pthread_mutexattr_setpshared(&ma, PTHREAD_PROCESS_SHARED);
        pthread_mutexattr_setrobust(&ma, PTHREAD_MUTEX_ROBUST);
        pthread_mutex_init(&s->lock, &ma);
        s->speed = 1.0f;
        s->bytes = sizeof(Clock);
        s->magic = MAGIC;
    }
    if (fd >= 0) {
        flock(fd, LOCK_UN);
        close(fd);
    }
}

static Clock *state(void)
{
    pthread_once(&once, map_clock);
    return s;
}

static void lock(void)
{
    if (pthread_mutex_lock(&state()->lock) == EOWNERDEAD)
        pthread_mutex_consistent(&s->lock); /* its holder's process ended */
}
static void unlock(void) { pthread_mutex_unlock(&s->lock); }

/* Wakes the waiting units of every process; the lock is held. */
static void wake(void)
{
    s->moved++;
    syscall(SYS_futex, &s->moved, FUTEX_WAKE, INT32_MAX, NULL, NULL, 0);
}

/* Lets go of the lock until a wake or the CLOCK_MONOTONIC time until (NULL: no limit), then takes it back. */
static void sleep_until(const struct timespec *until)
{
    uint32_t seen = s->moved;
    unlock();
    syscall(SYS_futex, &s->moved, FUTEX_WAIT_BITSET, seen, until, NULL, FUTEX_BITSET_MATCH_ANY);
    lock();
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
        if (s->units[i].used && s->units[i].started && (!any || s->units[i].target < *t)) {
            *t = s->units[i].target;
            any = 1;
        }
    return any;
}

/* Moves the clock on by the real time since the last call (times the speed), up to the smallest target. */
static void advance(void)
{
    uint64_t real = clock_ns(CLOCK_MONOTONIC), elapsed = real - s->last_real, target, next;
    s->last_real = real;
    if (s->paused || !min_target(&target) || target <= s->sim_ns)
        return;
    next = s->full_speed ? target : s->sim_ns + (uint64_t)(elapsed * (double)s->speed);
    s->sim_ns = next;
    /* Waiters sleep until the smallest target is due, so only reaching it wakes them. */
    if (next >= target) {
        s->sim_ns = target;
        if (s->stepping)
            s->paused = 1, s->stepping = 0;
        wake();
    }
}

static Unit *unit(void *h)
{
    intptr_t i = (intptr_t)h;
    return i >= 1 && i <= MAX_UNITS && s->units[i - 1].used ? &s->units[i - 1] : NULL;
}

/* Moves u's target on by add and waits for the clock to reach it; the lock is held. */
static void wait_for(Unit *u, uint64_t add)
{
    uint64_t target;
    advance();
    u->target += add;
    s->last_target = u->target;
    wake();
    for (advance(); u->used && s->sim_ns < u->target; advance()) {
        if (!s->paused && !s->full_speed && min_target(&target) && target > s->sim_ns) {
            uint64_t until = clock_ns(CLOCK_MONOTONIC) + (uint64_t)((target - s->sim_ns) / (double)s->speed) + 1;
            struct timespec t = { until / 1000000000ULL, until % 1000000000ULL };
            sleep_until(&t);
        } else
            sleep_until(NULL);
    }
}

void *TimeSyncRegisterUnitDLL(const char *name, uint16_t prio, void *hParent)
{
    intptr_t i;
    lock();
    for (i = 0; i < MAX_UNITS; i++)
        if (s->units[i].used && kill(s->units[i].pid, 0) && errno == ESRCH)
            memset(&s->units[i], 0, sizeof(Unit)); /* its process has ended */
    for (i = 0; i < MAX_UNITS && s->units[i].used; i++)
        ;
    if (i < MAX_UNITS)
        s->units[i].used = 1, s->units[i].pid = getpid();
    wake();
    unlock();
    return (void *)(i < MAX_UNITS ? i + 1 : -1);
}

int32_t TimeSyncUnregisterUnitDLL(void *h, uint64_t addtime, uint64_t *usedTime, uint64_t *stopTime)
{
    Unit *u;
    lock();
    *usedTime = *stopTime = 0;
    if ((u = unit(h)) != NULL) {
        if (u->started && addtime) { /* terminates addtime later */
            wait_for(u, addtime);
            *stopTime = u->target;
        }
        memset(u, 0, sizeof *u);
        advance();
        wake();
    }
    unlock();
    return u ? 0 : -1;
}

int32_t TimeSyncStartDLL(void *h, uint64_t *usedTime, uint64_t *stopTime)
{
    Unit *u;
    lock();
    if ((u = unit(h)) != NULL) {
        advance();
        u->started = 1;
        *stopTime = s->last_target = u->target = s->sim_ns;
        *usedTime = 0;
        u->returned = clock_ns(CLOCK_MONOTONIC);
    }
    unlock();
    return u ? 0 : -1;
}

int32_t TimeSyncWaitDLL(void *h, uint64_t addtime, uint64_t *usedTime, uint64_t *stopTime)
{
    Unit *u;
    int status = -1;
    lock();
    if ((u = unit(h)) != NULL && u->started) {
        *usedTime = clock_ns(CLOCK_MONOTONIC) - u->returned; /* real time the unit used since its last call */
        wait_for(u, addtime);
        *stopTime = u->target;
        u->returned = clock_ns(CLOCK_MONOTONIC);
        status = u->used ? 0 : -1;
    }
    unlock();
    return status;
}

/* The time every started unit has reached. */
uint64_t TimeSyncGetGlobalTargetTimeDLL(void)
{
    uint64_t t;
    lock();
    advance();
    t = s->sim_ns;
    unlock();
    return t;
}

/* The target time set by the latest Start or Wait of any unit. */
uint64_t TimeSyncGetLastTargetTimeDLL(void)
{
    uint64_t t;
    lock();
    t = s->last_target;
    unlock();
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
    if (!s->calendar_set) {
        s->calendar_ns = clock_ns(CLOCK_REALTIME);
        s->calendar_at = s->sim_ns;
        s->calendar_set = 1;
    }
}

uint16_t TimeSyncGetSimWinSystemTimeDLL(uint32_t *posixSec, uint32_t *nanosec)
{
    uint64_t t;
    lock();
    calendar();
    t = s->calendar_ns + (s->sim_ns - s->calendar_at);
    unlock();
    *posixSec = (uint32_t)(t / 1000000000ULL);
    *nanosec = (uint32_t)(t % 1000000000ULL);
    return 0;
}

int16_t TimeSyncSetSimWinSystemTimeDLL(uint32_t posixSec)
{
    lock();
    calendar();
    s->calendar_ns = posixSec * 1000000000ULL;
    s->calendar_at = s->sim_ns;
    unlock();
    return 0;
}

/* The control calls bring the clock up to now, change one setting and wake the waiting units. */
static void begin(void)
{
    lock();
    advance();
}

static int32_t end(void)
{
    wake();
    unlock();
    return 0;
}

int32_t TimeSyncPauseDLL(void) { begin(); s->paused = 1; s->stepping = 0; return end(); }
int32_t TimeSyncPlayDLL(void) { begin(); s->paused = s->stepping = 0; return end(); }
int32_t TimeSyncStepDLL(void) { begin(); s->paused = 0; s->stepping = 1; return end(); }
int32_t TimeSyncFullSpeedDLL(int32_t fullSpeed) { begin(); s->full_speed = fullSpeed != 0; return end(); }

int32_t TimeSyncIsFullSpeedModeDLL(void)
{
    return state()->full_speed;
}

int32_t TimeSyncSpeedDLL(float factor)
{
    if (!(factor > 0))
        return 1;
    begin();
    s->speed = factor;
    return end();
}

float TimeSyncGetSpeedFactorDLL(void)
{
    return state()->speed;
}
