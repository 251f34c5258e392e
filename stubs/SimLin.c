/* Stand-in for the native SimLin runtime library (simulated LIN nets), used by both SimLin wrappers
 * in Briberix/CaldaRex/SimLin (Briberix.CaldaRex.SimLin and SimLinCS.SimLin). Open(net name) gives a node handle.
 * SetData makes a node publish the 8-byte response for an id; a master's header for that id has the
 * publishing node answer, and every node on the net then holds that frame for GetData. A schedule
 * thread sends its entry's header every `delay` ms. Calls return 1 on success and 0 on failure, with
 * the reason (SIM_LINErrorCode) for GetLastError. State lives in the calling process. */
#include <stdint.h>
#include <string.h>
#include <pthread.h>
#include <time.h>
#include <errno.h>

#define MAX_HANDLES 64
#define NAME_SIZE 256

enum { NO_ERROR, ERROR_UNKNOWN, ERROR_INVALID_INTERFACE, ERROR_NO_MORE_HANDLES, ERROR_INVALID_HANDLE };
enum { ROLE_SLAVE, ROLE_MASTER, ROLE_SNIFFER };

typedef struct { uint8_t id; int32_t delay; } ScheduleEntry;          /* SIM_LINScheduleEntryStruct */
typedef struct { ScheduleEntry entries; int32_t cEntries; } Schedule; /* SIM_LINSchedule */

typedef struct {
    int used, role;
    char net[NAME_SIZE];
    unsigned char publishes[256], response[256][8]; /* set by SetData, dropped by ClearData */
    unsigned char seen[256], frame[256][8];         /* last frame on the net per id */
    Schedule schedule;
    int running;
    pthread_t thread;
} Node;

static Node nodes[MAX_HANDLES];
static int last_error;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_mutex_t control = PTHREAD_MUTEX_INITIALIZER; /* serialises schedule start/stop */
static pthread_cond_t stopping = PTHREAD_COND_INITIALIZER;

/* Takes the lock and checks the handle; on a bad handle releases it and records the error. */
static int enter(uint32_t h)
{
    pthread_mutex_lock(&lock);
    if (h < MAX_HANDLES && nodes[h].used)
        return 1;
    last_error = ERROR_INVALID_HANDLE;
    pthread_mutex_unlock(&lock);
    return 0;
}

static int leave(int error)
{
    last_error = error;
    pthread_mutex_unlock(&lock);
    return error == NO_ERROR;
}

/* Header for id from node h: the publishing node answers, every node on the net gets the frame. */
static int header(uint32_t h, uint8_t id)
{
    int p, n;
    for (p = 0; p < MAX_HANDLES; p++)
        if (nodes[p].used && nodes[p].publishes[id] && strcmp(nodes[p].net, nodes[h].net) == 0)
            break;
    if (p == MAX_HANDLES)
        return ERROR_UNKNOWN; /* no node answers this id */
    for (n = 0; n < MAX_HANDLES; n++) {
        if (nodes[n].used && strcmp(nodes[n].net, nodes[h].net) == 0) {
            memcpy(nodes[n].frame[id], nodes[p].response[id], 8);
            nodes[n].seen[id] = 1;
        }
    }
    return NO_ERROR;
}

static void *run_schedule(void *arg)
{
    Node *node = arg;
    struct timespec end;
    int32_t ms;
    pthread_mutex_lock(&lock);
    while (node->running) {
        if (node->schedule.cEntries > 0)
            header((uint32_t)(node - nodes), node->schedule.entries.id);
        ms = node->schedule.entries.delay > 0 ? node->schedule.entries.delay : 1;
        clock_gettime(CLOCK_REALTIME, &end);
        end.tv_sec += ms / 1000;
        end.tv_nsec += (long)(ms % 1000) * 1000000L;
        if (end.tv_nsec >= 1000000000L) {
            end.tv_sec++;
            end.tv_nsec -= 1000000000L;
        }
        while (node->running && pthread_cond_timedwait(&stopping, &lock, &end) != ETIMEDOUT)
            ;
    }
    pthread_mutex_unlock(&lock);
    return NULL;
}

