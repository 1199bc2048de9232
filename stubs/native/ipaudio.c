/* Stand-in for libipaudio (the native RTP audio engine behind PCApp.Media.AudioManager):
 * binds UDP on the local address/port, decodes received PCMU RTP to 16-bit 8 kHz PCM for the
 * receive callback and counts those packets; every 20 ms takes 320 bytes of microphone PCM
 * (no microphone here: silence), hands it to the send callback and sends it as PCMU RTP to the
 * remote address. Mute states are kept. Results: 0 = Success, 1 = Failure. */
#include <poll.h>
#include <pthread.h>
#include <stdlib.h>
#include "common.h"

typedef void (*data_cb)(void *data, unsigned int size);

enum { ST_UNINIT = 0, ST_INIT = 1, ST_START = 2 };
enum { OK = 0, FAIL = 1 };

static pthread_mutex_t mtx = PTHREAD_MUTEX_INITIALIZER;
static data_cb send_cb, recv_cb;
static volatile int state = ST_UNINIT;
static volatile int send_mute, recv_mute;
static volatile int recv_count;
static volatile int running;
static int sock = -1;
static pthread_t thread;
static struct sockaddr_in remote;
static int have_remote;

static short ulaw_decode(unsigned char u)
{
    int t;
    u = ~u;
    t = (((u & 0x0F) << 3) + 0x84) << ((u & 0x70) >> 4);
    return (short)((u & 0x80) ? (0x84 - t) : (t - 0x84));
}

static unsigned char ulaw_encode(short s)
{
    int sign = s < 0 ? 0x80 : 0;
    int v = sign ? -(int)s : s;
    int exp = 7, mask;
    if (v > 32635)
        v = 32635;
    v += 0x84;
    for (mask = 0x4000; !(v & mask) && exp > 0; mask >>= 1)
        exp--;
    return (unsigned char)~(sign | (exp << 4) | ((v >> (exp + 3)) & 0x0F));
}

static void handle_packet(const unsigned char *b, int len)
{
    const unsigned char *pl;
    int n, i;
    short pcm[1024];
    if (rtp_payload(b, len, &pl, &n) != 0)
        return;
    __sync_fetch_and_add(&recv_count, 1);
    if (recv_mute || recv_cb == NULL || n <= 0)
        return;
    if (n > 1024)
        n = 1024;
    for (i = 0; i < n; i++)
        pcm[i] = ulaw_decode(pl[i]);
    recv_cb(pcm, (unsigned int)(n * 2));
}

static void *loop(void *arg)
{
    unsigned char buf[2048], pkt[12 + 160];
    short mic[160];
    unsigned short seq = (unsigned short)rand();
    unsigned int ts = (unsigned int)rand(), ssrc = ((unsigned int)rand() << 8) ^ (unsigned int)getpid();
    long long next = now_ms() + 20;
    int i;
    (void)arg;
    memset(mic, 0, sizeof mic);
    while (running) {
        long long now = now_ms();
        struct pollfd pfd = { sock, POLLIN, 0 };
        if (poll(&pfd, 1, next > now ? (int)(next - now) : 0) > 0) {
            int n = (int)recv(sock, buf, sizeof buf, 0);
            if (n > 0)
                handle_packet(buf, n);
        }
        now = now_ms();
        if (now < next)
            continue;
        next = (now - next > 200) ? now + 20 : next + 20;
        if (send_cb)
            send_cb(mic, sizeof mic);
        if (have_remote && !send_mute) {
            pkt[0] = 0x80;
            pkt[1] = 0; /* PCMU */
            pkt[2] = seq >> 8; pkt[3] = seq & 0xFF;
            pkt[4] = ts >> 24; pkt[5] = ts >> 16; pkt[6] = ts >> 8; pkt[7] = ts;
            pkt[8] = ssrc >> 24; pkt[9] = ssrc >> 16; pkt[10] = ssrc >> 8; pkt[11] = ssrc;
            for (i = 0; i < 160; i++)
                pkt[12 + i] = ulaw_encode(mic[i]);
            sendto(sock, pkt, sizeof pkt, 0, (struct sockaddr *)&remote, sizeof remote);
        }
        seq++;
        ts += 160;
    }
    return NULL;
}

static void stop_locked(void)
{
    if (state != ST_START)
        return;
    running = 0;
    pthread_join(thread, NULL);
    close(sock);
    sock = -1;
    state = ST_INIT;
}

int IpAudioInit(data_cb send_handler, data_cb recv_handler)
{
    pthread_mutex_lock(&mtx);
    send_cb = send_handler;
    recv_cb = recv_handler;
    if (state == ST_UNINIT)
        state = ST_INIT;
    srand((unsigned int)(now_ms() ^ getpid()));
    pthread_mutex_unlock(&mtx);
    return OK;
}

int IpAudioStart(const void *local_addr, unsigned short local_port, const void *remote_addr, unsigned short remote_port)
{
    char laddr[64], raddr[64];
    int r = FAIL;
    pthread_mutex_lock(&mtx);
    if (state == ST_UNINIT)
        goto out;
    stop_locked();
    if (!read_addr(local_addr, laddr, sizeof laddr))
        laddr[0] = 0;
    memset(&remote, 0, sizeof remote);
    remote.sin_family = AF_INET;
    remote.sin_port = htons(remote_port);
    have_remote = read_addr(remote_addr, raddr, sizeof raddr)
        && inet_pton(AF_INET, raddr, &remote.sin_addr) == 1 && remote_port != 0;
    sock = udp_bind(laddr, local_port);
    if (sock < 0)
        goto out;
    recv_count = 0;
    running = 1;
    if (pthread_create(&thread, NULL, loop, NULL) != 0) {
        running = 0;
        close(sock);
        sock = -1;
        goto out;
    }
    state = ST_START;
    r = OK;
out:
    pthread_mutex_unlock(&mtx);
    return r;
}

int IpAudioStop(void)
{
    pthread_mutex_lock(&mtx);
    stop_locked();
    pthread_mutex_unlock(&mtx);
    return OK;
}

int IpAudioUninit(void)
{
    pthread_mutex_lock(&mtx);
    stop_locked();
    state = ST_UNINIT;
    send_cb = recv_cb = NULL;
    pthread_mutex_unlock(&mtx);
    return OK;
}

int IpAudioGetSendAudioMuteState(int *s) { *s = send_mute; return OK; }
int IpAudioSetSendAudioMuteState(int s) { send_mute = s; return OK; }
int IpAudioGetRecvAudioMuteState(int *s) { *s = recv_mute; return OK; }
int IpAudioSetRecvAudioMuteState(int s) { recv_mute = s; return OK; }
int IpAudioGetRecvRtpPacketCount(int *count) { *count = recv_count; return OK; }
int IpAudioGetState(int *s) { *s = state; return OK; }
