/* Stand-in for SPSecureAPI.dll, the IC-card middleware (a device that can't be had here).
   The card is present only when SELRETOR_CARD_ID is set (its id); its PIN is SELRETOR_CARD_PIN.
   With no card, every card call returns nonzero. Signatures follow stub_sign.h, over the inDataLen
   bytes passed. */
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <openssl/x509.h>
#include "stub_sign.h"

#define NO_CARD (-1)

static const char *card(void)
{
	return getenv("SELRETOR_CARD_ID");
}

int SpcSetInitEnvPriority(const char *priority)
{
	return 0;
}

int SpcInitEnvEx(void)
{
	return card() ? 0 : NO_CARD;
}

int SpcClearEnv(void)
{
	return card() ? 0 : NO_CARD;
}

int SpcVerifyPIN(const char *pin, int pinLen)
{
	const char *expected = getenv("SELRETOR_CARD_PIN");
	if (!card())
	{
		return NO_CARD;
	}
	return (pin && expected && strcmp(pin, expected) == 0) ? 0 : -2;
}

int SpcGetCardID(char *cardId, int *cardIdLen)
{
	if (!card())
	{
		return NO_CARD;
	}
	strcpy(cardId, card());
	*cardIdLen = (int)strlen(cardId);
	return 0;
}

int SpcSignData(const char *inData, int inDataLen, unsigned char *signData, int *signDataLen)
{
	char sign[17];
	if (!card())
	{
		return NO_CARD;
	}
	stub_sign(inData, inDataLen, sign);
	memcpy(signData, sign, 16);
	*signDataLen = 16;
	return 0;
}

int SpcVerifySignData(const unsigned char *cert, int certLen, const char *inData, int inDataLen, const char *signData, int signDataLen)
{
	char sign[17];
	stub_sign(inData, inDataLen, sign);
	return (signData && strcmp(signData, sign) == 0) ? 0 : -3;
}

static int format_time(const ASN1_TIME *time, char *out)
{
	struct tm tm;
	if (!ASN1_TIME_to_tm(time, &tm))
	{
		return -1;
	}
	strftime(out, 15, "%Y%m%d%H%M%S", &tm);
	return 0;
}

int SpcGetValidTimeFromCert(const unsigned char *cert, int certLen, char *startTime, char *endTime)
{
	const unsigned char *p = cert;
	X509 *x509 = d2i_X509(NULL, &p, certLen);
	int ret;
	if (!x509)
	{
		return -1;
	}
	ret = format_time(X509_get0_notBefore(x509), startTime) || format_time(X509_get0_notAfter(x509), endTime) ? -1 : 0;
	X509_free(x509);
	return ret;
}
