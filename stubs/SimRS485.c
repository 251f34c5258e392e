/* Stand-in for the native SimRS485 runtime library (simulated RS485 nets), used by
 * Briberix/CaldaRex/SimRS485/SimRS485.cs. Open(net name) gives a handle; bytes sent on a handle are
 * appended to the receive buffer of every other handle open on the same net. Functions returning
 * int32_t are BOOLs. State lives in the calling process. */
#include <stdint.h>
#include <string.h>
#include <pthread.h>

#define MAX_HANDLES 64
#define NAME_SIZE 256
#define BUF_SIZE 4096

typedef struct {
    int used;
    char net[NAME_SIZE];
    unsigned char rx[BUF_SIZE];
    uint32_t count;
} Node;

static Node nodes[MAX_HANDLES];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* Takes the lock if the handle is open; a closed or unopened (-1) handle is refused. */
static int enter(int32_t h)
{
    pthread_mutex_lock(&lock);
    if (h >= 0 && h < MAX_HANDLES && nodes[h].used)
        return 1;
    pthread_mutex_unlock(&lock);
    return 0;
}

static int leave(void)
{
    pthread_mutex_unlock(&lock);
    return 1;
}

int32_t SimRS485DLLOpen(const char *netName)
{
    int h;
    if (netName == NULL || strlen(netName) >= NAME_SIZE)
        return -1;
    pthread_mutex_lock(&lock);
    for (h = 0; h < MAX_HANDLES && nodes[h].used; h++)
        ;
    if (h < MAX_HANDLES) {
        memset(&nodes[h], 0, sizeof(Node));
        nodes[h].used = 1;
        strcpy(nodes[h].net, netName);
    } else {
        h = -1;
    }
    pthread_mutex_unlock(&lock);
    return h;
}

int32_t SimRS485DLLClose(int32_t handle)
{
    if (!enter(handle))
        return 0;
    nodes[handle].used = 0;
    return leave();
}

/* A receiver whose buffer is full loses the bytes that don't fit. */
int32_t SimRS485DLLSend(int32_t handle, const unsigned char *data, uint32_t dataLength)
{
    int h;
    uint32_t n;
    if (!enter(handle))
        return 0;
    for (h = 0; h < MAX_HANDLES; h++) {
        if (h == handle || !nodes[h].used || strcmp(nodes[h].net, nodes[handle].net) != 0)
            continue;
        n = BUF_SIZE - nodes[h].count < dataLength ? BUF_SIZE - nodes[h].count : dataLength;
        memcpy(nodes[h].rx + nodes[h].count, data, n);
        nodes[h].count += n;
    }
    return leave();
}

int32_t SimRS485DLLReceive(int32_t handle, unsigned char *data, uint32_t *dataLength, uint32_t maxDataLength)
{
    uint32_t n;
    if (!enter(handle))
        return 0;
    n = nodes[handle].count < maxDataLength ? nodes[handle].count : maxDataLength;
    memcpy(data, nodes[handle].rx, n);
    memmove(nodes[handle].rx, nodes[handle].rx + n, nodes[handle].count - n);
    nodes[handle].count -= n;
    *dataLength = n;
    return leave();
}

int32_t SimRS485DLLBytesInBuffer(int32_t handle, uint32_t *nrOfBytes)
{
    if (!enter(handle))
        return 0;
    *nrOfBytes = nodes[handle].count;
    return leave();
}

int32_t SimRS485DLLFlushBuffer(int32_t handle)
{
    if (!enter(handle))
        return 0;
    nodes[handle].count = 0;
    return leave();
}
