/*
 * Stand-in for the parts of Windows' winmm.dll that the program imports: wave out, the
 * multimedia timer and MIDI in. Built as libwinmm.so, which Mono loads for DllImport("winmm.dll").
 *
 * - Wave out "plays" each written buffer in real time, in order, and then calls back MM_WOM_DONE
 *   for it. When WINMM_WAVEOUT_FILE names a file, the PCM of each buffer is appended there as it
 *   is played.
 * - timeSetEvent calls back periodically from a thread of its own until timeKillEvent.
 * - MIDI in has one device; its messages are read from the file or pipe that WINMM_MIDIIN_FILE
 *   names, one message a line, three hexadecimal bytes: status, first and second data byte.
 *
 * No thread outlives its work: the wave thread ends when nothing is queued, the timer thread when
 * its timer is killed, the MIDI thread when the device is stopped.
 */
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define MMSYSERR_NOERROR 0
#define MMSYSERR_BADDEVICEID 2
#define MMSYSERR_INVALHANDLE 5
#define MM_WOM_DONE 0x3BD
#define MIM_DATA 0x3C3
#define TIME_PERIODIC 1
#define WHDR_DONE 1
#define WHDR_PREPARED 2

static int64_t now_ns(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (int64_t)t.tv_sec * 1000000000 + t.tv_nsec;
}

static void sleep_until(int64_t deadline)
{
    struct timespec t = { deadline / 1000000000, deadline % 1000000000 };
    while (clock_nanosleep(CLOCK_MONOTONIC, TIMER_ABSTIME, &t, NULL) == EINTR)
        ;
}

static void start_detached(void *(*run)(void *), void *arg)
{
    pthread_t thread;
    pthread_attr_t attr;
    pthread_attr_init(&attr);
    pthread_attr_setdetachstate(&attr, PTHREAD_CREATE_DETACHED);
    pthread_create(&thread, &attr, run, arg);
    pthread_attr_destroy(&attr);
}

/* ---------------------------------------------------------------- wave out */

typedef struct {
    uint16_t wFormatTag, nChannels;
    uint32_t nSamplesPerSec, nAvgBytesPerSec;
    uint16_t nBlockAlign, wBitsPerSample, cbSize;
} WAVEFORMATEX;

typedef struct {
    char *lpData;
    uint32_t dwBufferLength, dwBytesRecorded;
    intptr_t dwUser;
    uint32_t dwFlags, dwLoops;
    void *lpNext;
    uint32_t reserved;
} WAVEHDR;

typedef void (*WaveOutProc)(void *device, int message, void *instance, WAVEHDR *header, void *reserved);

#define WAVE_QUEUE_LENGTH 1024

typedef struct {
    WaveOutProc callback;
    void *instance;
    uint32_t bytesPerSecond;
    pthread_mutex_t lock;
    /* The buffers waiting to be played: their data stays where the caller keeps it, and is read
       when the buffer's turn comes. */
    char *data[WAVE_QUEUE_LENGTH];
    uint32_t length[WAVE_QUEUE_LENGTH];
    int head, count;
    int playing;        /* a thread is playing the queue */
    int generation;     /* raised by waveOutReset: what was queued before gets no callback */
} WaveDevice;

static void *wave_play(void *arg)
{
    WaveDevice *device = arg;
    int64_t deadline = now_ns();
    for (;;)
    {
        pthread_mutex_lock(&device->lock);
        if (device->count == 0)
        {
            device->playing = 0;
            pthread_mutex_unlock(&device->lock);
            return NULL;
        }
        char *data = device->data[device->head];
        uint32_t length = device->length[device->head];
        int generation = device->generation;
        device->head = (device->head + 1) % WAVE_QUEUE_LENGTH;
        device->count--;
        pthread_mutex_unlock(&device->lock);

        const char *path = getenv("WINMM_WAVEOUT_FILE");
        if (path != NULL && *path != '\0')
        {
            FILE *record = fopen(path, "ab");
            if (record != NULL)
            {
                fwrite(data, 1, length, record);
                fclose(record);
            }
        }
        /* The buffer lasts as long as its samples; after a stall the clock starts again. */
        int64_t start = now_ns();
        if (deadline < start - 100000000)
            deadline = start;
        deadline += (int64_t)length * 1000000000 / (device->bytesPerSecond ? device->bytesPerSecond : 1);
        sleep_until(deadline);

        pthread_mutex_lock(&device->lock);
        int current = (generation == device->generation);
        pthread_mutex_unlock(&device->lock);
        if (current)
        {
            WAVEHDR header;
            memset(&header, 0, sizeof header);
            header.lpData = data;
            header.dwBufferLength = length;
            header.dwFlags = WHDR_DONE | WHDR_PREPARED;
            device->callback(device, MM_WOM_DONE, device->instance, &header, NULL);
        }
    }
}

