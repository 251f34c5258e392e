/* Stand-in for the native scheduler runtime SimSchedDLL behind SimSchedCS.SimSched.
 * Simulates one processor in ticks of SetTimerTickDLL milliseconds (1 at first). A task gets a handle
 * (1..MAX_TASKS) and is released start_time + offset ticks after StartSchedulerDLL (or after it was added
 * to a running scheduler), then every period ticks (period 0: once). A released job needs wcet ticks of
 * the processor; the task's function is called when the job first gets it. StartSchedulerDLL(n) runs n
 * ticks on a thread, paced by the tick; each tick releases the due tasks and gives the processor to the
 * ready job the policy picks: FPS the highest priority number, EDF the nearest deadline, USER the handle
 * the callback returns from the ready tasks (an array of MAX_TASKS Task, unused ones zero). Without
 * preemption a started job keeps the processor until it is done. The OS task runs in each tick no job is
 * ready. taskStatus: status (0 waiting for release, 1 ready, 2 running), overruns (wcet: the function ran
 * longer than wcet ticks; deadline: a job finished after its deadline; task: a release found the previous
 * job unfinished and was dropped), wcet/acet (longest/average run time of the function, in ticks rounded
 * up) and wcrt/acrt (longest/average release-to-finish time, in ticks). DelayDLL waits that many
 * milliseconds of scheduler time (or real time while no scheduler runs). Calls return 1 or a handle on
 * success, 0 on failure. State lives in the calling process. */
#define _GNU_SOURCE
#include <stdint.h>
#include <string.h>
#include <pthread.h>
#include <time.h>

#define MAX_TASKS 32 /* the SizeConst of schedCallback's array in DelegateDef.cs */
enum { FPS = 1, EDF, USER };

typedef struct { int32_t taskHandle, timeToDeadline, priority, cet; } Task;
typedef struct { int32_t status, wcet_overrun, deadline_overrun, task_overrun, wcet, acet, wcrt, acrt; } TaskStatus;

typedef struct {
    int used, os, started;                /* started: the current job's function has run */
    int32_t priority, wcet, deadline, offset, start_time, period, cet; /* cet: left of the current job */
    int64_t next_release, release, runs, run_sum, jobs, response_sum;
    void *arg;
    void (*fn)(void *);                   /* TaskArg, OSTask */
    void (*fn_noarg)(void);               /* TaskNoArg */
    TaskStatus st;
} Entry;

static Entry tasks[MAX_TASKS];
static int policy = FPS, preemptive = 1, running, thread_live, current = -1;
static int32_t (*user_pick)(Task *);
static int32_t tick_ms = 1;
static int64_t now; /* ticks since StartSchedulerDLL */
static pthread_t thread;
static pthread_mutex_t lock = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP; /* tasks may call in from the tick thread */
static pthread_cond_t ticked = PTHREAD_COND_INITIALIZER;

static int64_t mono_ns(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1000000000LL + t.tv_nsec;
}

static void sleep_ms(int32_t ms)
{
    struct timespec t = { ms / 1000, (ms % 1000) * 1000000L };
    nanosleep(&t, NULL);
}

static int ready(int i) { return tasks[i].used && !tasks[i].os && tasks[i].cet > 0; }

static Entry *entry(int32_t h) { return h >= 1 && h <= MAX_TASKS && tasks[h - 1].used ? &tasks[h - 1] : NULL; }

static void release(Entry *e)
{
    if (!e->used || e->os || e->next_release < 0 || e->next_release > now)
        return;
    e->next_release = e->period > 0 ? e->next_release + e->period : -1;
    if (e->cet > 0) {
        e->st.task_overrun++;
        return;
    }
    e->cet = e->wcet;
    e->release = now;
    e->started = 0;
}

