/* Stand-in for SimIoPortDLL, the simulation runtime's IO-port library imported by
 * Briberix.CaldaRex.SimIoPort (Briberix/CaldaRex/SimIoPort). Exports the 32 entry points that class imports.
 *
 * One table of named ports is shared by every process on the machine: the file
 * /dev/shm/SimIoPortDLL is mapped into each process and guarded by a process-shared robust mutex
 * kept in the mapping. A port's handle is its index in the table; entries are never removed, so
 * indexes and handles stay stable. Fixed limits: MAX_PORTS ports of at most MAX_SIZE value bytes,
 * PROBE_SAMPLES logged changes per probe.
 *
 * A reader sees the tool-master override value while enabled, else the override value while
 * enabled, else the fault-injection value while enabled, else the written value. A probe logs each
 * written value change, from the first write equal to its trigger value on, as an int32 time in
 * ms since the last IoProbeResetTime followed by the port's size bytes. */
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdint.h>
#include <string.h>
#include <sys/file.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define MAX_PORTS 256
#define MAX_NAME 100
#define MAX_SIZE 64
#define PROBE_SAMPLES 32
#define MAGIC 0x53494f31u
enum { TOOLMASTER, OVERRIDE, FAULT, KINDS }; /* in read order */

typedef struct { char name[MAX_NAME]; int32_t size; int32_t inUse; } IoInfo;

typedef struct {
    IoInfo info;
    char ackEnabled;
    int32_t relayInUse;
    int32_t enabled[KINDS];
    uint8_t value[MAX_SIZE];
    uint8_t alt[KINDS][MAX_SIZE];
    int32_t probeActive, triggered, triggerValue, rdPtr, wrPtr;
    int32_t sampleTime[PROBE_SAMPLES];
    uint8_t sample[PROBE_SAMPLES][MAX_SIZE];
} Port;

typedef struct {
    uint32_t magic, bytes;
    pthread_mutex_t lock;
    int32_t count;
    int64_t probeBase;
    Port port[MAX_PORTS];
} Table;

static Table *table;
static pthread_once_t once = PTHREAD_ONCE_INIT;

static int64_t clock_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (int64_t)ts.tv_sec * 1000 + ts.tv_nsec / 1000000;
}

/* Maps the shared file; the first process (or one finding an older layout) sets it up under flock. */
static void map_table(void)
{
    int fd = open("/dev/shm/SimIoPortDLL", O_RDWR | O_CREAT, 0666);
    if (fd < 0) return;
    fchmod(fd, 0666);
    flock(fd, LOCK_EX);
    struct stat st;
    if (fstat(fd, &st) == 0 && (st.st_size == sizeof(Table) || ftruncate(fd, sizeof(Table)) == 0)) {
        Table *t = mmap(NULL, sizeof(Table), PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0);
        if (t != MAP_FAILED) {
            if (t->magic != MAGIC || t->bytes != sizeof(Table)) {
                memset(t, 0, sizeof(Table));
                pthread_mutexattr_t a;
                pthread_mutexattr_init(&a);
                pthread_mutexattr_setpshared(&a, PTHREAD_PROCESS_SHARED);
                pthread_mutexattr_setrobust(&a, PTHREAD_MUTEX_ROBUST);
                pthread_mutex_init(&t->lock, &a);
                t->probeBase = clock_ms();
                t->bytes = sizeof(Table);
                t->magic = MAGIC;
            }
            table = t;
        }
    }
    flock(fd, LOCK_UN);
    close(fd);
}

static Table *lock(void)
{
    pthread_once(&once, map_table);
    if (!table) return NULL;
    if (pthread_mutex_lock(&table->lock) == EOWNERDEAD) pthread_mutex_consistent(&table->lock);
    return table;
}

static void unlock(void) { pthread_mutex_unlock(&table->lock); }

