/*
 * Stand-in for the native host's memory functions that the two bridges call (the host is a 32-bit Windows
 * program, not in this repository): the Windows kernel's GetProcessHeap/HeapAlloc/HeapFree (018's Module1,
 * mapped here from kernel32.dll by a Mono dllmap) and the host's AllocateNativeMemory/FreeNativeMemory
 * (003's Module1). The bridges keep pointers in 4-byte slots, as the 32-bit host has them, so every block is
 * mapped below 2 GiB (MAP_32BIT) and a pointer handed back is read by its low 32 bits only. Each block is asked
 * for just past the previous one, so a freed block's address is not handed out again at once (tests see a freed
 * block as unmapped memory).
 */
#define _GNU_SOURCE
#include <stdint.h>
#include <string.h>
#include <sys/mman.h>

static int process_heap;
static uintptr_t next_block;

typedef struct { size_t length; } block_header;

static void *allocate(uint32_t size)
{
    size_t length = sizeof(block_header) + size;
    block_header *block = mmap((void *)next_block, length, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, 0);
    if (block == MAP_FAILED)
        return NULL;
    next_block = ((uintptr_t)block + length + 4095) & ~(uintptr_t)4095;
    block->length = length;
    return block + 1;
}

static int release(void *pointer)
{
    uintptr_t slot = (uint32_t)(uintptr_t)pointer;
    if (slot == 0)
        return 0;
    block_header *block = (block_header *)slot - 1;
    return munmap(block, block->length) == 0;
}

void *GetProcessHeap(void) { return &process_heap; }

void *HeapAlloc(void *heap, uint32_t flags, uint32_t size) { return heap == &process_heap ? allocate(size) : NULL; }

int HeapFree(void *heap, uint32_t flags, void *pointer) { return heap == &process_heap && release(pointer); }

void *AllocateNativeMemory(uint32_t size) { return allocate(size); }

void FreeNativeMemory(void *pointer) { release(pointer); }
