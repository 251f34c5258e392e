/* Stand-in for the native SimSocket runtime library (SimSocketDll), used by
 * Briberix/CaldaRex/SimSocket/SimSocket.cs and SimDHCP.cs. Simulated sockets on simulated IP nets are
 * real sockets on this machine's loopback: the simulated address a.b.c.d on net n is 127.n.c.d, with
 * the same port, so hosts on one net are told apart by the last two bytes of their address and hosts
 * in several processes can talk. Each UDP datagram, and each TCP connection once, carries the
 * sender's full simulated address ahead of the data. Address 0 means this host's own IP
 * (simSetHostIp). Multicast groups (setsockopt level 0, option 5 joins, 6 leaves) reach the members
 * in this process. A handle is the real descriptor. Failures return -1 (SOCKET_ERROR, invalid
 * handle) or FALSE and leave the Windows/Winsock error number in errno, which Mono hands to
 * Marshal.GetLastWin32Error. Host name, own IP, the DHCP name table (per net), multicast memberships
 * and the routing library path live in the calling process. */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <errno.h>
#include <fcntl.h>
#include <poll.h>
#include <unistd.h>
#include <pthread.h>
#include <arpa/inet.h>
#include <netinet/in.h>
#include <sys/socket.h>
#include <sys/uio.h>

#define MAX_FD 1024
#define MAX_GROUPS 64
#define MAX_NAMES 256
#define NAME_SIZE 256
#define SETSIZE 16             /* SIM_FD_SETSIZE */
#define WS_FIONBIO 0x8004667Eu

enum {
    ERROR_INVALID_HANDLE = 6, ERROR_INVALID_PARAMETER = 87, ERROR_BAD_PATHNAME = 161,
    WSAEINTR = 10004, WSAEACCES = 10013, WSAEFAULT = 10014, WSAEINVAL = 10022, WSAEMFILE = 10024,
    WSAEWOULDBLOCK = 10035, WSAEMSGSIZE = 10040, WSAENOPROTOOPT = 10042, WSAESOCKTNOSUPPORT = 10044,
    WSAEOPNOTSUPP = 10045, WSAEAFNOSUPPORT = 10047, WSAEADDRINUSE = 10048, WSAEADDRNOTAVAIL = 10049,
    WSAECONNRESET = 10054, WSAENOBUFS = 10055, WSAEISCONN = 10056, WSAENOTCONN = 10057,
    WSAESHUTDOWN = 10058, WSAETIMEDOUT = 10060, WSAECONNREFUSED = 10061, WSAHOST_NOT_FOUND = 11001
};

typedef struct { uint16_t family, port; uint32_t addr; uint8_t zero[8]; } SimAddr; /* wrapper's sockaddr */
typedef struct { uint32_t count; intptr_t fd[SETSIZE]; } SimFdSet;                 /* sim_fd_set */
typedef struct { int32_t sec, usec; } SimTimeval;                                 /* timeval (Winsock: two 32-bit longs) */
typedef struct { char *name; char **aliases; int16_t type, length; intptr_t *list; } Hostent;

typedef struct { int used, type; uint8_t net; uint32_t addr; } Sock; /* addr: own simulated address */
typedef struct { int used; intptr_t fd; uint32_t group; } Member;
typedef struct { int used; uint8_t net; char name[NAME_SIZE]; uint32_t addr; } Entry;

static Sock socks[MAX_FD];
static Member members[MAX_GROUPS];
static Entry names[MAX_NAMES];
static uint8_t default_net;
static uint32_t own_ip;
static char host_name[NAME_SIZE], routing_dll[4096];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static __thread Hostent host;
static __thread char host_found[NAME_SIZE], *host_aliases[1];
static __thread intptr_t host_list[2];

static int fail(int code)
{
    errno = code;
    return -1;
}

static int refuse(int code)
{
    errno = code;
    return 0;
}

