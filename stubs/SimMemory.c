/* Stand-in for the native SimMemory runtime library (simulated memory modules), used by
 * Briberix/CaldaRex/SimMemory/SimMemory.cs and, through it, TCSimMem. A module lives in a file:
 * a header (type, name, size, block count), the block sizes, then the module's bytes. Open creates
 * the file (all bytes erased) or opens the existing one with its stored layout; reads and writes
 * go straight to the file, so they persist. Blocks follow one another from address 0.
 * Erased bytes read 0xFF. Handles (1 and up, 0 = failure) live in the calling process. */
#include <stdint.h>
#include <string.h>
#include <fcntl.h>
#include <unistd.h>
#include <pthread.h>

#define MAX_MODULES 64
#define MAX_BLOCKS 256
#define NAME_LEN 100 /* the wrapper reads the name into a 100-character buffer */

typedef struct {
    char magic[8];
    int32_t type;
    char name[NAME_LEN];
    uint32_t size, block_count;
} Header;

typedef struct {
    int used, fd, failed; /* failed: the last call on this handle went wrong */
    Header h;
    uint32_t blocks[MAX_BLOCKS]; /* block sizes */
} Module;

static const char MAGIC[8] = "SIMMEM1";
static Module modules[MAX_MODULES];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static int read_header(int fd, Header *h, uint32_t *blocks)
{
    if (pread(fd, h, sizeof *h, 0) != sizeof *h || memcmp(h->magic, MAGIC, 8) != 0 || h->block_count > MAX_BLOCKS)
        return 0;
    h->name[NAME_LEN - 1] = 0;
    if (!blocks)
        return 1;
    return pread(fd, blocks, h->block_count * 4, sizeof *h) == (ssize_t)(h->block_count * 4);
}

static off_t data_start(const Module *m) { return sizeof m->h + (off_t)m->h.block_count * 4; }

/* Fills [addr, addr + len) of the module with 0xFF. */
static int erase(Module *m, uint32_t addr, uint32_t len)
{
    unsigned char ff[4096];
    memset(ff, 0xFF, sizeof ff);
    while (len > 0) {
        uint32_t n = len < sizeof ff ? len : sizeof ff;
        if (pwrite(m->fd, ff, n, data_start(m) + addr) != (ssize_t)n)
            return 0;
        addr += n;
        len -= n;
    }
    return 1;
}

/* The module behind a handle, or NULL; called with the lock held. */
static Module *module(int32_t h)
{
    return h >= 1 && h <= MAX_MODULES && modules[h - 1].used ? &modules[h - 1] : NULL;
}

int32_t SimMemoryDLLOpen(const char *fileName, int32_t memType, const char *memName, uint32_t memSize,
                         uint32_t memBlockCount, const uint32_t *memBlockSize)
{
    int i, slot = -1, fd, created = 0;
    uint64_t total = 0;
    Module *m;
    if (!fileName)
        return 0;
    pthread_mutex_lock(&lock);
    for (i = 0; i < MAX_MODULES && slot < 0; i++)
        if (!modules[i].used)
            slot = i;
    fd = slot < 0 ? -1 : open(fileName, O_RDWR);
    if (fd < 0 && slot >= 0) {
        if (memBlockCount > MAX_BLOCKS || (memBlockCount > 0 && !memBlockSize))
            goto fail;
        for (i = 0; i < (int)memBlockCount; i++)
            total += memBlockSize[i];
        if (total > memSize || (fd = open(fileName, O_RDWR | O_CREAT | O_EXCL, 0644)) < 0)
            goto fail;
        created = 1;
    }
    if (fd < 0)
        goto fail;
    m = &modules[slot];
    memset(m, 0, sizeof *m);
    m->fd = fd;
    if (created) {
        memcpy(m->h.magic, MAGIC, 8);
        m->h.type = memType;
        strncpy(m->h.name, memName ? memName : "", NAME_LEN - 1);
        m->h.size = memSize;
        m->h.block_count = memBlockCount;
        memcpy(m->blocks, memBlockSize, memBlockCount * 4);
        if (pwrite(fd, &m->h, sizeof m->h, 0) != sizeof m->h
            || pwrite(fd, m->blocks, memBlockCount * 4, sizeof m->h) != (ssize_t)(memBlockCount * 4)
            || !erase(m, 0, memSize)) {
            close(fd);
            unlink(fileName);
            goto fail;
        }
    } else if (!read_header(fd, &m->h, m->blocks)) {
        close(fd);
        goto fail;
    }
    m->used = 1;
    pthread_mutex_unlock(&lock);
    return slot + 1;
fail:
    pthread_mutex_unlock(&lock);
    return 0;
}

