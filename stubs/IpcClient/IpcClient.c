/*
 * Stand-in for the vendor's native IpcClient.dll (the client side of the background service's
 * named pipes). Only the functions DravoVel declares are here. Built on Linux as
 * libIpcClient.dll.so (.NET) and libIpcClient.so (Mono).
 *
 * A "pipe" is a Unix stream socket <dir>/<pipeName>.sock, where <dir> is $DRAVOVEL_IPC_DIR or /tmp.
 * Every message is one frame:
 *   uint32 length of the rest (little endian), uint8 kind, uint32 id, uint32 name length, name, payload
 * kinds, client -> service: 'C' call (answered by an 'A' frame with the same id), 'N' notify,
 *                           'R' register handler for name, 'U' unregister handler for name (answered
 *                           by an empty 'A' frame when the id is not 0)
 *        service -> client: 'A' answer, 'E' event (name = handler name, payload = UTF-8 JSON)
 * Payloads are UTF-8 without a terminating NUL. The messages the callers pass (byte[] without a
 * length) are read up to their first NUL. Timeouts are in seconds. Handlers are called in
 * arrival order on one dispatch thread per pipe; a CallMethodEx callback is called on the caller's
 * thread before the call returns.
 */
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/un.h>
#include <time.h>
#include <unistd.h>

typedef void (*pipe_cb)(const char *msg);
typedef void (*call_cb)(const char *req, const char *resp);

#define MAX_PIPES 8
#define MAX_HANDLERS 32
#define MAX_PENDING 64

typedef struct {
    uint32_t id;
    int used, done;
    char *resp;
    uint32_t resp_len;
} pending_t;

typedef struct {
    char name[128];
    pipe_cb cb;
} handler_t;

typedef struct event {
    struct event *next;
    char name[128];
    char *payload;
} event_t;

typedef struct {
    char name[128];
    int fd;                 /* -1 when not connected */
    uint32_t next_id;
    event_t *events, *events_tail;
    pthread_cond_t event_ready;
    pending_t pending[MAX_PENDING];
    handler_t handlers[MAX_HANDLERS];
    pthread_mutex_t write_lock;
} pipe_t;

static pipe_t pipes[MAX_PIPES];
static int pipe_count;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t answered = PTHREAD_COND_INITIALIZER;

static pipe_t *find_pipe(const char *name)
{
    for (int i = 0; i < pipe_count; i++)
        if (strcmp(pipes[i].name, name) == 0)
            return &pipes[i];
    return NULL;
}

static int write_all(int fd, const char *buf, size_t len)
{
    while (len > 0) {
        ssize_t n = send(fd, buf, len, MSG_NOSIGNAL);
        if (n <= 0) {
            if (n < 0 && errno == EINTR)
                continue;
            return 0;
        }
        buf += n;
        len -= (size_t)n;
    }
    return 1;
}

static int read_all(int fd, char *buf, size_t len)
{
    while (len > 0) {
        ssize_t n = recv(fd, buf, len, 0);
        if (n <= 0) {
            if (n < 0 && errno == EINTR)
                continue;
            return 0;
        }
        buf += n;
        len -= (size_t)n;
    }
    return 1;
}

static void put_u32(char *p, uint32_t v)
{
    p[0] = (char)(v & 0xff); p[1] = (char)((v >> 8) & 0xff);
    p[2] = (char)((v >> 16) & 0xff); p[3] = (char)((v >> 24) & 0xff);
}

static uint32_t get_u32(const char *p)
{
    const unsigned char *u = (const unsigned char *)p;
    return u[0] | (u[1] << 8) | (u[2] << 16) | ((uint32_t)u[3] << 24);
}