/* Locks the table and returns the port of handle/index h, or NULL (and no lock held). */
static Port *port_at(int h)
{
    Table *t = lock();
    if (!t) return NULL;
    if (h >= 0 && h < t->count) return &t->port[h];
    unlock();
    return NULL;
}

/* The index of the port of that name, or -1. Called with the lock held. */
static int find(Table *t, const char *name)
{
    for (int i = 0; name && i < t->count; i++)
        if (strncmp(t->port[i].info.name, name, MAX_NAME - 1) == 0) return i;
    return -1;
}

static Port *port_named(const char *name)
{
    Table *t = lock();
    if (!t) return NULL;
    int i = find(t, name);
    if (i >= 0) return &t->port[i];
    unlock();
    return NULL;
}

static int copy_size(Port *p, int size) { return size < 0 ? 0 : size < p->info.size ? size : p->info.size; }

static int connect_port(const char *name, int size, char ack, int setAck)
{
    Table *t = lock();
    if (!t) return -1;
    int h = find(t, name);
    if (h < 0 && name && *name && size > 0 && size <= MAX_SIZE && t->count < MAX_PORTS) {
        h = t->count++;
        memset(&t->port[h], 0, sizeof(Port));
        strncpy(t->port[h].info.name, name, MAX_NAME - 1);
        t->port[h].info.size = size;
    }
    if (h >= 0) {
        t->port[h].info.inUse = 1;
        if (setAck) t->port[h].ackEnabled = ack;
    }
    unlock();
    return h;
}

int IoConnectDLL(const char *name, int size) { return connect_port(name, size, 0, 0); }

int IoConnectAckDLL(const char *name, int size, char activateFlag) { return connect_port(name, size, activateFlag, 1); }

void IoDisconnectAllDLL(void)
{
    Table *t = lock();
    if (!t) return;
    for (int i = 0; i < t->count; i++) t->port[i].info.inUse = 0;
    unlock();
}

void IoReadDLL(int hIo, uint8_t *dest, int size)
{
    Port *p = port_at(hIo);
    if (!p) return;
    const uint8_t *src = p->value;
    for (int k = 0; k < KINDS; k++)
        if (p->enabled[k]) { src = p->alt[k]; break; }
    memcpy(dest, src, copy_size(p, size));
    unlock();
}

void IoWriteDLL(int hIo, const uint8_t *source, int size)
{
    Port *p = port_at(hIo);
    if (!p) return;
    int n = copy_size(p, size);
    int changed = memcmp(p->value, source, n) != 0;
    memcpy(p->value, source, n);
    if (p->probeActive && !p->triggered) {
        int32_t v = 0;
        memcpy(&v, p->value, p->info.size < 4 ? p->info.size : 4);
        p->triggered = v == p->triggerValue;
        changed = p->triggered; /* the triggering write is the first logged change */
    }
    if (p->probeActive && p->triggered && changed && p->wrPtr - p->rdPtr < PROBE_SAMPLES) {
        int s = p->wrPtr++ % PROBE_SAMPLES;
        p->sampleTime[s] = (int32_t)(clock_ms() - table->probeBase);
        memcpy(p->sample[s], p->value, p->info.size);
    }
    unlock();
}

int IoGetNumEntriesDLL(void)
{
    Table *t = lock();
    if (!t) return -1;
    int n = t->count;
    unlock();
    return n;
}

void IoGetInfoDLL(int index, IoInfo *info)
{
    Port *p = port_at(index);
    if (!p) return;
    *info = p->info;
    unlock();
}

int IoGetBaseAddressDLL(int hIo)
{
    Port *p = port_at(hIo);
    if (!p) return -1;
    int offset = (int)((char *)p->value - (char *)table);
    unlock();
    return offset;
}

void IoGetInformationDLL(int index, char *name, uint32_t nameLength, int32_t *size, int32_t *inUse)
{
    Port *p = port_at(index);
    if (!p) return;
    if (nameLength > 0) {
        strncpy(name, p->info.name, nameLength - 1);
        name[nameLength - 1] = 0;
    }
    *size = p->info.size;
    *inUse = p->info.inUse;
    unlock();
}