/* Fails with the Winsock number for the current errno ("Socket error." for the rest). */
static int fail_errno(void)
{
    static const int map[][2] = {
        { EAGAIN, WSAEWOULDBLOCK }, { EINPROGRESS, WSAEWOULDBLOCK }, { ECONNREFUSED, WSAECONNREFUSED },
        { EADDRINUSE, WSAEADDRINUSE }, { EADDRNOTAVAIL, WSAEADDRNOTAVAIL }, { ECONNRESET, WSAECONNRESET },
        { ENOTCONN, WSAENOTCONN }, { EISCONN, WSAEISCONN }, { EPIPE, WSAESHUTDOWN }, { EMSGSIZE, WSAEMSGSIZE },
        { ETIMEDOUT, WSAETIMEDOUT }, { EINVAL, WSAEINVAL }, { EMFILE, WSAEMFILE }, { ENOBUFS, WSAENOBUFS },
        { EOPNOTSUPP, WSAEOPNOTSUPP }, { EACCES, WSAEACCES }, { EINTR, WSAEINTR }, { EFAULT, WSAEFAULT } };
    size_t i;
    for (i = 0; i < sizeof map / sizeof map[0]; i++)
        if (map[i][0] == errno)
            return fail(map[i][1]);
    return fail(-1);
}

static Sock *get(intptr_t s)
{
    if (s > 0 && s < MAX_FD && socks[s].used)
        return &socks[s];
    fail(ERROR_INVALID_HANDLE);
    return NULL;
}

/* The wrapper never sets sin_family: 0 is taken as IPv4. */
static int check(const SimAddr *a, int32_t len)
{
    if (!a || len < (int32_t)sizeof *a)
        return fail(WSAEFAULT);
    return a->family && a->family != AF_INET ? fail(WSAEAFNOSUPPORT) : 0;
}

static void put(SimAddr *a, int32_t len, uint32_t addr, uint16_t port)
{
    if (!a || len < (int32_t)sizeof *a)
        return;
    memset(a, 0, sizeof *a);
    a->family = AF_INET;
    a->port = port;
    a->addr = addr;
}

/* The loopback address carrying simulated address addr (network order) on net. */
static struct sockaddr_in real(uint8_t net, uint32_t addr, uint16_t port)
{
    struct sockaddr_in a;
    unsigned char *r = (unsigned char *)&a.sin_addr.s_addr, *s = (unsigned char *)&addr;
    memset(&a, 0, sizeof a);
    a.sin_family = AF_INET;
    a.sin_port = port;
    r[0] = 127, r[1] = net, r[2] = s[2], r[3] = s[3];
    return a;
}

static int multicast(uint32_t addr)
{
    unsigned char first = *(unsigned char *)&addr;
    return first >= 224 && first <= 239;
}

static int bind_sim(intptr_t s, Sock *k, uint32_t addr, uint16_t port)
{
    struct sockaddr_in a;
    if (!addr)
        addr = own_ip;
    a = real(k->net, addr, port);
    if (bind(s, (struct sockaddr *)&a, sizeof a) < 0)
        return fail_errno();
    k->addr = addr;
    return 0;
}

/* A socket that sends or connects unbound gets this host's address on its net first. */
static int ensure_bound(intptr_t s, Sock *k)
{
    struct sockaddr_in a;
    socklen_t n = sizeof a;
    if (getsockname(s, (struct sockaddr *)&a, &n) == 0 && a.sin_port)
        return 0;
    return bind_sim(s, k, 0, 0);
}

int32_t simSetDefaultIPNet(uint8_t net)
{
    default_net = net;
    return 0;
}