uint32_t waveOutGetNumDevs(void)
{
    return 1;
}

uint32_t waveOutOpen(void **handle, int deviceId, WAVEFORMATEX *format, WaveOutProc callback, void *instance, uint32_t flags)
{
    (void)deviceId;
    (void)flags;
    WaveDevice *device = calloc(1, sizeof *device);
    device->callback = callback;
    device->instance = instance;
    device->bytesPerSecond = format->nAvgBytesPerSec;
    pthread_mutex_init(&device->lock, NULL);
    *handle = device;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutPrepareHeader(void *handle, WAVEHDR *header, uint32_t size)
{
    (void)handle;
    (void)size;
    header->dwFlags |= WHDR_PREPARED;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutUnprepareHeader(void *handle, WAVEHDR *header, uint32_t size)
{
    (void)handle;
    (void)size;
    header->dwFlags &= ~WHDR_PREPARED;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutWrite(void *handle, WAVEHDR *header, uint32_t size)
{
    (void)size;
    WaveDevice *device = handle;
    if (device == NULL)
        return MMSYSERR_INVALHANDLE;
    pthread_mutex_lock(&device->lock);
    if (device->count < WAVE_QUEUE_LENGTH)
    {
        int tail = (device->head + device->count) % WAVE_QUEUE_LENGTH;
        device->data[tail] = header->lpData;
        device->length[tail] = header->dwBufferLength;
        device->count++;
    }
    if (!device->playing)
    {
        device->playing = 1;
        start_detached(wave_play, device);
    }
    pthread_mutex_unlock(&device->lock);
    return MMSYSERR_NOERROR;
}

uint32_t waveOutReset(void *handle)
{
    WaveDevice *device = handle;
    if (device == NULL)
        return MMSYSERR_INVALHANDLE;
    pthread_mutex_lock(&device->lock);
    device->count = 0;
    device->generation++;
    pthread_mutex_unlock(&device->lock);
    return MMSYSERR_NOERROR;
}

uint32_t waveOutClose(void *handle)
{
    /* The device stays allocated: a playing thread may still be finishing its buffer. */
    return waveOutReset(handle);
}

/* ---------------------------------------------------------------- multimedia timer */

typedef struct {
    uint32_t wPeriodMin, wPeriodMax;
} TIMECAPS;

typedef void (*TimeProc)(uint32_t id, uint32_t message, uint32_t user, uint32_t param1, uint32_t param2);

typedef struct {
    uint32_t id, period, user, flags;
    TimeProc callback;
    volatile int killed;
} Timer;

#define MAX_TIMERS 64
static Timer *timers[MAX_TIMERS];
static uint32_t lastTimerId;
static pthread_mutex_t timersLock = PTHREAD_MUTEX_INITIALIZER;

static void *timer_run(void *arg)
{
    Timer *timer = arg;
    int64_t deadline = now_ns();
    for (;;)
    {
        deadline += (int64_t)timer->period * 1000000;
        sleep_until(deadline);
        if (timer->killed)
            break;
        timer->callback(timer->id, 0, timer->user, 0, 0);
        if (!(timer->flags & TIME_PERIODIC))
            break;
    }
    pthread_mutex_lock(&timersLock);
    for (int i = 0; i < MAX_TIMERS; i++)
        if (timers[i] == timer)
            timers[i] = NULL;
    pthread_mutex_unlock(&timersLock);
    free(timer);
    return NULL;
}

uint32_t timeGetDevCaps(TIMECAPS *caps, int size)
{
    (void)size;
    caps->wPeriodMin = 1;
    caps->wPeriodMax = 1000000;
    return MMSYSERR_NOERROR;
}

uint32_t timeSetEvent(uint32_t delay, uint32_t resolution, TimeProc callback, uint32_t user, uint32_t flags)
{
    (void)resolution;
    uint32_t id = 0;
    pthread_mutex_lock(&timersLock);
    for (int i = 0; i < MAX_TIMERS; i++)
    {
        if (timers[i] == NULL)
        {
            Timer *timer = calloc(1, sizeof *timer);
            timer->id = id = ++lastTimerId;
            timer->period = delay ? delay : 1;
            timer->user = user;
            timer->flags = flags;
            timer->callback = callback;
            timers[i] = timer;
            start_detached(timer_run, timer);
            break;
        }
    }
    pthread_mutex_unlock(&timersLock);
    return id;
}

uint32_t timeKillEvent(uint32_t id)
{
    /* Does not wait for a callback that is running: its thread ends after it. */
    uint32_t result = MMSYSERR_INVALHANDLE;
    pthread_mutex_lock(&timersLock);
    for (int i = 0; i < MAX_TIMERS; i++)
    {
        if (timers[i] != NULL && timers[i]->id == id)
        {
            timers[i]->killed = 1;
            timers[i] = NULL;
            result = MMSYSERR_NOERROR;
        }
    }
    pthread_mutex_unlock(&timersLock);
    return result;
}

/* ---------------------------------------------------------------- MIDI in */

typedef struct {
    uint16_t wMid, wPid;
    int32_t vDriverVersion;
    char szPname[32];
    int32_t dwSupport;
} MIDIINCAPS;

typedef void (*MidiInProc)(intptr_t handle, int32_t message, int32_t instance, int32_t param1, int32_t param2);

#define MIDI_HANDLE 1

static MidiInProc midiCallback;
static int32_t midiInstance;
/* The number of the reader that runs, 0 when stopped: a reader from an earlier start ends. */
static volatile int midiRunning;
static int midiReaders;

typedef struct {
    int fd, number;
} MidiReader;

static void *midi_read(void *arg)
{
    MidiReader reader = *(MidiReader *)arg;
    free(arg);
    int fd = reader.fd;
    int64_t start = now_ns();
    char line[256];
    size_t used = 0;
    while (midiRunning == reader.number)
    {
        ssize_t n = read(fd, line + used, sizeof line - 1 - used);
        if (n <= 0)
        {
            /* Nothing yet (an empty pipe, or the end of a file that may grow): wait a little. */
            usleep(10000);
            continue;
        }
        used += (size_t)n;
        line[used] = '\0';
        char *end;
        while (midiRunning == reader.number && (end = strchr(line, '\n')) != NULL)
        {
            unsigned int status, first, second;
            MidiInProc callback = midiCallback;
            *end = '\0';
            if (sscanf(line, "%x %x %x", &status, &first, &second) == 3 && callback != NULL)
                callback(MIDI_HANDLE, MIM_DATA, midiInstance,
                             (int32_t)((status & 0xFF) | (first & 0xFF) << 8 | (second & 0xFF) << 16),
                             (int32_t)((now_ns() - start) / 1000000));
            used -= (size_t)(end + 1 - line);
            memmove(line, end + 1, used + 1);
        }
        if (used == sizeof line - 1)
            used = 0;
    }
    close(fd);
    return NULL;
}

int32_t midiInGetNumDevs(void)
{
    return 1;
}

int32_t midiInGetDevCaps(int32_t deviceId, MIDIINCAPS *caps, int32_t size)
{
    (void)size;
    if (deviceId != 0)
        return MMSYSERR_BADDEVICEID;
    memset(caps, 0, sizeof *caps);
    strncpy(caps->szPname, "MIDI in stand-in", sizeof caps->szPname - 1);
    return MMSYSERR_NOERROR;
}

int32_t midiInOpen(intptr_t *handle, int32_t deviceId, MidiInProc callback, int32_t instance, int32_t flags)
{
    (void)flags;
    if (deviceId != 0)
        return MMSYSERR_BADDEVICEID;
    midiCallback = callback;
    midiInstance = instance;
    *handle = MIDI_HANDLE;
    return MMSYSERR_NOERROR;
}

int32_t midiInStart(intptr_t handle)
{
    if (handle != MIDI_HANDLE)
        return MMSYSERR_INVALHANDLE;
    const char *path = getenv("WINMM_MIDIIN_FILE");
    if (!midiRunning && path != NULL && *path != '\0')
    {
        int fd = open(path, O_RDONLY | O_NONBLOCK);
        if (fd >= 0)
        {
            MidiReader *reader = malloc(sizeof *reader);
            reader->fd = fd;
            reader->number = midiRunning = ++midiReaders;
            start_detached(midi_read, reader);
        }
    }
    return MMSYSERR_NOERROR;
}

int32_t midiInStop(intptr_t handle)
{
    if (handle != MIDI_HANDLE)
        return MMSYSERR_INVALHANDLE;
    midiRunning = 0;
    return MMSYSERR_NOERROR;
}

int32_t midiInClose(intptr_t handle)
{
    int32_t result = midiInStop(handle);
    midiCallback = NULL;
    return result;
}
