/* Stand-in for mixer.dll (the Windows volume helper used by OperationForm and SettingForm):
 * keeps the microphone, wave and speakers levels (0-100) in memory and in ~/.pcapp-mixer so a
 * later start shows them again. Functions return true (1); getters write the level. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <pthread.h>

enum { MIC, WAVE, SPEAKERS, COUNT };

static pthread_mutex_t mtx = PTHREAD_MUTEX_INITIALIZER;
static int levels[COUNT] = { 50, 50, 50 };
static int loaded;

static int path(char *buf, size_t n)
{
    const char *home = getenv("HOME");
    return home != NULL && snprintf(buf, n, "%s/.pcapp-mixer", home) < (int)n;
}

static int clamp(int v) { return v < 0 ? 0 : v > 100 ? 100 : v; }

static void load(void)
{
    char p[4096];
    FILE *f;
    int v[COUNT];
    loaded = 1;
    if (!path(p, sizeof p) || (f = fopen(p, "r")) == NULL)
        return;
    if (fscanf(f, "%d %d %d", &v[MIC], &v[WAVE], &v[SPEAKERS]) == COUNT) {
        levels[MIC] = clamp(v[MIC]);
        levels[WAVE] = clamp(v[WAVE]);
        levels[SPEAKERS] = clamp(v[SPEAKERS]);
    }
    fclose(f);
}

static void save(void)
{
    char p[4096];
    FILE *f;
    if (!path(p, sizeof p) || (f = fopen(p, "w")) == NULL)
        return;
    fprintf(f, "%d %d %d\n", levels[MIC], levels[WAVE], levels[SPEAKERS]);
    fclose(f);
}

static int get(int which, intptr_t *out)
{
    pthread_mutex_lock(&mtx);
    if (!loaded)
        load();
    *out = levels[which];
    pthread_mutex_unlock(&mtx);
    return 1;
}

static int set(int which, int v)
{
    pthread_mutex_lock(&mtx);
    if (!loaded)
        load();
    levels[which] = clamp(v);
    save();
    pthread_mutex_unlock(&mtx);
    return 1;
}

int GetMicVolume(intptr_t *v) { return get(MIC, v); }
int SetMicVolume(int v) { return set(MIC, v); }
int GetWaveVolume(intptr_t *v) { return get(WAVE, v); }
int SetWaveVolume(int v) { return set(WAVE, v); }
int GetSpeakersVolume(intptr_t *v) { return get(SPEAKERS, v); }
int SetSpeakersVolume(int v) { return set(SPEAKERS, v); }
