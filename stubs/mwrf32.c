/* Stand-in for mwrf32.dll, the M1 (Mifare) card reader (Linux only). The card on the reader is the
   8-hex-digit serial in the file named by M1_CARD. A card starts with every key FFFFFFFFFFFF and
   zeroed data, kept for the life of the process; reading and writing need the block's sector
   authenticated with its key A. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

struct card
{
    unsigned int serial;
    unsigned char blocks[64][16];
};

static struct card cards[16];
static int cardCount;
static struct card *selected;
static unsigned char keys[16][6];
static int authSector = -1;

static struct card *cardOnReader(void)
{
    char text[16] = "";
    unsigned int serial;
    int i;
    FILE *f = getenv("M1_CARD") ? fopen(getenv("M1_CARD"), "r") : NULL;
    if (f)
    {
        fgets(text, sizeof text, f);
        fclose(f);
    }
    if (sscanf(text, "%8x", &serial) != 1)
        return NULL;
    for (i = 0; i < cardCount; i++)
        if (cards[i].serial == serial)
            return &cards[i];
    if (cardCount == 16)
        return NULL;
    cards[cardCount].serial = serial;
    for (i = 3; i < 64; i += 4)
    {
        memset(cards[cardCount].blocks[i], 0xFF, 16);
        memcpy(cards[cardCount].blocks[i] + 6, "\xFF\x07\x80\x69", 4);
    }
    return &cards[cardCount++];
}

/* The selected card's block, while that card is still on the reader and the block's sector is
   authenticated. */
static unsigned char *block(int adr)
{
    if (!selected || selected != cardOnReader() || adr < 0 || adr >= 64 || adr / 4 != authSector)
        return NULL;
    return selected->blocks[adr];
}

short lib_ver(char *buff)
{
    strcpy(buff, "mwrf32 stand-in 1.0");
    return 0;
}

int rf_init(short port, int baud) { return port >= 0 ? port + 1 : -1; }

short rf_get_status(int icdev, char *state)
{
    sprintf(state, "reader %d", icdev);
    return 0;
}

short rf_exit(int icdev) { return icdev > 0 ? 0 : 1; }

short a_hex(const char *asc, unsigned char *hex, int len)
{
    int i;
    for (i = 0; i < len / 2; i++)
        sscanf(asc + 2 * i, "%2hhx", &hex[i]);
    return 0;
}

short hex_a(const unsigned char *hex, char *asc, int len)
{
    int i;
    for (i = 0; i < len; i++)
    {
        asc[2 * i] = "0123456789ABCDEF"[hex[i] >> 4];
        asc[2 * i + 1] = "0123456789ABCDEF"[hex[i] & 15];
    }
    return 0;
}

short rf_load_key(int icdev, int mode, int secnr, const unsigned char *nkey)
{
    if (secnr < 0 || secnr >= 16)
        return 1;
    memcpy(keys[secnr], nkey, 6);
    return 0;
}

/* Sets key A and key B of the authenticated sector; the access bits stay. */
short rf_changeb3(int icdev, int sector, const unsigned char *keyA, int B0, int B1, int B2, int B3, int Bk, const unsigned char *keyB)
{
    unsigned char *trailer = block(sector * 4 + 3);
    if (!trailer)
        return 1;
    memcpy(trailer, keyA, 6);
    memcpy(trailer + 10, keyB, 6);
    return 0;
}

short rf_beep(int icdev, int msec) { return icdev > 0 ? 0 : 1; }

short rf_reset(int icdev, int msec)
{
    selected = NULL;
    authSector = -1;
    return 0;
}

short rf_request(int icdev, int mode, unsigned short *tagtype)
{
    *tagtype = 4;
    return cardOnReader() ? 0 : 1;
}

short rf_anticoll(int icdev, int bcnt, unsigned int *snr)
{
    struct card *card = cardOnReader();
    if (!card)
        return 1;
    *snr = card->serial;
    return 0;
}

short rf_select(int icdev, unsigned int snr, unsigned char *size)
{
    struct card *card = cardOnReader();
    if (!card || card->serial != snr)
        return 1;
    selected = card;
    *size = 8;
    return 0;
}

short rf_authentication(int icdev, int mode, int secnr)
{
    authSector = -1;
    if (!selected || selected != cardOnReader() || secnr < 0 || secnr >= 16 || memcmp(keys[secnr], selected->blocks[secnr * 4 + 3], 6) != 0)
        return 4;
    authSector = secnr;
    return 0;
}

short rf_read(int icdev, int adr, unsigned char *data)
{
    unsigned char *b = block(adr);
    if (!b)
        return 1;
    memcpy(data, b, 16);
    return 0;
}

short rf_write(int icdev, int adr, const unsigned char *data)
{
    unsigned char *b = block(adr);
    if (!b)
        return 1;
    memcpy(b, data, 16);
    return 0;
}
