/* Stand-in for the native SimSerial runtime library (simulated UARTs), used by
 * Briberix/CaldaRex/SimSerial/SimSerial.cs. A UART is a (module, port) pair, created on first use.
 * PortConnect links two UARTs both ways: bytes sent on one land in the other's receive buffer.
 * Bytes sent on an unlinked UART are lost on the line. State lives in the calling process. */
#include <stdint.h>
#include <string.h>
#include <pthread.h>
#include <time.h>
#include <errno.h>

#define MAX_UARTS 64
#define BUF_SIZE 4096
#define INFINITE 0xFFFFFFFFu

typedef struct {
    int used, module, port;
    int init, baud, parity, databits; /* parity and databits: positions in the wrapper's enums */
    int peer;                         /* index of the linked UART, -1 if none */
    unsigned char rx[BUF_SIZE];
    int head, count;
} Uart;

static Uart uarts[MAX_UARTS];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t changed = PTHREAD_COND_INITIALIZER;

/* Finds the UART (module, port) or makes it; -1 when the table is full. Called with the lock held. */
static int uart(int module, int port)
{
    int i, slot = -1;
    for (i = 0; i < MAX_UARTS; i++) {
        if (uarts[i].used && uarts[i].module == module && uarts[i].port == port)
            return i;
        if (!uarts[i].used && slot < 0)
            slot = i;
    }
    if (slot >= 0) {
        memset(&uarts[slot], 0, sizeof(Uart));
        uarts[slot].used = 1;
        uarts[slot].module = module;
        uarts[slot].port = port;
        uarts[slot].databits = 3; /* DataBits.Eight until Init says otherwise */
        uarts[slot].peer = -1;
    }
    return slot;
}

static void unlink_uart(int u)
{
    if (u >= 0 && uarts[u].peer >= 0) {
        uarts[uarts[u].peer].peer = -1;
        uarts[u].peer = -1;
        /* A writer waiting for room on the line may now send. */
        pthread_cond_broadcast(&changed);
    }
}

/* Room for sending: what the linked receiver can still take; an unlinked line takes everything. */
static int space(int u)
{
    if (u < 0)
        return 0;
    return uarts[u].peer < 0 ? BUF_SIZE : BUF_SIZE - uarts[uarts[u].peer].count;
}

/* Sends up to n bytes without waiting; returns how many went. Called with the lock held. */
static int send_bytes(int u, const unsigned char *data, int n)
{
    int i, p;
    unsigned char mask;
    if (u < 0 || n <= 0)
        return 0;
    if (n > space(u))
        n = space(u);
    p = uarts[u].peer;
    if (p >= 0) {
        mask = (unsigned char)(0xFF >> (3 - uarts[u].databits)); /* 5 to 8 data bits */
        for (i = 0; i < n; i++)
            uarts[p].rx[(uarts[p].head + uarts[p].count++) % BUF_SIZE] = data[i] & mask;
        pthread_cond_broadcast(&changed);
    }
    return n;
}

/* Takes up to n received bytes without waiting; returns how many came. Called with the lock held. */
static int receive_bytes(int u, unsigned char *data, int n)
{
    int i;
    if (u < 0 || n <= 0)
        return 0;
    if (n > uarts[u].count)
        n = uarts[u].count;
    for (i = 0; i < n; i++) {
        data[i] = uarts[u].rx[uarts[u].head];
        uarts[u].head = (uarts[u].head + 1) % BUF_SIZE;
        uarts[u].count--;
    }
    if (n > 0)
        pthread_cond_broadcast(&changed);
    return n;
}

static struct timespec deadline(uint32_t ms)
{
    struct timespec t;
    clock_gettime(CLOCK_REALTIME, &t);
    t.tv_sec += ms / 1000;
    t.tv_nsec += (long)(ms % 1000) * 1000000L;
    if (t.tv_nsec >= 1000000000L) {
        t.tv_sec++;
        t.tv_nsec -= 1000000000L;
    }
    return t;
}

