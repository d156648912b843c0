/* Stand-in for RF008Reader_PUB.dll, the RF008 wristband issuing reader (Linux only). ReadRFID,
   SetCard and ClearCard work on the tag in the file named by RF_TAG (RfTag.h). */
#include "RfTag.h"

static unsigned char vipRoom[4];

/* A text record of the tag on the reader. */
int pbBulidQrCodeStr(char *qrCode)
{
    unsigned char id[4];
    int issued;
    if (readTag(id, &issued))
        return 1;
    sprintf(qrCode, "RFID=%02X%02X%02X%02X;ISSUED=%d;ROOM=%.4s", id[0], id[1], id[2], id[3], issued, vipRoom);
    return 0;
}

/* 26 bytes from type, zone and box id: those six bytes, then a running check of them; answers 26. */
int BulidQrCode(unsigned char qrtype, unsigned char zone, int boxId, unsigned char outQrcode[26])
{
    int i;
    outQrcode[0] = qrtype;
    outQrcode[1] = zone;
    outQrcode[2] = boxId >> 24;
    outQrcode[3] = boxId >> 16;
    outQrcode[4] = boxId >> 8;
    outQrcode[5] = boxId;
    for (i = 6; i < 26; i++)
        outQrcode[i] = outQrcode[i - 6] * 31 + outQrcode[i - 1] + i;
    return 26;
}

int SetVipRoom(unsigned char room[4])
{
    memcpy(vipRoom, room, 4);
    return 0;
}
