/* Stand-in for CSCipher.dll, the cipher machine (a device that can't be had here). It needs
   SECURE_BASE_DIR set (-1 otherwise); signatures follow stub_sign.h, -30 when one does not match.
   The signature is written into the caller's buffer szSign. */
#include <stdlib.h>
#include <string.h>
#include "stub_sign.h"

int ChangeSignUserData(const char *srcData, char *sign, const char *certId)
{
	if (!getenv("SECURE_BASE_DIR"))
	{
		return -1;
	}
	stub_sign(srcData, strlen(srcData), sign);
	return 0;
}

int VerifyUserData(const char *sign, const char *srcData, const char *certId)
{
	char expected[17];
	if (!getenv("SECURE_BASE_DIR"))
	{
		return -1;
	}
	stub_sign(srcData, strlen(srcData), expected);
	return (sign && strcmp(sign, expected) == 0) ? 0 : -30;
}
