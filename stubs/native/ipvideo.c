/* Stand-in for libipvideo (the native RTP video engine behind PCApp.Media.VideoManager):
 * receives RTP packets (payload type 98) on the address/port given to IpVideoControl, each
 * carrying one whole JPEG frame, and hands the frame to the callback with the sender's
 * struct sockaddr_in as the argument block; after a second without data the callback gets
 * Failure_NonReceiving. */
#include <poll.h>
#include <pthread.h>
#include "common.h"

typedef void (*video_cb)(void *data, unsigned int size, int result, void *args, unsigned int args_size);

enum { R_SUCCESS = 0, R_FAILURE = 1, R_ARGUMENT = 2, R_STATUS = 3, R_OPENSOCKET = 5, R_THREAD = 6 };
enum { CB_SUCCESS = 0, CB_NONRECEIVING = 1 };
#define JPEG_PT 98
#define MAX_PACKET (65536 + 64)

static pthread_mutex_t mtx = PTHREAD_MUTEX_INITIALIZER;
static video_cb callback;
static int opened;
static volatile int running;
static int sock = -1;
static pthread_t thread;

static void *loop(void *arg)
{
    static unsigned char buf[MAX_PACKET];
    long long last = now_ms();
    (void)arg;
    while (running) {
        struct pollfd pfd = { sock, POLLIN, 0 };
        if (poll(&pfd, 1, 100) > 0) {
            struct sockaddr_in from;
            socklen_t fl = sizeof from;
            const unsigned char *pl;
            int pllen;
            int n = (int)recvfrom(sock, buf, sizeof buf, 0, (struct sockaddr *)&from, &fl);
            if (n > 0 && rtp_payload(buf, n, &pl, &pllen) == JPEG_PT && pllen > 0) {
                last = now_ms();
                callback((void *)pl, (unsigned int)pllen, CB_SUCCESS, &from, sizeof from);
            }
        }
        if (running && now_ms() - last >= 1000) {
            last = now_ms();
            callback(NULL, 0, CB_NONRECEIVING, NULL, 0);
        }
    }
    return NULL;
}

static void stop_locked(void)
{
    if (sock < 0)
        return;
    running = 0;
    pthread_join(thread, NULL);
    close(sock);
    sock = -1;
}

int IpVideoOpen(video_cb cb)
{
    int r = R_SUCCESS;
    pthread_mutex_lock(&mtx);
    if (cb == NULL)
        r = R_ARGUMENT;
    else if (opened)
        r = R_STATUS;
    else {
        callback = cb;
        opened = 1;
    }
    pthread_mutex_unlock(&mtx);
    return r;
}

int IpVideoControl(const void *address, unsigned short port)
{
    char addr[64];
    int r = R_SUCCESS;
    pthread_mutex_lock(&mtx);
    if (!opened) {
        r = R_STATUS;
        goto out;
    }
    stop_locked();
    if (!read_addr(address, addr, sizeof addr))
        goto out; /* no address: stop receiving */
    sock = udp_bind(addr, port);
    if (sock < 0) {
        r = R_OPENSOCKET;
        goto out;
    }
    running = 1;
    if (pthread_create(&thread, NULL, loop, NULL) != 0) {
        running = 0;
        close(sock);
        sock = -1;
        r = R_THREAD;
    }
out:
    pthread_mutex_unlock(&mtx);
    return r;
}

int IpVideoClose(void)
{
    int r = R_SUCCESS;
    pthread_mutex_lock(&mtx);
    if (!opened)
        r = R_STATUS;
    else {
        stop_locked();
        opened = 0;
        callback = NULL;
    }
    pthread_mutex_unlock(&mtx);
    return r;
}
