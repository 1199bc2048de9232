/* Stand-in helpers shared by libipaudio and libipvideo (the media engines): address string
 * reading, UDP socket binding, RTP header parsing and a monotonic millisecond clock. */
#ifndef NATIVE_COMMON_H
#define NATIVE_COMMON_H

#include <arpa/inet.h>
#include <netinet/in.h>
#include <string.h>
#include <sys/socket.h>
#include <time.h>
#include <unistd.h>

/* The address arrives either as UTF-16 (CharSet.Unicode StringBuilder, and LPTStr on Windows)
 * or as UTF-8 (Mono on Linux marshals LPTStr as UTF-8). An IP address is ASCII, so a zero
 * second byte after a non-zero first byte means UTF-16. Returns 0 for NULL or empty. */
static int read_addr(const void *p, char *out, size_t outsz)
{
    const unsigned char *b = p;
    size_t n = 0;
    if (b == NULL || b[0] == 0)
        return 0;
    if (b[1] == 0) {
        const unsigned short *w = p;
        while (w[n] != 0 && n + 1 < outsz) { out[n] = (char)w[n]; n++; }
    } else {
        while (b[n] != 0 && n + 1 < outsz) { out[n] = (char)b[n]; n++; }
    }
    out[n] = 0;
    return 1;
}

/* UDP socket bound to addr:port (empty addr = any address); -1 on failure. */
static int udp_bind(const char *addr, unsigned short port)
{
    struct sockaddr_in sa;
    int s = socket(AF_INET, SOCK_DGRAM, 0);
    if (s < 0)
        return -1;
    memset(&sa, 0, sizeof sa);
    sa.sin_family = AF_INET;
    sa.sin_port = htons(port);
    if (addr[0] == 0)
        sa.sin_addr.s_addr = htonl(INADDR_ANY);
    else if (inet_pton(AF_INET, addr, &sa.sin_addr) != 1) {
        close(s);
        return -1;
    }
    if (bind(s, (struct sockaddr *)&sa, sizeof sa) < 0) {
        close(s);
        return -1;
    }
    return s;
}

/* Finds the payload of an RTP packet. Returns the payload type, or -1 if not RTP version 2. */
static int rtp_payload(const unsigned char *b, int len, const unsigned char **pl, int *pllen)
{
    int off;
    if (len < 12 || (b[0] >> 6) != 2)
        return -1;
    off = 12 + 4 * (b[0] & 0x0F);
    if (b[0] & 0x10) {
        if (len < off + 4)
            return -1;
        off += 4 + 4 * ((b[off + 2] << 8) | b[off + 3]);
    }
    if ((b[0] & 0x20) && len > off)
        len -= b[len - 1];
    if (len < off)
        return -1;
    *pl = b + off;
    *pllen = len - off;
    return b[1] & 0x7F;
}

static long long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (long long)ts.tv_sec * 1000 + ts.tv_nsec / 1000000;
}

#endif
