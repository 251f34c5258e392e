/* Stand-in for the native SimInterruptDLL runtime library (simulated interrupts), used by
 * Briberix/CaldaRex/SimInterrupt/SimInterruptCS.cs. Event interrupts have names; timer interrupts run
 * every period ms, the first time offset ms after they are registered. Handles (1 and up, -1 =
 * failure) live in the calling process. One interrupt thread runs the ISRs, one at a time and
 * outside the lock: an event's ISR runs once when SetEvent sets the event; the event stays set
 * (a further SetEvent starts no new run) until ResetEvent, or ResetThisEvent from inside its ISR,
 * clears it. A timer ISR gets its param, period and offset. The ISRs' results are not used.
 * Removing an interrupt whose ISR is running waits for that ISR to finish (unless the ISR removes
 * itself), so the caller may drop its delegate afterwards. The interrupt thread ends when no
 * interrupt is registered (Mono waits at exit for threads that have called into managed code). */
#include <stdint.h>
#include <string.h>
#include <time.h>
#include <pthread.h>

#define MAX_ISRS 64

typedef int32_t (*EventIsr)(void *param);
typedef int32_t (*TimerIsr)(void *param, int32_t period, int32_t offset);

typedef struct {
    int used, timer, set, pending;
    char name[64];
    EventIsr event_isr;
    TimerIsr timer_isr;
    void *param;
    int32_t period, offset;
    double due;                     /* monotonic ms of the timer's next run */
} Isr;

static Isr isrs[MAX_ISRS];
static int running = -1;             /* index of the ISR now running, -1 if none */
static int started, ready;
static pthread_t worker;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t wake, done;

static double mono_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000.0 + ts.tv_nsec / 1e6;
}

static int on_worker(void) { return started && pthread_equal(pthread_self(), worker); }

static void *dispatch(void *unused)
{
    (void)unused;
    pthread_mutex_lock(&lock);
    for (;;) {
        int i, next = -1, any = 0;
        double t = mono_ms();
        for (i = 0; i < MAX_ISRS; i++)
            any |= isrs[i].used;
        if (!any)
            break;
        for (i = 0; i < MAX_ISRS && next < 0; i++)
            if (isrs[i].used && !isrs[i].timer && isrs[i].pending)
                next = i;
        for (i = 0; i < MAX_ISRS && next < 0; i++)
            if (isrs[i].used && isrs[i].timer && isrs[i].due <= t)
                next = i;
        if (next < 0) {
            double first = -1;
            for (i = 0; i < MAX_ISRS; i++)
                if (isrs[i].used && isrs[i].timer && (first < 0 || isrs[i].due < first))
                    first = isrs[i].due;
            if (first < 0) {
                pthread_cond_wait(&wake, &lock);
            } else {
                struct timespec ts;
                ts.tv_sec = (time_t)(first / 1000);
                ts.tv_nsec = (long)((first - ts.tv_sec * 1000.0) * 1e6);
                pthread_cond_timedwait(&wake, &lock, &ts);
            }
            continue;
        }
        {
            Isr *r = &isrs[next];
            Isr copy = *r;
            if (r->timer)
                r->due += r->period;
            r->pending = 0;
            running = next;
            pthread_mutex_unlock(&lock);
            if (copy.timer)
                copy.timer_isr(copy.param, copy.period, copy.offset);
            else
                copy.event_isr(copy.param);
            pthread_mutex_lock(&lock);
            running = -1;
            pthread_cond_broadcast(&done);
        }
    }
    started = 0;
    pthread_mutex_unlock(&lock);
    return NULL;
}

/* Takes a free slot and starts the interrupt thread if needed; called with the lock held. */
static int new_isr(void)
{
    int i;
    if (!ready) {
        pthread_condattr_t a;
        pthread_condattr_init(&a);
        pthread_condattr_setclock(&a, CLOCK_MONOTONIC);
        pthread_cond_init(&wake, &a);
        pthread_cond_init(&done, NULL);
        ready = 1;
    }
    if (!started) {
        if (pthread_create(&worker, NULL, dispatch, NULL) != 0)
            return -1;
        pthread_detach(worker);
        started = 1;
    }
    for (i = 0; i < MAX_ISRS; i++)
        if (!isrs[i].used) {
            memset(&isrs[i], 0, sizeof isrs[i]);
            isrs[i].used = 1;
            return i;
        }
    return -1;
}