/* p == NULL: the socket is not published yet, write without the pipe's write lock. */
static int send_frame(pipe_t *p, int fd, char kind, uint32_t id, const char *name, const char *payload, size_t payload_len)
{
    size_t name_len = strlen(name);
    size_t rest = 1 + 4 + 4 + name_len + payload_len;
    char *buf = malloc(4 + rest);
    if (!buf)
        return 0;
    put_u32(buf, (uint32_t)rest);
    buf[4] = kind;
    put_u32(buf + 5, id);
    put_u32(buf + 9, (uint32_t)name_len);
    memcpy(buf + 13, name, name_len);
    if (payload_len)
        memcpy(buf + 13 + name_len, payload, payload_len);
    int ok;
    if (p) {
        pthread_mutex_lock(&p->write_lock);
        pthread_mutex_lock(&lock);
        ok = p->fd == fd;   /* the reader may have closed it meanwhile */
        pthread_mutex_unlock(&lock);
        ok = ok && write_all(fd, buf, 4 + rest);
        pthread_mutex_unlock(&p->write_lock);
    } else {
        ok = write_all(fd, buf, 4 + rest);
    }
    free(buf);
    return ok;
}

/* Calls the registered handler for each queued event, in arrival order. */
static void *dispatch_main(void *arg)
{
    pipe_t *p = arg;
    for (;;) {
        pthread_mutex_lock(&lock);
        while (!p->events)
            pthread_cond_wait(&p->event_ready, &lock);
        event_t *e = p->events;
        p->events = e->next;
        if (!p->events)
            p->events_tail = NULL;
        pipe_cb cb = NULL;
        for (int i = 0; i < MAX_HANDLERS; i++)
            if (p->handlers[i].cb && strcmp(p->handlers[i].name, e->name) == 0)
                cb = p->handlers[i].cb;
        pthread_mutex_unlock(&lock);
        if (cb)
            cb(e->payload);
        free(e->payload);
        free(e);
    }
    return NULL;
}

/* Reads frames until the service closes the socket; answers wake the waiting caller, events are
 * queued for the dispatch thread. */
static void *reader_main(void *arg)
{
    pipe_t *p = ((void **)arg)[0];
    int fd = (int)(intptr_t)((void **)arg)[1];
    free(arg);
    for (;;) {
        char head[4];
        if (!read_all(fd, head, 4))
            break;
        uint32_t rest = get_u32(head);
        if (rest < 9)
            break;
        char *body = malloc(rest + 1);
        if (!body || !read_all(fd, body, rest)) {
            free(body);
            break;
        }
        char kind = body[0];
        uint32_t id = get_u32(body + 1), name_len = get_u32(body + 5);
        if (name_len > rest - 9 || name_len >= 128) {
            free(body);
            break;
        }
        char name[128];
        memcpy(name, body + 9, name_len);
        name[name_len] = 0;
        uint32_t payload_len = rest - 9 - name_len;
        char *payload = malloc(payload_len + 1);
        memcpy(payload, body + 9 + name_len, payload_len);
        payload[payload_len] = 0;
        free(body);

        if (kind == 'A') {
            pthread_mutex_lock(&lock);
            for (int i = 0; i < MAX_PENDING; i++) {
                if (p->pending[i].used && p->pending[i].id == id && !p->pending[i].done) {
                    p->pending[i].resp = payload;
                    p->pending[i].resp_len = payload_len;
                    p->pending[i].done = 1;
                    payload = NULL;
                    break;
                }
            }
            pthread_cond_broadcast(&answered);
            pthread_mutex_unlock(&lock);
        } else if (kind == 'E') {
            event_t *e = calloc(1, sizeof(event_t));
            strcpy(e->name, name);
            e->payload = payload;
            payload = NULL;
            pthread_mutex_lock(&lock);
            if (p->events_tail)
                p->events_tail->next = e;
            else
                p->events = e;
            p->events_tail = e;
            pthread_cond_signal(&p->event_ready);
            pthread_mutex_unlock(&lock);
        }
        free(payload);
    }
    pthread_mutex_lock(&p->write_lock);
    pthread_mutex_lock(&lock);
    close(fd);
    p->fd = -1;
    pthread_cond_broadcast(&answered);
    pthread_mutex_unlock(&lock);
    pthread_mutex_unlock(&p->write_lock);
    return NULL;
}

