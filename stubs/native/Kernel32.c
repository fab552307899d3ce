/* Stand-in for Kernel32.dll's GlobalMemoryStatus (Windows itself can't be had here): fills the
   program's MemoryInfo from this machine's memory (sysinfo), each value capped at 4 GB - 1. */
#include <stdint.h>
#include <sys/sysinfo.h>

typedef struct
{
	uint32_t dwLength;
	uint32_t dwMemoryLoad;
	uint32_t dwTotalPhys;
	uint32_t dwAvailPhys;
	uint32_t dwTotalPageFile;
	uint32_t dwAvailPageFile;
	uint32_t dwTotalVirtual;
	uint32_t dwAvailVirtual;
} MemoryInfo;

static uint32_t cap(unsigned long long bytes)
{
	return bytes > UINT32_MAX ? UINT32_MAX : (uint32_t)bytes;
}

void GlobalMemoryStatus(MemoryInfo *info)
{
	struct sysinfo si;
	unsigned long long unit, total, avail;
	sysinfo(&si);
	unit = si.mem_unit;
	total = si.totalram * unit;
	avail = (si.freeram + si.bufferram) * unit;
	info->dwLength = sizeof(MemoryInfo);
	info->dwMemoryLoad = total ? (uint32_t)(100 - avail * 100 / total) : 0;
	info->dwTotalPhys = cap(total);
	info->dwAvailPhys = cap(avail);
	info->dwTotalPageFile = cap(total + si.totalswap * unit);
	info->dwAvailPageFile = cap(avail + si.freeswap * unit);
	info->dwTotalVirtual = UINT32_MAX;
	info->dwAvailVirtual = UINT32_MAX;
}