uint32_t IoGetNameLengthDLL(int index)
{
    Port *p = port_at(index);
    if (!p) return 0;
    uint32_t n = strlen(p->info.name) + 1;
    unlock();
    return n;
}

void IoFaultInjectionUseRelayDLL(int hIo, int relayInUse)
{
    Port *p = port_at(hIo);
    if (!p) return;
    p->relayInUse = relayInUse;
    unlock();
}

int IoFaultInjectionRelayInUseDLL(int hIo)
{
    Port *p = port_at(hIo);
    if (!p) return -1;
    int r = p->relayInUse;
    unlock();
    return r;
}

static void set_enabled(int hIo, int kind, int on)
{
    Port *p = port_at(hIo);
    if (!p) return;
    p->enabled[kind] = on;
    unlock();
}

static int is_enabled(int hIo, int kind)
{
    Port *p = port_at(hIo);
    if (!p) return -1;
    int on = p->enabled[kind];
    unlock();
    return on;
}

static void copy_alt(int hIo, int kind, uint8_t *buffer, int size, int set)
{
    Port *p = port_at(hIo);
    if (!p) return;
    if (set) memcpy(p->alt[kind], buffer, copy_size(p, size));
    else memcpy(buffer, p->alt[kind], copy_size(p, size));
    unlock();
}

/* The Enable, Disable, SetValue, GetValue and IsEnabled calls of one override kind. */
#define OVERRIDE_CALLS(Prefix, kind) \
    void Prefix##EnableDLL(int hIo) { set_enabled(hIo, kind, 1); } \
    void Prefix##DisableDLL(int hIo) { set_enabled(hIo, kind, 0); } \
    void Prefix##SetValueDLL(int hIo, uint8_t *source, int size) { copy_alt(hIo, kind, source, size, 1); } \
    void Prefix##GetValueDLL(int hIo, uint8_t *dest, int size) { copy_alt(hIo, kind, dest, size, 0); } \
    int Prefix##IsEnabledDLL(int hIo) { return is_enabled(hIo, kind); }

OVERRIDE_CALLS(IoToolMasterOverride, TOOLMASTER)
OVERRIDE_CALLS(IoOverride, OVERRIDE)
OVERRIDE_CALLS(IoFaultInjection, FAULT)

/* Probe calls return 0 (or the count read) on success, -1 when no port has that name. */
int IoProbeActivateDLL(const char *name, int triggerValue)
{
    Port *p = port_named(name);
    if (!p) return -1;
    p->probeActive = 1;
    p->triggered = 0;
    p->triggerValue = triggerValue;
    p->rdPtr = p->wrPtr = 0;
    unlock();
    return 0;
}

int IoReadProbeDLL(const char *name, uint8_t *dest, int nrOfValues)
{
    Port *p = port_named(name);
    if (!p) return -1;
    int n = 0;
    for (; n < nrOfValues && p->rdPtr < p->wrPtr; n++) {
        int s = p->rdPtr++ % PROBE_SAMPLES;
        memcpy(dest, &p->sampleTime[s], 4);
        memcpy(dest + 4, p->sample[s], p->info.size);
        dest += 4 + p->info.size;
    }
    unlock();
    return n;
}

int IoProbeDeactivateDLL(const char *name)
{
    Port *p = port_named(name);
    if (!p) return -1;
    p->probeActive = 0;
    unlock();
    return 0;
}

int IoIsProbeActivatedDLL(const char *name)
{
    Port *p = port_named(name);
    if (!p) return -1;
    int on = p->probeActive;
    unlock();
    return on;
}

void IoProbeResetTimeDLL(void)
{
    Table *t = lock();
    if (!t) return;
    t->probeBase = clock_ms();
    unlock();
}