static int socket_path(const char *pipe_name, struct sockaddr_un *addr)
{
    const char *dir = getenv("DRAVOVEL_IPC_DIR");
    if (!dir || !*dir)
        dir = "/tmp";
    memset(addr, 0, sizeof(*addr));
    addr->sun_family = AF_UNIX;
    return snprintf(addr->sun_path, sizeof(addr->sun_path), "%s/%s.sock", dir, pipe_name) < (int)sizeof(addr->sun_path);
}

/* Connects if not connected (also after the service went away and came back) and tells the
 * service about the handlers registered so far. Called with lock held. */
static int ensure_connected(pipe_t *p)
{
    if (p->fd >= 0)
        return 1;
    struct sockaddr_un addr;
    if (!socket_path(p->name, &addr))
        return 0;
    int fd = socket(AF_UNIX, SOCK_STREAM | SOCK_CLOEXEC, 0);
    if (fd < 0)
        return 0;
    if (connect(fd, (struct sockaddr *)&addr, sizeof(addr)) != 0) {
        close(fd);
        return 0;
    }
    for (int i = 0; i < MAX_HANDLERS; i++) {
        if (p->handlers[i].cb && !send_frame(NULL, fd, 'R', 0, p->handlers[i].name, NULL, 0)) {
            close(fd);
            return 0;
        }
    }
    void **arg = malloc(2 * sizeof(void *));
    arg[0] = p;
    arg[1] = (void *)(intptr_t)fd;
    pthread_t reader;
    if (pthread_create(&reader, NULL, reader_main, arg) != 0) {
        free(arg);
        close(fd);
        return 0;
    }
    pthread_detach(reader);
    p->fd = fd;
    return 1;
}

int IpcInit(const char *pipeName)
{
    if (!pipeName || !*pipeName || strlen(pipeName) >= 128)
        return 0;
    pthread_mutex_lock(&lock);
    pipe_t *p = find_pipe(pipeName);
    if (!p && pipe_count < MAX_PIPES) {
        p = &pipes[pipe_count];
        memset(p, 0, sizeof(*p));
        strcpy(p->name, pipeName);
        p->fd = -1;
        pthread_mutex_init(&p->write_lock, NULL);
        pthread_cond_init(&p->event_ready, NULL);
        pthread_t dispatcher;
        if (pthread_create(&dispatcher, NULL, dispatch_main, p) == 0) {
            pthread_detach(dispatcher);
            pipe_count++;
        } else {
            p = NULL;
        }
    }
    pthread_mutex_unlock(&lock);
    return p != NULL;
}

int IpcConnect(const char *pipeName)
{
    pthread_mutex_lock(&lock);
    pipe_t *p = find_pipe(pipeName);
    int ok = p && ensure_connected(p);
    pthread_mutex_unlock(&lock);
    return ok;
}

/* Sends a call (or an acknowledged 'R'/'U') and waits up to timeout seconds for its answer;
 * returns the malloc'd answer. */
static char *call(const char *pipeName, char kind, const char *method, const char *msg, int timeout, uint32_t *len)
{
    pthread_mutex_lock(&lock);
    pipe_t *p = find_pipe(pipeName);
    if (!p || !method || !ensure_connected(p)) {
        pthread_mutex_unlock(&lock);
        return NULL;
    }
    pending_t *slot = NULL;
    for (int i = 0; i < MAX_PENDING && !slot; i++)
        if (!p->pending[i].used)
            slot = &p->pending[i];
    if (!slot) {
        pthread_mutex_unlock(&lock);
        return NULL;
    }
    memset(slot, 0, sizeof(*slot));
    slot->used = 1;
    slot->id = ++p->next_id;
    int fd = p->fd;
    pthread_mutex_unlock(&lock);

    int sent = send_frame(p, fd, kind, slot->id, method, msg, msg ? strlen(msg) : 0);

    struct timespec until;
    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_sec += timeout > 0 ? timeout : 1;
    pthread_mutex_lock(&lock);
    while (sent && !slot->done && p->fd == fd) {
        if (pthread_cond_timedwait(&answered, &lock, &until) == ETIMEDOUT)
            break;
    }
    char *resp = slot->done ? slot->resp : NULL;
    *len = slot->resp_len;
    memset(slot, 0, sizeof(*slot));
    pthread_mutex_unlock(&lock);
    return resp;
}

