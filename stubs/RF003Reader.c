/* Stand-in for RF003Reader.dll, the RF003 wristband issuing reader (Linux only). ReadRFID,
   SetCard and ClearCard work on the tag in the file named by RF_TAG (RfTag.h). */
#include "RfTag.h"

/* Four characters taken from the tag: its last four hex digits. */
int GetShoesBarPassword(unsigned char pass[4])
{
    unsigned char id[4];
    char text[5];
    int issued;
    if (readTag(id, &issued))
        return 1;
    sprintf(text, "%02X%02X", id[2], id[3]);
    memcpy(pass, text, 4);
    return 0;
}

/* 22 printable characters from the type and the handle bytes, with a check number; answers 22. */
int MakeQrCode(int type, unsigned char hand[4], unsigned char qrCode[22])
{
    char text[23];
    unsigned int check = type * 16777619u ^ (hand[0] << 24 | hand[1] << 16 | hand[2] << 8 | hand[3]);
    snprintf(text, sizeof text, "%02X%02X%02X%02X%02X%012u", type, hand[0], hand[1], hand[2], hand[3], check);
    memcpy(qrCode, text, 22);
    return 22;
}