int32_t SimMemoryDLLClose(int32_t hInterface)
{
    Module *m;
    pthread_mutex_lock(&lock);
    m = module(hInterface);
    if (m) {
        close(m->fd);
        m->used = 0;
    }
    pthread_mutex_unlock(&lock);
    return m != NULL;
}

/* Reads or writes length bytes at memAddress; refused when the range passes the module's end. */
static int32_t transfer(int32_t h, uint32_t addr, unsigned char *data, uint32_t length, int write)
{
    int ok = 0;
    Module *m;
    pthread_mutex_lock(&lock);
    m = module(h);
    if (m) {
        if (data && (uint64_t)addr + length <= m->h.size)
            ok = (write ? pwrite(m->fd, data, length, data_start(m) + addr)
                        : pread(m->fd, data, length, data_start(m) + addr)) == (ssize_t)length;
        m->failed = !ok;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

int32_t SimMemoryDLLRead(int32_t hInterface, uint32_t memAddress, unsigned char *data, uint32_t length)
{
    return transfer(hInterface, memAddress, data, length, 0);
}

int32_t SimMemoryDLLWrite(int32_t hInterface, uint32_t memAddress, unsigned char *data, uint32_t length)
{
    return transfer(hInterface, memAddress, data, length, 1);
}

/* Start address of block i; called with the lock held. */
static uint32_t block_start(const Module *m, uint32_t i)
{
    uint32_t a = 0, k;
    for (k = 0; k < i; k++)
        a += m->blocks[k];
    return a;
}

int32_t SimMemoryDLLErase(int32_t hInterface)
{
    int ok = 0;
    Module *m;
    pthread_mutex_lock(&lock);
    m = module(hInterface);
    if (m)
        m->failed = !(ok = erase(m, 0, m->h.size));
    pthread_mutex_unlock(&lock);
    return ok;
}

int32_t SimMemoryDLLEraseBlock(int32_t hInterface, uint32_t blockIndex)
{
    int ok = 0;
    Module *m;
    pthread_mutex_lock(&lock);
    m = module(hInterface);
    if (m) {
        ok = blockIndex < m->h.block_count && erase(m, block_start(m, blockIndex), m->blocks[blockIndex]);
        m->failed = !ok;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

int32_t SimMemoryDLLGetBlockIndex(int32_t hInterface, uint32_t memAddress, uint32_t *blockIndex)
{
    int ok = 0;
    uint32_t i, a = 0;
    Module *m;
    pthread_mutex_lock(&lock);
    m = module(hInterface);
    if (m) {
        for (i = 0; i < m->h.block_count && !ok; i++) {
            if (memAddress >= a && memAddress - a < m->blocks[i]) {
                *blockIndex = i;
                ok = 1;
            }
            a += m->blocks[i];
        }
        m->failed = !ok;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

int32_t SimMemoryDLLGetBlockInfo(int32_t hInterface, uint32_t blockIndex, uint32_t *memAddress, uint32_t *memBlockSize)
{
    int ok = 0;
    Module *m;
    pthread_mutex_lock(&lock);
    m = module(hInterface);
    if (m) {
        if ((ok = blockIndex < m->h.block_count)) {
            *memAddress = block_start(m, blockIndex);
            *memBlockSize = m->blocks[blockIndex];
        }
        m->failed = !ok;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

/* Reads the layout back from a module file; needs no handle. */
int32_t SimMemoryDLLGetMemModuleInfo(const char *fileName, int32_t *memType, char *memName, uint32_t *memSize,
                                     uint32_t *memBlockCount)
{
    Header h;
    int ok, fd = fileName ? open(fileName, O_RDONLY) : -1;
    if (fd < 0)
        return 0;
    ok = read_header(fd, &h, NULL);
    close(fd);
    if (ok) {
        *memType = h.type;
        strcpy(memName, h.name);
        *memSize = h.size;
        *memBlockCount = h.block_count;
    }
    return ok;
}

/* TRUE when the last call on the handle failed (or the handle is not open). */
int32_t SimMemoryDLLGetLastError(int32_t hInterface)
{
    int failed;
    Module *m;
    pthread_mutex_lock(&lock);
    m = module(hInterface);
    failed = !m || m->failed;
    pthread_mutex_unlock(&lock);
    return failed;
}
