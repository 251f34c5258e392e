/* Stand-in for the native SimRtcDLL runtime library (simulated real-time clocks), used by
 * Briberix/CaldaRex/SimRtc/simrtccs.cs. RtcConnect gives the handle (1 and up) of the clock with
 * that name, made on first use at 00-01-01 00:00:00 (the year is kept as two digits). A clock runs
 * from the time set, at its time factor times real time. Each clock has one one-shot timer, counted
 * in clock ms (scaled like the clock, not moved by setting the time); a tick thread checks the timers every granularity ms and calls the callback of
 * each expired one, outside the lock, and ends when no timer runs (Mono waits at exit for threads that
 * have called into managed code). RtcStopTimer waits for a running callback to finish (unless
 * the callback itself stops the timer), so the caller may drop its delegate afterwards. */
#include <stdint.h>
#include <string.h>
#include <time.h>
#include <pthread.h>

#define MAX_CLOCKS 32

typedef struct { uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds; } SYSTEMTIME;
enum { RESET_ALL, SET_TIME, SET_DATE, SET_TIME_DATE };
typedef void (*TimeOut)(void *arg);

typedef struct {
    int used;
    char name[64];
    double run_base, base_real, factor; /* scaled ms run: run_base at real ms base_real */
    double offset;                      /* clock ms since 1970 minus ms run */
    int started, running, expired, firing;
    uint32_t period;                   /* timer length in clock ms */
    double deadline;
    TimeOut fn;
    void *arg;
} Clock;

static Clock clocks[MAX_CLOCKS];
/* 00-01-01 00:00:00, where a new or reset clock starts. */
static const SYSTEMTIME zero = { 0, 1, 0, 1, 0, 0, 0, 0 };
static unsigned granularity = 10;
static int ticking;
static pthread_t ticker;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t done = PTHREAD_COND_INITIALIZER;

static double real_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000.0 + ts.tv_nsec / 1e6;
}

static double run(const Clock *c) { return c->run_base + (real_ms() - c->base_real) * c->factor; }
static double now(const Clock *c) { return c->offset + run(c); }

static Clock *clock_of(int32_t h) { return h >= 1 && h <= MAX_CLOCKS && clocks[h - 1].used ? &clocks[h - 1] : NULL; }

/* Sets the clock to ms (clock ms since 1970), running on from now. */
static void set_ms(Clock *c, double ms) { c->offset = ms - run(c); }

static double to_ms(const SYSTEMTIME *t)
{
    struct tm tm;
    memset(&tm, 0, sizeof tm);
    tm.tm_year = 100 + t->wYear % 100;
    tm.tm_mon = t->wMonth - 1;
    tm.tm_mday = t->wDay;
    tm.tm_hour = t->wHour;
    tm.tm_min = t->wMinute;
    tm.tm_sec = t->wSecond;
    return timegm(&tm) * 1000.0 + t->wMilliseconds;
}

static void to_systemtime(double ms, SYSTEMTIME *t)
{
    time_t s = (time_t)(ms / 1000);
    struct tm tm;
    gmtime_r(&s, &tm);
    t->wYear = (uint16_t)((tm.tm_year % 100 + 100) % 100);
    t->wMonth = (uint16_t)(tm.tm_mon + 1);
    t->wDayOfWeek = (uint16_t)tm.tm_wday;
    t->wDay = (uint16_t)tm.tm_mday;
    t->wHour = (uint16_t)tm.tm_hour;
    t->wMinute = (uint16_t)tm.tm_min;
    t->wSecond = (uint16_t)tm.tm_sec;
    t->wMilliseconds = (uint16_t)(ms - s * 1000.0);
}

static void *tick(void *unused)
{
    int i, n;
    TimeOut fn[MAX_CLOCKS];
    void *arg[MAX_CLOCKS];
    int which[MAX_CLOCKS];
    (void)unused;
    for (;;) {
        struct timespec ts;
        int busy = 0;
        pthread_mutex_lock(&lock);
        ts.tv_sec = granularity / 1000;
        ts.tv_nsec = (long)(granularity % 1000) * 1000000L;
        for (i = n = 0; i < MAX_CLOCKS; i++) {
            Clock *c = &clocks[i];
            if (c->used && c->running && run(c) >= c->deadline) {
                c->running = 0;
                c->expired = 1;
                if (c->fn) {
                    c->firing = 1;
                    fn[n] = c->fn;
                    arg[n] = c->arg;
                    which[n++] = i;
                }
            }
        }
        pthread_mutex_unlock(&lock);
        for (i = 0; i < n; i++)
            fn[i](arg[i]);
        pthread_mutex_lock(&lock);
        for (i = 0; i < n; i++)
            clocks[which[i]].firing = 0;
        pthread_cond_broadcast(&done);
        for (i = 0; i < MAX_CLOCKS; i++)
            busy |= clocks[i].used && clocks[i].running;
        if (!busy)
            ticking = 0;
        pthread_mutex_unlock(&lock);
        if (!busy)
            return NULL;
        nanosleep(&ts, NULL);
    }
}