uint32_t SIM_LIN_DLLOpen(const char *name)
{
    uint32_t h;
    pthread_mutex_lock(&lock);
    if (name == NULL || name[0] == 0 || strlen(name) >= NAME_SIZE) {
        leave(ERROR_INVALID_INTERFACE);
        return 0xFFFFFFFFu;
    }
    for (h = 0; h < MAX_HANDLES && nodes[h].used; h++)
        ;
    if (h == MAX_HANDLES) {
        leave(ERROR_NO_MORE_HANDLES);
        return 0xFFFFFFFFu;
    }
    memset(&nodes[h], 0, sizeof(Node));
    nodes[h].used = 1;
    strcpy(nodes[h].net, name);
    leave(NO_ERROR);
    return h;
}

int32_t SIM_LIN_DLLStopSchedule(uint32_t hdl)
{
    int was;
    pthread_t thread;
    pthread_mutex_lock(&control);
    if (!enter(hdl)) {
        pthread_mutex_unlock(&control);
        return 0;
    }
    was = nodes[hdl].running;
    thread = nodes[hdl].thread;
    nodes[hdl].running = 0;
    pthread_cond_broadcast(&stopping);
    leave(NO_ERROR);
    if (was)
        pthread_join(thread, NULL);
    pthread_mutex_unlock(&control);
    return 1;
}

int32_t SIM_LIN_DLLClose(uint32_t hdl)
{
    if (!SIM_LIN_DLLStopSchedule(hdl))
        return 0;
    if (!enter(hdl))
        return 0;
    nodes[hdl].used = 0;
    return leave(NO_ERROR);
}

int32_t SIM_LIN_DLLInitNode(uint32_t hdl, int32_t role)
{
    if (!enter(hdl))
        return 0;
    nodes[hdl].role = role;
    return leave(NO_ERROR);
}

int32_t SIM_LIN_DLLSetData(uint32_t hdl, uint8_t id, const unsigned char *pMessage)
{
    if (!enter(hdl))
        return 0;
    memcpy(nodes[hdl].response[id], pMessage, 8);
    nodes[hdl].publishes[id] = 1;
    return leave(NO_ERROR);
}

int32_t SIM_LIN_DLLClearData(uint32_t hdl, uint8_t id)
{
    if (!enter(hdl))
        return 0;
    nodes[hdl].publishes[id] = 0;
    return leave(NO_ERROR);
}

/* Fills pMessage with the last frame for id seen on the net; fails if none has been. */
int32_t SIM_LIN_DLLGetData(uint32_t hdl, uint8_t id, unsigned char *pMessage)
{
    if (!enter(hdl))
        return 0;
    if (!nodes[hdl].seen[id])
        return leave(ERROR_UNKNOWN);
    memcpy(pMessage, nodes[hdl].frame[id], 8);
    return leave(NO_ERROR);
}

/* Only a master sends headers. */
int32_t SIM_LIN_DLLSendHeader(uint32_t hdl, uint8_t id)
{
    if (!enter(hdl))
        return 0;
    return leave(nodes[hdl].role == ROLE_MASTER ? header(hdl, id) : ERROR_UNKNOWN);
}

int32_t SIM_LIN_DLLInstallSchedule(uint32_t hdl, const Schedule *pSchedule)
{
    if (!enter(hdl))
        return 0;
    nodes[hdl].schedule = *pSchedule;
    return leave(NO_ERROR);
}

int32_t SIM_LIN_DLLStartSchedule(uint32_t hdl)
{
    int error = NO_ERROR;
    pthread_mutex_lock(&control);
    if (!enter(hdl)) {
        pthread_mutex_unlock(&control);
        return 0;
    }
    if (nodes[hdl].role != ROLE_MASTER) {
        error = ERROR_UNKNOWN;
    } else if (!nodes[hdl].running) {
        nodes[hdl].running = 1;
        if (pthread_create(&nodes[hdl].thread, NULL, run_schedule, &nodes[hdl]) != 0) {
            nodes[hdl].running = 0;
            error = ERROR_UNKNOWN;
        }
    }
    leave(error);
    pthread_mutex_unlock(&control);
    return error == NO_ERROR;
}

int32_t SIM_LIN_DLLGetLastError(void)
{
    int error;
    pthread_mutex_lock(&lock);
    error = last_error;
    pthread_mutex_unlock(&lock);
    return error;
}
