/* Shared by the wristband reader stand-ins RF003Reader.c and RF008Reader_PUB.c (Linux only).
   The tag on the reader is the 8 hex digits in the file named by RF_TAG, followed by " issued"
   once SetCard has issued it; no file or an empty one is no tag (code 1). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static int readTag(unsigned char id[4], int *issued)
{
    char text[32] = "";
    unsigned int value;
    FILE *f = getenv("RF_TAG") ? fopen(getenv("RF_TAG"), "r") : NULL;
    if (f)
    {
        fgets(text, sizeof text, f);
        fclose(f);
    }
    if (sscanf(text, "%8x", &value) != 1)
        return 1;
    id[0] = value >> 24;
    id[1] = value >> 16;
    id[2] = value >> 8;
    id[3] = value;
    *issued = strstr(text, "issued") != NULL;
    return 0;
}

static int writeTag(unsigned char id[4], int issued)
{
    FILE *f = fopen(getenv("RF_TAG"), "w");
    if (!f)
        return 2;
    fprintf(f, "%02X%02X%02X%02X%s\n", id[0], id[1], id[2], id[3], issued ? " issued" : "");
    fclose(f);
    return 0;
}

int ReadRFID(unsigned char id[4])
{
    int issued;
    return readTag(id, &issued);
}

/* Issues the tag on the reader; the card's bytes must be that tag's (code 3 otherwise). */
int SetCard(unsigned char card[4])
{
    unsigned char id[4];
    int issued;
    if (readTag(id, &issued))
        return 1;
    if (memcmp(id, card, 4) != 0)
        return 3;
    return writeTag(id, 1);
}

/* Takes the issued mark off the tag on the reader and fills the card's four ID bytes. */
int ClearCard(unsigned char card[4])
{
    int issued;
    if (readTag(card, &issued))
        return 1;
    return writeTag(card, 0);
}