int IpcCallMethod(const char *pipeName, const char *method_name, const char *msg, char *respString, int size, int timeout)
{
    uint32_t len = 0;
    char *resp = call(pipeName, 'C', method_name, msg, timeout, &len);
    if (!resp)
        return 0;
    int ok = respString && size >= 0 && len <= (uint32_t)size;
    if (ok) {
        memcpy(respString, resp, len);
        if (len < (uint32_t)size)
            respString[len] = 0;
    }
    free(resp);
    return ok;
}

int IpcCallMethodEx(const char *pipeName, const char *method_name, const char *msg, call_cb callBack, int timeout)
{
    uint32_t len = 0;
    char *resp = call(pipeName, 'C', method_name, msg, timeout, &len);
    if (!resp)
        return 0;
    if (callBack)
        callBack(msg ? msg : "", resp);
    free(resp);
    return 1;
}

int IpcNotifyMethod(const char *pipeName, const char *methodName, const char *msg)
{
    pthread_mutex_lock(&lock);
    pipe_t *p = find_pipe(pipeName);
    int ok = p && methodName && ensure_connected(p);
    int fd = ok ? p->fd : -1;
    pthread_mutex_unlock(&lock);
    return ok && send_frame(p, fd, 'N', 0, methodName, msg, msg ? strlen(msg) : 0);
}

static int acknowledged(const char *pipeName, char kind, const char *methodName)
{
    uint32_t len = 0;
    char *resp = call(pipeName, kind, methodName, NULL, 5, &len);
    free(resp);
    return resp != NULL;
}

int IpcRegisterHandler(const char *pipeName, const char *methodName, pipe_cb callBack)
{
    if (!methodName || strlen(methodName) >= 128 || !callBack)
        return 0;
    pthread_mutex_lock(&lock);
    pipe_t *p = find_pipe(pipeName);
    handler_t *h = NULL;
    for (int i = 0; p && i < MAX_HANDLERS && !h; i++)
        if (p->handlers[i].cb && strcmp(p->handlers[i].name, methodName) == 0)
            h = &p->handlers[i];
    for (int i = 0; p && i < MAX_HANDLERS && !h; i++)
        if (!p->handlers[i].cb)
            h = &p->handlers[i];
    if (!h) {
        pthread_mutex_unlock(&lock);
        return 0;
    }
    strcpy(h->name, methodName);
    h->cb = callBack;
    pthread_mutex_unlock(&lock);
    /* answered once the service has it, so events raised after this call reach the handler */
    return acknowledged(pipeName, 'R', methodName);
}

int IpcUnregisterHandler(const char *pipeName, const char *methodName)
{
    if (!methodName)
        return 0;
    pthread_mutex_lock(&lock);
    pipe_t *p = find_pipe(pipeName);
    for (int i = 0; p && i < MAX_HANDLERS; i++)
        if (p->handlers[i].cb && strcmp(p->handlers[i].name, methodName) == 0)
            p->handlers[i].cb = NULL;
    pthread_mutex_unlock(&lock);
    return p && acknowledged(pipeName, 'U', methodName);
}

int IpcRelease(void)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < pipe_count; i++) {
        memset(pipes[i].handlers, 0, sizeof(pipes[i].handlers));
        if (pipes[i].fd >= 0)
            shutdown(pipes[i].fd, SHUT_RDWR);
    }
    pthread_mutex_unlock(&lock);
    return 1;
}
