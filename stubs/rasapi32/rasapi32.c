/*
 * Stand-in for rasapi32.dll (Windows dial-up networking), which Mono loads as librasapi32.so.
 * There is no modem here: RasDial "dials" at once, reports the states OpenPort, ConnectDevice and
 * Connected to the notifier, and the PPP projection names 127.0.0.1 as the server, so the caller
 * carries on over TCP on loopback. Phone-book entries are kept in memory.
 *
 * Use:  bash scripts/natives.sh          (builds stubs/rasapi32/librasapi32.so)
 *       LD_LIBRARY_PATH=$PWD/stubs/rasapi32 mono Program.exe
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define ERROR_INVALID_PARAMETER 87
#define ERROR_BUFFER_TOO_SMALL 603
#define ERROR_CANNOT_FIND_PHONEBOOK_ENTRY 623
#define RASP_PppIp 0x8021
#define ENTRY_NAME_SIZE 257        /* RASENTRYNAME: int dwSize; char szEntryName[257]; -> 264 */
#define RASENTRYNAME_SIZE 264
#define MAX_ENTRIES 64

enum { RASCS_OpenPort = 0, RASCS_ConnectDevice = 2, RASCS_Connected = 0x2000 };
typedef void (*RasDialFunc1)(void *h, unsigned msg, int state, unsigned err, unsigned exterr);

static char entries[MAX_ENTRIES][ENTRY_NAME_SIZE];
static int entry_count = 0;
static uintptr_t last_handle = 0;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static int find_entry(const char *name)
{
    for (int i = 0; i < entry_count; i++)
        if (strcmp(entries[i], name) == 0)
            return i;
    return -1;
}

/* RASDIALPARAMS starts with int dwSize, then char szEntryName[257]. */
unsigned RasDial(void *ext, const char *phonebook, const char *params, unsigned notifierType,
                 RasDialFunc1 notifier, void **handle)
{
    pthread_mutex_lock(&lock);
    int found = find_entry(params + 4);
    void *h = (void *)++last_handle;
    pthread_mutex_unlock(&lock);
    if (found < 0)
        return ERROR_CANNOT_FIND_PHONEBOOK_ENTRY;
    *handle = h;
    if (notifier && notifierType == 1) {
        notifier(h, 0xCCCD, RASCS_OpenPort, 0, 0);
        notifier(h, 0xCCCD, RASCS_ConnectDevice, 0, 0);
        notifier(h, 0xCCCD, RASCS_Connected, 0, 0);
    }
    return 0;
}

unsigned RasHangUp(void *h)
{
    return 0;
}

/* RASPPPIP: int dwSize; int dwError; char szIpAddress[16]; char szServerIpAddress[16]; ... */
unsigned RasGetProjectionInfo(void *h, int projection, char *buf, int *cb)
{
    if (projection != RASP_PppIp)
        return ERROR_INVALID_PARAMETER;
    if (*cb < 40)
        return ERROR_BUFFER_TOO_SMALL;
    memset(buf + 4, 0, 36);
    strcpy(buf + 8, "127.0.0.1");
    strcpy(buf + 24, "127.0.0.1");
    return 0;
}

unsigned RasSetEntryProperties(const char *phonebook, const char *name, void *entry, int size,
                               void *devinfo, int devsize)
{
    unsigned r = 0;
    pthread_mutex_lock(&lock);
    if (find_entry(name) < 0) {
        if (entry_count < MAX_ENTRIES)
            snprintf(entries[entry_count++], ENTRY_NAME_SIZE, "%s", name);
        else
            r = ERROR_INVALID_PARAMETER;
    }
    pthread_mutex_unlock(&lock);
    return r;
}

unsigned RasDeleteEntry(const char *phonebook, const char *name)
{
    unsigned r = 0;
    pthread_mutex_lock(&lock);
    int i = find_entry(name);
    if (i < 0)
        r = ERROR_CANNOT_FIND_PHONEBOOK_ENTRY;
    else
        memcpy(entries[i], entries[--entry_count], ENTRY_NAME_SIZE);
    pthread_mutex_unlock(&lock);
    return r;
}

unsigned RasEnumEntries(const char *reserved, const char *phonebook, char *buf, int *cb, int *count)
{
    unsigned r = 0;
    pthread_mutex_lock(&lock);
    int need = entry_count * RASENTRYNAME_SIZE;
    *count = entry_count;
    if (*cb < need) {
        r = ERROR_BUFFER_TOO_SMALL;
    } else {
        for (int i = 0; i < entry_count; i++) {
            char *e = buf + i * RASENTRYNAME_SIZE;
            *(int *)e = RASENTRYNAME_SIZE;
            memcpy(e + 4, entries[i], ENTRY_NAME_SIZE);
        }
    }
    *cb = need;
    pthread_mutex_unlock(&lock);
    return r;
}

unsigned RasGetErrorString(unsigned code, char *buf, int size)
{
    snprintf(buf, size, "RAS error %u", code);
    return 0;
}
