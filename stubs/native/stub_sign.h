/* Shared by the native stand-ins: the stand-in signature of a text is the 16 lower-case hex digits
   of the FNV-1a 64-bit hash of its first len bytes. */
#ifndef STUB_SIGN_H
#define STUB_SIGN_H
#include <stdint.h>
#include <stdio.h>

static void stub_sign(const char *text, size_t len, char out[17])
{
	uint64_t hash = 14695981039346656037ULL;
	for (const unsigned char *p = (const unsigned char *)text; p < (const unsigned char *)text + len; p++)
	{
		hash = (hash ^ *p) * 1099511628211ULL;
	}
	snprintf(out, 17, "%016llx", (unsigned long long)hash);
}
#endif