/* Moves up to size bytes, waiting for room (write) or data (read) until the timeout runs out. */
static uint32_t transfer(int module, int port, uint32_t ms, unsigned char *data, uint32_t size, int write)
{
    uint32_t done = 0;
    int u, timedout = 0;
    struct timespec end = deadline(ms);
    pthread_mutex_lock(&lock);
    u = uart(module, port);
    while (u >= 0 && done < size) {
        done += write ? send_bytes(u, data + done, (int)(size - done)) : receive_bytes(u, data + done, (int)(size - done));
        if (done == size || timedout || ms == 0)
            break;
        if (ms == INFINITE)
            pthread_cond_wait(&changed, &lock);
        else
            timedout = pthread_cond_timedwait(&changed, &lock, &end) == ETIMEDOUT;
    }
    pthread_mutex_unlock(&lock);
    return done;
}

void SimSerialDLLPortConnect(int32_t module1, int32_t port1, int32_t module2, int32_t port2)
{
    int a, b;
    pthread_mutex_lock(&lock);
    a = uart(module1, port1);
    b = uart(module2, port2);
    if (a >= 0 && b >= 0 && a != b) {
        unlink_uart(a);
        unlink_uart(b);
        uarts[a].peer = b;
        uarts[b].peer = a;
    }
    pthread_mutex_unlock(&lock);
}

void SimSerialDLLPortDisconnect(int32_t module, int32_t port)
{
    pthread_mutex_lock(&lock);
    unlink_uart(uart(module, port));
    pthread_mutex_unlock(&lock);
}

void SimSerialDLLInit(int32_t module, int32_t port, int32_t baudRate, int32_t parity, int32_t databits)
{
    int u;
    pthread_mutex_lock(&lock);
    u = uart(module, port);
    if (u >= 0) {
        uarts[u].baud = baudRate;
        uarts[u].parity = parity;
        uarts[u].databits = databits >= 0 && databits <= 3 ? databits : 3;
        uarts[u].init = 1;
    }
    pthread_mutex_unlock(&lock);
}

/* 0 is Status.OK (the UART has been initialised), 1 is Status.NOT_OK. */
void SimSerialDLLGetStatus(int32_t module, int32_t port, int32_t *ls)
{
    int u;
    pthread_mutex_lock(&lock);
    u = uart(module, port);
    *ls = u >= 0 && uarts[u].init ? 0 : 1;
    pthread_mutex_unlock(&lock);
}

void SimSerialDLLSpaceInSendBuffer(int32_t module, int32_t port, int32_t *spaceFree)
{
    pthread_mutex_lock(&lock);
    *spaceFree = space(uart(module, port));
    pthread_mutex_unlock(&lock);
}

void SimSerialDLLSend(int32_t module, int32_t port, int32_t nChars, const unsigned char *chars)
{
    pthread_mutex_lock(&lock);
    send_bytes(uart(module, port), chars, nChars);
    pthread_mutex_unlock(&lock);
}

void SimSerialDLLCharsInReceiveBuffer(int32_t module, int32_t port, int32_t *chars)
{
    int u;
    pthread_mutex_lock(&lock);
    u = uart(module, port);
    *chars = u >= 0 ? uarts[u].count : 0;
    pthread_mutex_unlock(&lock);
}

void SimSerialDLLReceive(int32_t module, int32_t port, int32_t nChars, unsigned char *chars)
{
    pthread_mutex_lock(&lock);
    receive_bytes(uart(module, port), chars, nChars);
    pthread_mutex_unlock(&lock);
}

void SimSerialDLLWrite(int32_t module, int32_t port, uint32_t mSecTimeout, unsigned char *data, uint32_t size, uint32_t *sizeWritten)
{
    *sizeWritten = transfer(module, port, mSecTimeout, data, size, 1);
}

void SimSerialDLLRead(int32_t module, int32_t port, uint32_t mSecTimeout, unsigned char *data, uint32_t size, uint32_t *sizeRead)
{
    *sizeRead = transfer(module, port, mSecTimeout, data, size, 0);
}