int64_t RtcConnectDLL(const char *name)
{
    int i, slot = -1;
    if (!name)
        return -1;
    pthread_mutex_lock(&lock);
    for (i = 0; i < MAX_CLOCKS; i++) {
        if (clocks[i].used && strncmp(clocks[i].name, name, sizeof clocks[i].name - 1) == 0) {
            pthread_mutex_unlock(&lock);
            return i + 1;
        }
        if (!clocks[i].used && slot < 0)
            slot = i;
    }
    if (slot >= 0) {
        Clock *c = &clocks[slot];
        memset(c, 0, sizeof *c);
        c->used = 1;
        strncpy(c->name, name, sizeof c->name - 1);
        c->factor = 1.0;
        c->base_real = real_ms();
        set_ms(c, to_ms(&zero));
    }
    pthread_mutex_unlock(&lock);
    return slot < 0 ? -1 : slot + 1;
}

/* The tick thread's step for all clocks, 1 to 255 ms (0 is taken as 1). */
int32_t RtcSetGranularityDLL(uint8_t ms)
{
    pthread_mutex_lock(&lock);
    granularity = ms ? ms : 1;
    pthread_mutex_unlock(&lock);
    return 1;
}

int32_t RtcSetTimeFactorDLL(int32_t hRtc, double factor)
{
    Clock *c;
    pthread_mutex_lock(&lock);
    if ((c = clock_of(hRtc))) {
        c->run_base = run(c);
        c->base_real = real_ms();
        c->factor = factor;
    }
    pthread_mutex_unlock(&lock);
    return c != NULL;
}

int32_t RtcGetTimeDLL(int32_t hRtc, SYSTEMTIME *time)
{
    Clock *c;
    pthread_mutex_lock(&lock);
    if ((c = clock_of(hRtc)))
        to_systemtime(now(c), time);
    pthread_mutex_unlock(&lock);
    return c != NULL;
}

/* RESET_ALL sets 00-01-01 00:00:00, SET_TIME takes the time of day, SET_DATE the date, SET_TIME_DATE both. */
int32_t RtcSetTimeDLL(int32_t hRtc, const SYSTEMTIME *time, int32_t type)
{
    SYSTEMTIME t;
    Clock *c;
    pthread_mutex_lock(&lock);
    c = type >= RESET_ALL && type <= SET_TIME_DATE ? clock_of(hRtc) : NULL;
    if (c) {
        to_systemtime(now(c), &t);
        if (type == RESET_ALL)
            t = zero;
        if (type == SET_DATE || type == SET_TIME_DATE) {
            t.wYear = time->wYear;
            t.wMonth = time->wMonth;
            t.wDay = time->wDay;
        }
        if (type == SET_TIME || type == SET_TIME_DATE) {
            t.wHour = time->wHour;
            t.wMinute = time->wMinute;
            t.wSecond = time->wSecond;
            t.wMilliseconds = time->wMilliseconds;
        }
        set_ms(c, to_ms(&t));
    }
    pthread_mutex_unlock(&lock);
    return c != NULL;
}

/* Runs the timer for its length from now, and the tick thread if it has ended. Called with the lock held. */
static void start(Clock *c)
{
    c->deadline = run(c) + c->period;
    c->running = 1;
    c->expired = 0;
    if (!ticking && (ticking = pthread_create(&ticker, NULL, tick, NULL) == 0))
        pthread_detach(ticker);
}

/* Starts (or restarts) the clock's timer; ms is rounded up to the granularity and given back. */
int32_t RtcStartTimerDLL(int32_t hRtc, uint32_t *ms, TimeOut p, void *arg)
{
    Clock *c;
    pthread_mutex_lock(&lock);
    if ((c = clock_of(hRtc))) {
        *ms = (*ms + granularity - 1) / granularity * granularity;
        c->period = *ms;
        c->fn = p;
        c->arg = arg;
        c->started = 1;
        start(c);
    }
    pthread_mutex_unlock(&lock);
    return c != NULL;
}

int32_t RtcStopTimerDLL(int32_t hRtc)
{
    Clock *c;
    pthread_mutex_lock(&lock);
    if ((c = clock_of(hRtc))) {
        c->running = 0;
        while (c->firing && !(ticking && pthread_equal(pthread_self(), ticker)))
            pthread_cond_wait(&done, &lock);
    }
    pthread_mutex_unlock(&lock);
    return c != NULL;
}

/* Restarts the timer with its last length; refused before any RtcStartTimer. */
int32_t RtcResetTimerDLL(int32_t hRtc)
{
    Clock *c;
    int ok;
    pthread_mutex_lock(&lock);
    if ((ok = (c = clock_of(hRtc)) && c->started))
        start(c);
    pthread_mutex_unlock(&lock);
    return ok;
}

/* Clock ms left until the timer expires; 0 when it is not running. */
int32_t RtcTimeTimerDLL(int32_t hRtc, uint32_t *ms)
{
    Clock *c;
    pthread_mutex_lock(&lock);
    if ((c = clock_of(hRtc))) {
        double left = c->running ? c->deadline - run(c) : 0;
        *ms = left > 0 ? (uint32_t)(left + 0.5) : 0;
    }
    pthread_mutex_unlock(&lock);
    return c != NULL;
}

/* Whether the timer expired since it was last started or reset. */
int32_t RtcTimeoutTimerDLL(int32_t hRtc, int32_t *timeout)
{
    Clock *c;
    pthread_mutex_lock(&lock);
    if ((c = clock_of(hRtc)))
        *timeout = c->expired;
    pthread_mutex_unlock(&lock);
    return c != NULL;
}