static int choose(void)
{
    int i, n = 0, best = -1;
    if (policy == USER) {
        Task list[MAX_TASKS];
        int32_t h;
        memset(list, 0, sizeof list);
        for (i = 0; i < MAX_TASKS; i++)
            if (ready(i)) {
                Task t = { i + 1, (int32_t)(tasks[i].release + tasks[i].deadline - now), tasks[i].priority, tasks[i].cet };
                list[n++] = t;
            }
        if (n == 0 || !user_pick)
            return -1;
        h = user_pick(list);
        return h >= 1 && h <= MAX_TASKS && ready(h - 1) ? h - 1 : -1;
    }
    for (i = 0; i < MAX_TASKS; i++)
        if (ready(i) && (best < 0 || (policy == FPS ? tasks[i].priority > tasks[best].priority
                                                     : tasks[i].release + tasks[i].deadline < tasks[best].release + tasks[best].deadline)))
            best = i;
    return best;
}

/* Gives tick `now` to task i: runs its function at the job's first tick, finishes the job at its last. */
static void run_tick(int i)
{
    Entry *e = &tasks[i];
    if (!e->started) {
        int64_t t0 = mono_ns(), ticks;
        e->started = 1;
        if (e->fn_noarg) e->fn_noarg(); else e->fn(e->arg);
        if (!e->used || !e->started)
            return; /* removed (or restarted) while its function ran */
        ticks = (mono_ns() - t0 + tick_ms * 1000000LL - 1) / (tick_ms * 1000000LL);
        if (ticks > e->wcet) e->st.wcet_overrun++;
        if (ticks > e->st.wcet) e->st.wcet = (int32_t)ticks;
        e->run_sum += ticks;
        e->st.acet = (int32_t)(e->run_sum / ++e->runs);
    }
    current = i;
    if (--e->cet == 0) {
        int64_t response = now + 1 - e->release;
        if (response > e->deadline) e->st.deadline_overrun++;
        if (response > e->st.wcrt) e->st.wcrt = (int32_t)response;
        e->response_sum += response;
        e->st.acrt = (int32_t)(e->response_sum / ++e->jobs);
        current = -1;
    }
}

static void *run(void *arg)
{
    int64_t n = (intptr_t)arg, t;
    int i, pick;
    for (t = 0; t < n; t++) {
        pthread_mutex_lock(&lock);
        if (!running) {
            pthread_mutex_unlock(&lock);
            break;
        }
        for (i = 0; i < MAX_TASKS; i++)
            release(&tasks[i]);
        pick = !preemptive && current >= 0 && ready(current) ? current : choose();
        if (pick >= 0)
            run_tick(pick);
        else
            for (current = -1, i = 0; i < MAX_TASKS; i++)
                if (tasks[i].used && tasks[i].os)
                    tasks[i].fn(tasks[i].arg);
        now++;
        pthread_cond_broadcast(&ticked);
        pthread_mutex_unlock(&lock);
        sleep_ms(tick_ms);
    }
    pthread_mutex_lock(&lock);
    running = 0;
    pthread_cond_broadcast(&ticked);
    pthread_mutex_unlock(&lock);
    return NULL;
}

int32_t InitSchedulerDLL(int32_t p, int32_t preempt, int32_t (*callback)(Task *))
{
    if (p < FPS || p > USER || (p == USER && !callback))
        return 0;
    pthread_mutex_lock(&lock);
    policy = p;
    preemptive = preempt;
    user_pick = callback;
    pthread_mutex_unlock(&lock);
    return 1;
}

static int32_t add(int os, int32_t priority, int32_t wcet, int32_t deadline, int32_t offset, int32_t start_time,
                   int32_t period, void *arg, void (*fn)(void *), void (*fn_noarg)(void))
{
    int i;
    pthread_mutex_lock(&lock);
    for (i = 0; i < MAX_TASKS && tasks[i].used; i++)
        ;
    if (i == MAX_TASKS) {
        pthread_mutex_unlock(&lock);
        return 0;
    }
    Entry e = { .used = 1, .os = os, .priority = priority, .wcet = wcet, .deadline = deadline, .offset = offset,
                .start_time = start_time, .period = period, .next_release = (running ? now : 0) + start_time + offset,
                .arg = arg, .fn = fn, .fn_noarg = fn_noarg };
    tasks[i] = e;
    pthread_mutex_unlock(&lock);
    return i + 1;
}

int32_t InitOSTaskDLL(void (*s)(void *), void *arg)
{
    return s ? add(1, 0, 0, 0, 0, 0, 0, arg, s, NULL) : 0;
}

