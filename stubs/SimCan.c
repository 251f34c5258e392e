/* Stand-in for the native CAN runtime library SimCan (SimCan.dll), imported by the
 * Briberix.CaldaRex.SimCan wrapper in TCSimCan. Nets by name (CAN1, CAN2, BROADCAST, USBCAN0);
 * each open gives a handle. A frame sent on a handle is copied to the queue of every other handle
 * open on that net (a frame sent on BROADCAST to every other open handle); a receive waits up to its
 * timeout for a frame that passes the selection. Statistics and the last time stamp (microseconds
 * since the first init) are kept per handle. State lives in the calling process. */
#include <errno.h>
#include <pthread.h>
#include <stddef.h>
#include <stdint.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define MAX_HANDLES 64
#define QUEUE_LEN 256
#define BROADCAST 2
#define STANDARD_FRAME 0 /* CanSend carries no frame type: every frame sent is a standard frame */

typedef struct { uint32_t id; int32_t length; uint8_t data[8]; } CanMsg;
typedef struct { uint32_t sent, received, dropped; } CanStatistics;
typedef struct { CanMsg msg; uint64_t stamp; } Frame;
typedef struct {
  int open, net, head, count;
  uint32_t lost; /* frames lost to a full queue since the last receive */
  Frame queue[QUEUE_LEN];
  CanStatistics stat;
  uint64_t stamp;
} Handle;

static const char *nets[] = { "CAN1", "CAN2", "BROADCAST", "USBCAN0" };
static Handle handles[MAX_HANDLES + 1]; /* handle 0 is never given out */
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t arrived;
static pthread_once_t once = PTHREAD_ONCE_INIT;
static struct timespec start;

static void init(void)
{
  pthread_condattr_t a;
  pthread_condattr_init(&a);
  pthread_condattr_setclock(&a, CLOCK_MONOTONIC);
  pthread_cond_init(&arrived, &a);
  clock_gettime(CLOCK_MONOTONIC, &start);
}

static uint64_t now_us(void)
{
  struct timespec t;
  clock_gettime(CLOCK_MONOTONIC, &t);
  return (uint64_t)(t.tv_sec - start.tv_sec) * 1000000 + (t.tv_nsec - start.tv_nsec) / 1000;
}

static Handle *get(int32_t hdl)
{
  return hdl > 0 && hdl <= MAX_HANDLES && handles[hdl].open ? &handles[hdl] : NULL;
}

/* NULL takes every ID; otherwise a negative first entry rejects the IDs after it, any other first
 * entry accepts only them. The first entry is never compared with an ID. */
static int passes(const int32_t *sel, int32_t n, uint32_t id)
{
  if (!sel) return 1;
  int reject = n > 0 && sel[0] < 0;
  for (int i = 1; i < n; i++)
    if ((int64_t)sel[i] == (int64_t)id) return !reject;
  return reject;
}

int32_t SIM_CAN_DLLInit(void)
{
  pthread_once(&once, init);
  return 1;
}

int32_t SIM_CAN_DLLOpen(const char *name)
{
  SIM_CAN_DLLInit();
  int net = -1;
  for (int i = 0; i < (int)(sizeof nets / sizeof nets[0]); i++)
    if (name && strcmp(name, nets[i]) == 0) net = i;
  if (net < 0) return 0;
  pthread_mutex_lock(&lock);
  int hdl = 1;
  while (hdl <= MAX_HANDLES && handles[hdl].open) hdl++;
  if (hdl > MAX_HANDLES) hdl = 0;
  else {
    memset(&handles[hdl], 0, sizeof(Handle));
    handles[hdl].open = 1;
    handles[hdl].net = net;
  }
  pthread_mutex_unlock(&lock);
  return hdl;
}

int32_t SIM_CAN_DLLClose(int32_t hdl)
{
  pthread_mutex_lock(&lock);
  Handle *h = get(hdl);
  if (h) h->open = 0;
  pthread_cond_broadcast(&arrived); /* a receive waiting on this handle returns */
  pthread_mutex_unlock(&lock);
  return h != NULL;
}

int32_t SIM_CAN_DLLSend(int32_t hdl, const CanMsg *msg, uint32_t len, uint32_t delay)
{
  if (delay) usleep(delay * 1000u);
  pthread_mutex_lock(&lock);
  Handle *h = get(hdl);
  if (!h || len > 8) {
    pthread_mutex_unlock(&lock);
    return 0;
  }
  Frame f = { { msg->id, (int32_t)len, { 0 } }, now_us() };
  memcpy(f.msg.data, msg->data, len);
  for (int i = 1; i <= MAX_HANDLES; i++) {
    Handle *o = &handles[i];
    if (!o->open || o == h || (o->net != h->net && h->net != BROADCAST)) continue;
    if (o->count == QUEUE_LEN) {
      o->lost++;
      o->stat.dropped++;
    } else
      o->queue[(o->head + o->count++) % QUEUE_LEN] = f;
  }
  h->stat.sent++;
  h->stamp = f.stamp;
  pthread_cond_broadcast(&arrived);
  pthread_mutex_unlock(&lock);
  return 1;
}

/* 1 when a frame passing the selection arrived (msg and len filled in), 0 when the time ran out.
 * drop gets the frames this call rejected plus those lost to a full queue since the last receive. */
int32_t SIM_CAN_DLLReceive(int32_t hdl, CanMsg *msg, uint32_t *len, const int32_t *sel, int32_t nsel,
                           int32_t type, uint32_t *drop, uint32_t ms)
{
  struct timespec end;
  clock_gettime(CLOCK_MONOTONIC, &end);
  end.tv_sec += ms / 1000;
  end.tv_nsec += (long)(ms % 1000) * 1000000;
  if (end.tv_nsec >= 1000000000) { end.tv_sec++; end.tv_nsec -= 1000000000; }
  uint32_t rejected = 0;
  int got = 0, timed_out = 0;
  Handle *h;
  pthread_mutex_lock(&lock);
  while ((h = get(hdl)) != NULL) {
    while (h->count && !got) {
      Frame f = h->queue[h->head];
      h->head = (h->head + 1) % QUEUE_LEN;
      h->count--;
      if (type == STANDARD_FRAME && passes(sel, nsel, f.msg.id)) {
        *msg = f.msg;
        *len = (uint32_t)f.msg.length;
        h->stat.received++;
        h->stamp = f.stamp;
        got = 1;
      } else {
        rejected++;
        h->stat.dropped++;
      }
    }
    if (got || timed_out) break;
    timed_out = pthread_cond_timedwait(&arrived, &lock, &end) == ETIMEDOUT;
  }
  if (h) {
    *drop = rejected + h->lost;
    h->lost = 0;
  }
  pthread_mutex_unlock(&lock);
  return got;
}

/* Copies one field of a handle out under the lock; 0 for an unknown handle. */
static int32_t read_handle(int32_t hdl, void *out, size_t offset, size_t size)
{
  pthread_mutex_lock(&lock);
  Handle *h = get(hdl);
  if (h) memcpy(out, (char *)h + offset, size);
  pthread_mutex_unlock(&lock);
  return h != NULL;
}

int32_t SIM_CAN_DLLGetStatistics(int32_t hdl, CanStatistics *stat)
{
  return read_handle(hdl, stat, offsetof(Handle, stat), sizeof *stat);
}

int32_t SIM_CAN_DLLGetLastTimeStamp(int32_t hdl, uint64_t *stamp)
{
  return read_handle(hdl, stamp, offsetof(Handle, stamp), sizeof *stamp);
}