static int find(const char *name)
{
    int i;
    for (i = 0; i < MAX_ISRS && name; i++)
        if (isrs[i].used && !isrs[i].timer && strcmp(isrs[i].name, name) == 0)
            return i;
    return -1;
}

static Isr *get(int32_t h, int timer)
{
    return h >= 1 && h <= MAX_ISRS && isrs[h - 1].used && isrs[h - 1].timer == timer ? &isrs[h - 1] : NULL;
}

/* A name already registered, an empty name or a missing ISR is refused. */
int32_t SimInterrupt_RegisterEventDLL(EventIsr isr, void *param, const char *name)
{
    int i = -1;
    pthread_mutex_lock(&lock);
    if (isr && name && *name && strlen(name) < sizeof isrs[0].name && find(name) < 0 && (i = new_isr()) >= 0) {
        strcpy(isrs[i].name, name);
        isrs[i].event_isr = isr;
        isrs[i].param = param;
    }
    pthread_mutex_unlock(&lock);
    return i < 0 ? -1 : i + 1;
}

int32_t SimInterrupt_RegisterTimerDLL(TimerIsr isr, void *param, int32_t period, int32_t offset)
{
    int i = -1;
    pthread_mutex_lock(&lock);
    if (isr && period > 0 && offset >= 0 && (i = new_isr()) >= 0) {
        isrs[i].timer = 1;
        isrs[i].timer_isr = isr;
        isrs[i].param = param;
        isrs[i].period = period;
        isrs[i].offset = offset;
        isrs[i].due = mono_ms() + offset;
        pthread_cond_signal(&wake);
    }
    pthread_mutex_unlock(&lock);
    return i < 0 ? -1 : i + 1;
}

int32_t SimInterrupt_GetHandleDLL(const char *name)
{
    int i;
    pthread_mutex_lock(&lock);
    i = find(name);
    pthread_mutex_unlock(&lock);
    return i < 0 ? -1 : i + 1;
}

int32_t SimInterrupt_SetEventDLL(int32_t hEvent)
{
    Isr *r;
    pthread_mutex_lock(&lock);
    if ((r = get(hEvent, 0)) && !r->set) {
        r->set = r->pending = 1;
        pthread_cond_signal(&wake);
    }
    pthread_mutex_unlock(&lock);
    return r != NULL;
}

int32_t SimInterrupt_ResetEventDLL(int32_t hEvent)
{
    Isr *r;
    pthread_mutex_lock(&lock);
    if ((r = get(hEvent, 0)))
        r->set = r->pending = 0;
    pthread_mutex_unlock(&lock);
    return r != NULL;
}

/* Clears the event whose ISR is running; refused outside an event ISR. */
int32_t SimInterrupt_ResetThisEventDLL(void)
{
    int ok;
    pthread_mutex_lock(&lock);
    if ((ok = on_worker() && running >= 0 && !isrs[running].timer))
        isrs[running].set = 0;
    pthread_mutex_unlock(&lock);
    return ok;
}

static int32_t remove_isr(int32_t h, int timer)
{
    Isr *r;
    pthread_mutex_lock(&lock);
    if ((r = get(h, timer))) {
        r->used = 0;
        pthread_cond_signal(&wake);
        while (running == h - 1 && !on_worker())
            pthread_cond_wait(&done, &lock);
    }
    pthread_mutex_unlock(&lock);
    return r != NULL;
}

int32_t SimInterrupt_RemoveEventDLL(int32_t hEvent) { return remove_isr(hEvent, 0); }

int32_t SimInterrupt_RemoveTimerDLL(int32_t hEvent) { return remove_isr(hEvent, 1); }