int32_t InitTaskArgDLL(int32_t priority, int32_t wcet, int32_t deadline, int32_t offset, int32_t start_time,
                       int32_t period, void *arg, void (*t)(void *))
{
    return t ? add(0, priority, wcet, deadline, offset, start_time, period, arg, t, NULL) : 0;
}

int32_t InitTaskNoArgDLL(int32_t priority, int32_t wcet, int32_t deadline, int32_t offset, int32_t start_time,
                         int32_t period, void (*t)(void))
{
    return t ? add(0, priority, wcet, deadline, offset, start_time, period, NULL, NULL, t) : 0;
}

int32_t RemoveTaskDLL(int32_t handle)
{
    Entry *e;
    pthread_mutex_lock(&lock);
    if ((e = entry(handle)) != NULL) {
        memset(e, 0, sizeof *e);
        if (current == handle - 1) current = -1;
    }
    pthread_mutex_unlock(&lock);
    return e != NULL;
}

int32_t RemoveAllTasksDLL(void)
{
    pthread_mutex_lock(&lock);
    memset(tasks, 0, sizeof tasks);
    current = -1;
    pthread_mutex_unlock(&lock);
    return 1;
}

int32_t StartSchedulerDLL(int32_t timer_ticks)
{
    int i;
    pthread_mutex_lock(&lock);
    if (timer_ticks <= 0 || running) {
        pthread_mutex_unlock(&lock);
        return 0;
    }
    pthread_mutex_unlock(&lock);
    if (thread_live) /* the last run ended by itself */
        pthread_join(thread, NULL);
    pthread_mutex_lock(&lock);
    now = 0;
    current = -1;
    for (i = 0; i < MAX_TASKS; i++) {
        tasks[i].cet = 0;
        tasks[i].next_release = tasks[i].start_time + tasks[i].offset;
    }
    running = 1;
    thread_live = pthread_create(&thread, NULL, run, (void *)(intptr_t)timer_ticks) == 0;
    running = thread_live;
    pthread_mutex_unlock(&lock);
    return thread_live;
}

int32_t SetTimerTickDLL(int32_t milliseconds)
{
    if (milliseconds <= 0)
        return 0;
    pthread_mutex_lock(&lock);
    tick_ms = milliseconds;
    pthread_mutex_unlock(&lock);
    return 1;
}

int32_t StopSchedulerDLL(void)
{
    if (!thread_live)
        return 0;
    pthread_mutex_lock(&lock);
    running = 0;
    pthread_mutex_unlock(&lock);
    /* A task stopping the scheduler runs on the tick thread: the next start joins it. */
    if (pthread_equal(pthread_self(), thread))
        return 1;
    pthread_join(thread, NULL);
    thread_live = 0;
    return 1;
}

int32_t GetTaskStatusDLL(int32_t handle, TaskStatus *stat)
{
    Entry *e;
    pthread_mutex_lock(&lock);
    if ((e = entry(handle)) != NULL) {
        *stat = e->st;
        stat->status = e->cet <= 0 ? 0 : current == handle - 1 ? 2 : 1;
    }
    pthread_mutex_unlock(&lock);
    return e != NULL;
}

int32_t ResetTaskStatusDLL(int32_t handle)
{
    Entry *e;
    pthread_mutex_lock(&lock);
    if ((e = entry(handle)) != NULL) {
        memset(&e->st, 0, sizeof e->st);
        e->runs = e->run_sum = e->jobs = e->response_sum = 0;
    }
    pthread_mutex_unlock(&lock);
    return e != NULL;
}

int32_t DelayDLL(int32_t milliseconds)
{
    pthread_mutex_lock(&lock);
    if (running && !pthread_equal(pthread_self(), thread)) {
        int64_t until = now + (milliseconds + tick_ms - 1) / tick_ms;
        while (running && now < until)
            pthread_cond_wait(&ticked, &lock);
        pthread_mutex_unlock(&lock);
        return 1;
    }
    pthread_mutex_unlock(&lock);
    sleep_ms(milliseconds);
    return 1;
}
