/* Stand-in for Encrypt.dll, the data cipher (outside code that can't be had here): each byte XOR
   0x5A, written as two lower-case hex digits. Decrypting text that is not such output returns -1.
   Results handed back through a ref string are allocated with malloc; Mono frees them. */
#include <stdlib.h>
#include <string.h>
#include <stdio.h>

#define KEY 0x5A

int EportEncryptUserData(const char *oriUserData, char **encryptUserData)
{
	size_t len = strlen(oriUserData);
	char *out = malloc(len * 2 + 1);
	for (size_t i = 0; i < len; i++)
	{
		sprintf(out + i * 2, "%02x", (unsigned char)oriUserData[i] ^ KEY);
	}
	out[len * 2] = '\0';
	*encryptUserData = out;
	return 0;
}

static int hex(char c)
{
	if (c >= '0' && c <= '9') return c - '0';
	if (c >= 'a' && c <= 'f') return c - 'a' + 10;
	return -1;
}

int EportDecryptUserData(const char *encryptUserData, char **oriUserData)
{
	size_t len = strlen(encryptUserData);
	char *out;
	if (len % 2 != 0)
	{
		return -1;
	}
	out = malloc(len / 2 + 1);
	for (size_t i = 0; i < len / 2; i++)
	{
		int high = hex(encryptUserData[i * 2]), low = hex(encryptUserData[i * 2 + 1]);
		if (high < 0 || low < 0 || (high * 16 + low) == KEY)
		{
			free(out);
			return -1;
		}
		out[i] = (char)((high * 16 + low) ^ KEY);
	}
	out[len / 2] = '\0';
	*oriUserData = out;
	return 0;
}
