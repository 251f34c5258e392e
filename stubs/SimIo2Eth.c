/* Stand-in for the native SimIo2Eth library (SimIo2Eth.dll) that SimIo2EthCS imports.
 * StartServer opens a TCP listener on the given port of this machine and returns at once; each
 * Execute waits at most 100 ms, accepts new clients and reads what they send, and reports every
 * connection, disconnection and received text through the registered log callback. An idle
 * Execute logs nothing. */
#include <arpa/inet.h>
#include <netinet/in.h>
#include <poll.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define MAX_CLIENTS 32

typedef void (*LogCallback)(const char *text);

static LogCallback log_callback;
static int listener = -1;
static int clients[MAX_CLIENTS];
/* Each client's address, taken at accept: a peer that has reset has none to ask for later. */
static char names[MAX_CLIENTS][64];
static int client_count;

static void log_text(const char *text)
{
    LogCallback cb = log_callback;
    if (cb)
        cb(text);
}

static void peer_name(int fd, char *out, size_t size)
{
    struct sockaddr_in addr;
    socklen_t len = sizeof addr;
    char ip[INET_ADDRSTRLEN] = "?";
    if (getpeername(fd, (struct sockaddr *)&addr, &len) == 0)
        inet_ntop(AF_INET, &addr.sin_addr, ip, sizeof ip);
    snprintf(out, size, "%s:%u", ip, len == sizeof addr ? ntohs(addr.sin_port) : 0);
}

void SimIo2EthDLLStartServer(uint16_t port)
{
    char line[128];
    struct sockaddr_in addr;
    int one = 1;

    if (listener >= 0)
        close(listener);
    while (client_count > 0)
        close(clients[--client_count]);

    listener = socket(AF_INET, SOCK_STREAM, 0);
    setsockopt(listener, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
    memset(&addr, 0, sizeof addr);
    addr.sin_family = AF_INET;
    addr.sin_addr.s_addr = htonl(INADDR_ANY);
    addr.sin_port = htons(port);
    if (listener < 0 || bind(listener, (struct sockaddr *)&addr, sizeof addr) != 0 || listen(listener, 8) != 0) {
        if (listener >= 0)
            close(listener);
        listener = -1;
        snprintf(line, sizeof line, "Server could not listen on port %u", port);
    } else {
        snprintf(line, sizeof line, "Server started on port %u", port);
    }
    log_text(line);
}

void SimIo2EthDLLExecute(void)
{
    struct pollfd fds[MAX_CLIENTS + 1];
    char name[64], line[600], buf[512];
    int i, n;

    if (listener < 0) {
        usleep(100000);
        return;
    }
    fds[0].fd = listener;
    fds[0].events = POLLIN;
    for (i = 0; i < client_count; i++) {
        fds[i + 1].fd = clients[i];
        fds[i + 1].events = POLLIN;
    }
    n = client_count;
    if (poll(fds, n + 1, 100) <= 0)
        return;

    /* Walk the clients from the end so that a removed one can take the last one's place. */
    for (i = n - 1; i >= 0; i--) {
        ssize_t got;
        if (!(fds[i + 1].revents & (POLLIN | POLLHUP | POLLERR)))
            continue;
        got = recv(clients[i], buf, sizeof buf - 1, 0);
        if (got <= 0) {
            snprintf(line, sizeof line, "Client %s disconnected", names[i]);
            close(clients[i]);
            client_count--;
            clients[i] = clients[client_count];
            memcpy(names[i], names[client_count], sizeof names[i]);
        } else {
            while (got > 0 && (buf[got - 1] == '\n' || buf[got - 1] == '\r'))
                got--;
            buf[got] = 0;
            snprintf(line, sizeof line, "Received from %s: %s", names[i], buf);
        }
        log_text(line);
    }

    if (fds[0].revents & POLLIN) {
        int fd = accept(listener, NULL, NULL);
        if (fd < 0)
            return;
        peer_name(fd, name, sizeof name);
        if (client_count == MAX_CLIENTS) {
            close(fd);
            snprintf(line, sizeof line, "Client %s refused: too many clients", name);
        } else {
            memcpy(names[client_count], name, sizeof name);
            clients[client_count++] = fd;
            snprintf(line, sizeof line, "Client %s connected", name);
        }
        log_text(line);
    }
}

void SimIo2EthDLLRegisterLogCallback(LogCallback callback)
{
    log_callback = callback;
}

void SimIo2EthDLLUnregisterLogCallback(void)
{
    log_callback = NULL;
}
