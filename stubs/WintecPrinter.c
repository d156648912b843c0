/* Stand-in for the Wintec terminal's printer library (Linux only). PrintText gathers the text,
   BeginPrint writes it to the file named by WINTEC_PRINTER and CutPaper writes a cut (GS V);
   both answer -1 when WINTEC_PRINTER is unset or the file can't be written. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static char *text;

static int append(const char *bytes, int size)
{
    FILE *f = getenv("WINTEC_PRINTER") ? fopen(getenv("WINTEC_PRINTER"), "ab") : NULL;
    if (!f)
        return -1;
    fwrite(bytes, 1, size, f);
    fclose(f);
    return 0;
}

int PrintText(const char *str, int mode)
{
    int len = text ? strlen(text) : 0;
    text = realloc(text, len + strlen(str) + 1);
    strcpy(text + len, str);
    return 0;
}

int BeginPrint(void)
{
    int status = text ? append(text, strlen(text)) : 0;
    free(text);
    text = NULL;
    return status;
}

int CutPaper(int mode)
{
    char cmd[] = {0x1D, 'V', mode};
    return append(cmd, 3);
}