intptr_t simSocketEx(uint8_t net, int32_t af, int32_t type, int32_t protocol)
{
    int fd, one = 1;
    if (af != AF_INET)
        return fail(WSAEAFNOSUPPORT);
    if (type != SOCK_STREAM && type != SOCK_DGRAM)
        return fail(WSAESOCKTNOSUPPORT);
    if ((fd = socket(AF_INET, type, 0)) < 0)
        return fail_errno();
    if (fd >= MAX_FD) {
        close(fd);
        return fail(WSAEMFILE);
    }
    if (type == SOCK_STREAM)
        setsockopt(fd, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
    pthread_mutex_lock(&lock);
    socks[fd] = (Sock){ 1, type, net, own_ip };
    pthread_mutex_unlock(&lock);
    return fd;
}

intptr_t simSocket(int32_t af, int32_t type, int32_t protocol)
{
    return simSocketEx(default_net, af, type, protocol);
}

int32_t simBind(intptr_t s, const SimAddr *addr, int32_t len)
{
    Sock *k = get(s);
    if (!k || check(addr, len))
        return -1;
    return bind_sim(s, k, addr->addr, addr->port);
}

int32_t simListen(intptr_t s, int32_t backlog)
{
    if (!get(s))
        return -1;
    return listen(s, backlog) < 0 ? fail_errno() : 0;
}

/* The new connection's first 4 bytes are the connecting host's simulated address. */
intptr_t simAccept(intptr_t s, SimAddr *from, int32_t len)
{
    Sock *k = get(s);
    struct sockaddr_in a;
    socklen_t n = sizeof a;
    uint32_t peer;
    int fd;
    if (!k)
        return -1;
    if ((fd = accept(s, (struct sockaddr *)&a, &n)) < 0)
        return fail_errno();
    if (fd >= MAX_FD || recv(fd, &peer, 4, MSG_WAITALL) != 4) {
        close(fd);
        return fail(fd >= MAX_FD ? WSAEMFILE : WSAECONNRESET);
    }
    pthread_mutex_lock(&lock);
    socks[fd] = (Sock){ 1, k->type, k->net, k->addr };
    pthread_mutex_unlock(&lock);
    put(from, len, peer, a.sin_port);
    return fd;
}

/* Connects blocking even in non-blocking mode, so the address header can follow at once. */
int32_t simConnect(intptr_t s, const SimAddr *to, int32_t len)
{
    Sock *k = get(s);
    struct sockaddr_in a;
    int flags, r, e;
    if (!k || check(to, len) || ensure_bound(s, k))
        return -1;
    a = real(k->net, to->addr, to->port);
    flags = fcntl(s, F_GETFL);
    fcntl(s, F_SETFL, flags & ~O_NONBLOCK);
    r = connect(s, (struct sockaddr *)&a, sizeof a);
    e = errno;
    if (r == 0 && k->type == SOCK_STREAM)
        send(s, &k->addr, 4, MSG_NOSIGNAL);
    fcntl(s, F_SETFL, flags);
    errno = e;
    return r < 0 ? fail_errno() : 0;
}

static int32_t send_sim(intptr_t s, Sock *k, const void *buf, int32_t len, int32_t flags, const struct sockaddr_in *to)
{
    struct iovec v[2] = { { &k->addr, 4 }, { (void *)buf, len } };
    struct msghdr m = { (void *)to, to ? sizeof *to : 0, v, 2, NULL, 0, 0 };
    ssize_t n;
    if (k->type == SOCK_STREAM)
        m.msg_iov = v + 1, m.msg_iovlen = 1;
    if ((n = sendmsg(s, &m, flags | MSG_NOSIGNAL)) < 0)
        return fail_errno();
    return k->type == SOCK_STREAM ? n : n - 4;
}

int32_t simSend(intptr_t s, const void *buf, int32_t len, int32_t flags)
{
    Sock *k = get(s);
    return k ? send_sim(s, k, buf, len, flags, NULL) : -1;
}

/* A datagram to a multicast group goes to every member on the net bound to the port. */
int32_t simSendto(intptr_t s, const void *buf, int32_t len, int32_t flags, const SimAddr *to, int32_t tolen)
{
    Sock *k = get(s);
    struct sockaddr_in a;
    socklen_t n;
    int i;
    if (!k || check(to, tolen) || ensure_bound(s, k))
        return -1;
    if (k->type != SOCK_DGRAM || !multicast(to->addr)) {
        a = real(k->net, to->addr, to->port);
        return send_sim(s, k, buf, len, flags, &a);
    }
    pthread_mutex_lock(&lock);
    for (i = 0; i < MAX_GROUPS; i++) {
        n = sizeof a;
        if (members[i].used && members[i].group == to->addr && socks[members[i].fd].net == k->net &&
            getsockname(members[i].fd, (struct sockaddr *)&a, &n) == 0 && a.sin_port == to->port)
            send_sim(s, k, buf, len, flags, &a);
    }
    pthread_mutex_unlock(&lock);
    return len;
}

static int32_t recv_sim(intptr_t s, void *buf, int32_t len, int32_t flags, SimAddr *from, int32_t fromlen)
{
    Sock *k = get(s);
    uint32_t peer = 0;
    struct sockaddr_in a;
    struct iovec v[2] = { { &peer, 4 }, { buf, len } };
    struct msghdr m = { &a, sizeof a, v, 2, NULL, 0, 0 };
    ssize_t n;
    if (!k)
        return -1;
    if (k->type == SOCK_STREAM)
        return (n = recv(s, buf, len, flags)) < 0 ? fail_errno() : n;
    if ((n = recvmsg(s, &m, flags)) < 0)
        return fail_errno();
    if (m.msg_flags & MSG_TRUNC)
        return fail(WSAEMSGSIZE);
    put(from, fromlen, peer, a.sin_port);
    return n < 4 ? 0 : n - 4;
}

int32_t simRecv(intptr_t s, void *buf, int32_t len, int32_t flags)
{
    return recv_sim(s, buf, len, flags, NULL, 0);
}

int32_t simRecvfrom(intptr_t s, void *buf, int32_t len, int32_t flags, SimAddr *from, int32_t fromlen)
{
    return recv_sim(s, buf, len, flags, from, fromlen);
}

int32_t simShutdown(intptr_t s, int32_t how)
{
    if (!get(s))
        return -1;
    return shutdown(s, how) < 0 ? fail_errno() : 0;
}

int32_t simClosesocket(intptr_t s)
{
    int i;
    if (!get(s))
        return -1;
    pthread_mutex_lock(&lock);
    socks[s].used = 0;
    for (i = 0; i < MAX_GROUPS; i++)
        if (members[i].fd == s)
            members[i].used = 0;
    pthread_mutex_unlock(&lock);
    shutdown(s, SHUT_RDWR); /* ends calls blocked on it in other threads */
    close(s);
    return 0;
}

int32_t simIoctlsocket(intptr_t s, uint32_t cmd, uint32_t *arg)
{
    int flags;
    if (!get(s))
        return -1;
    if (cmd != WS_FIONBIO || !arg)
        return fail(WSAEINVAL);
    flags = fcntl(s, F_GETFL);
    return fcntl(s, F_SETFL, *arg ? flags | O_NONBLOCK : flags & ~O_NONBLOCK) < 0 ? fail_errno() : 0;
}

/* Level 0: option 5 joins the ip_mreq's group, option 6 leaves it. */
int32_t simSetsockopt(intptr_t s, int32_t level, int32_t opt, const uint8_t *val, int32_t len)
{
    Sock *k = get(s);
    uint32_t group;
    int i, slot = -1, error = 0;
    if (!k)
        return -1;
    if (level != 0 || (opt != 5 && opt != 6))
        return fail(WSAENOPROTOOPT);
    if (!val || len < 8)
        return fail(WSAEFAULT);
    memcpy(&group, val, 4);
    if (k->type != SOCK_DGRAM || !multicast(group))
        return fail(WSAEINVAL);
    pthread_mutex_lock(&lock);
    for (i = 0; i < MAX_GROUPS && !(members[i].used && members[i].fd == s && members[i].group == group); i++)
        if (!members[i].used && slot < 0)
            slot = i;
    if (opt == 6)
        i < MAX_GROUPS ? (void)(members[i].used = 0) : (void)(error = WSAEADDRNOTAVAIL);
    else if (i < MAX_GROUPS || slot < 0)
        error = i < MAX_GROUPS ? WSAEADDRINUSE : WSAENOBUFS;
    else
        members[slot] = (Member){ 1, s, group };
    pthread_mutex_unlock(&lock);
    return error ? fail(error) : 0;
}

/* Leaves in each set the handles that are ready and returns their count. */
int32_t simSelect(uint32_t nfds, SimFdSet *r, SimFdSet *w, SimFdSet *e, const SimTimeval *t)
{
    SimFdSet *sets[3] = { r, w, e };
    static const short asked[3] = { POLLIN, POLLOUT, POLLPRI };
    static const short ready[3] = { POLLIN | POLLHUP | POLLERR, POLLOUT, POLLPRI | POLLERR };
    struct pollfd p[3 * SETSIZE];
    int i, j, n = 0, count = 0, ms = -1;
    uint32_t kept;
    for (i = 0; i < 3; i++)
        for (j = 0; sets[i] && j < (int)sets[i]->count && j < SETSIZE; j++, n++) {
            if (!get(sets[i]->fd[j]))
                return -1;
            p[n].fd = sets[i]->fd[j];
            p[n].events = asked[i];
        }
    if (t)
        ms = (int)(t->sec * 1000 + (t->usec + 999) / 1000);
    if (poll(p, n, ms) < 0)
        return fail_errno();
    for (n = 0, i = 0; i < 3; i++) {
        for (kept = 0, j = 0; sets[i] && j < (int)sets[i]->count && j < SETSIZE; j++, n++)
            if (p[n].revents & ready[i])
                sets[i]->fd[kept++] = sets[i]->fd[j];
        if (sets[i])
            sets[i]->count = kept, count += kept;
    }
    return count;
}

int32_t setRoutingDll(const char *path, int32_t len)
{
    if (!path || len <= 0 || len >= (int32_t)sizeof routing_dll)
        return fail(ERROR_BAD_PATHNAME);
    pthread_mutex_lock(&lock);
    snprintf(routing_dll, len + 1, "%s", path);
    pthread_mutex_unlock(&lock);
    return 0;
}

int32_t simSetHostName(const char *name)
{
    if (!name || strlen(name) >= NAME_SIZE)
        return refuse(ERROR_INVALID_PARAMETER);
    pthread_mutex_lock(&lock);
    strcpy(host_name, name);
    pthread_mutex_unlock(&lock);
    return 1;
}

int32_t simSetHostIp(const char *ip)
{
    uint32_t addr;
    if (!ip || inet_pton(AF_INET, ip, &addr) != 1)
        return refuse(ERROR_INVALID_PARAMETER);
    own_ip = addr;
    return 1;
}

int32_t simGethostname(char *name, int32_t len)
{
    int r = 0;
    pthread_mutex_lock(&lock);
    if (!name || len <= (int32_t)strlen(host_name))
        r = fail(WSAEFAULT);
    else
        strcpy(name, host_name);
    pthread_mutex_unlock(&lock);
    return r;
}

int32_t simGetOwnIP(uint32_t *addr)
{
    if (!addr)
        return fail(WSAEFAULT);
    *addr = own_ip;
    return 0;
}

/* The entry of that name (case ignored) on that net, or -1. Called with the lock held. */
static int find_name(uint8_t net, const char *name)
{
    int i;
    for (i = 0; i < MAX_NAMES; i++)
        if (names[i].used && names[i].net == net && !strcasecmp(names[i].name, name))
            return i;
    return -1;
}

int32_t simDHCPAddTableEntryEx(uint8_t net, const char *name, uint32_t addr)
{
    int i;
    if (!name || !*name || strlen(name) >= NAME_SIZE)
        return refuse(ERROR_INVALID_PARAMETER);
    pthread_mutex_lock(&lock);
    if ((i = find_name(net, name)) < 0) {
        for (i = 0; i < MAX_NAMES && names[i].used; i++)
            ;
        if (i < MAX_NAMES) {
            names[i] = (Entry){ 1, net, "", addr };
            strcpy(names[i].name, name);
        }
    }
    if (i < MAX_NAMES)
        names[i].addr = addr;
    pthread_mutex_unlock(&lock);
    return i < MAX_NAMES ? 1 : refuse(WSAENOBUFS);
}

int32_t simDHCPAddTableEntry(const char *name, uint32_t addr)
{
    return simDHCPAddTableEntryEx(default_net, name, addr);
}

int32_t simDHCPClearTable(void)
{
    pthread_mutex_lock(&lock);
    memset(names, 0, sizeof names);
    pthread_mutex_unlock(&lock);
    return 1;
}

/* A dotted address resolves to itself, a name through the net's table. The result is per thread. */
void *simGethostbynameEx(uint8_t net, const char *name)
{
    uint32_t addr;
    int i;
    if (!name || strlen(name) >= NAME_SIZE) {
        errno = ERROR_INVALID_PARAMETER;
        return NULL;
    }
    if (inet_pton(AF_INET, name, &addr) != 1) {
        pthread_mutex_lock(&lock);
        i = find_name(net, name);
        addr = i >= 0 ? names[i].addr : 0;
        pthread_mutex_unlock(&lock);
        if (i < 0) {
            errno = WSAHOST_NOT_FOUND;
            return NULL;
        }
    }
    strcpy(host_found, name);
    host_list[0] = addr;
    host_list[1] = 0;
    host = (Hostent){ host_found, host_aliases, AF_INET, 4, host_list };
    return &host;
}

void *simGethostbyname(const char *name)
{
    return simGethostbynameEx(default_net, name);
}
