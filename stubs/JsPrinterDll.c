/* Stand-in for JsPrinterDll.dll, the USB and parallel ESC/POS receipt printer library (Linux only).
   The printer is "plugged in" when its file is there: uniOpenUsb appends to the file named by
   JSPRINTER_USB, uniOpenLpt to the file named by the port; every call writes its ESC/POS bytes. */
#include <fcntl.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

static int openFile(const char *name)
{
    return name ? open(name, O_WRONLY | O_APPEND) : -1;
}

static int put(int fs, const char *bytes, int size)
{
    return write(fs, bytes, size) == size ? 0 : -1;
}

static int qrCode(int fs, int size, int errLevel, const char *code)
{
    int len = strlen(code) + 3;
    char sizeCmd[] = {0x1D, '(', 'k', 3, 0, '1', 'C', size};
    char levelCmd[] = {0x1D, '(', 'k', 3, 0, '1', 'E', '0' + errLevel};
    char storeCmd[] = {0x1D, '(', 'k', len % 256, len / 256, '1', 'P', '0'};
    char printCmd[] = {0x1D, '(', 'k', 3, 0, '1', 'Q', '0'};
    put(fs, sizeCmd, 8);
    put(fs, levelCmd, 8);
    put(fs, storeCmd, 8);
    put(fs, code, len - 3);
    return put(fs, printCmd, 8);
}

int uniOpenUsb(void) { return openFile(getenv("JSPRINTER_USB")); }

int uniOpenLpt(const char *name) { return openFile(name); }

int uniClose(int fs) { return close(fs) == 0; }

int uniWrite(int fs, const char *buffer, int size) { return put(fs, buffer, size); }

int uniselectCutPagerModerAndCutPager(int fs, int m)
{
    char cmd[] = {0x1D, 'V', m};
    return put(fs, cmd, 3);
}

int uniopenCashboxRealtime(int fs, int m, int t)
{
    char cmd[] = {0x10, 0x14, 1, m, t};
    return put(fs, cmd, 5);
}

int uniPrintbarCodes(int fs, const char *code, const char *codebarText, int nCodeType, int width, int high, int align, int codeTextalign)
{
    char cmd[] = {0x1B, 'a', align, 0x1D, 'H', codeTextalign, 0x1D, 'w', width, 0x1D, 'h', high, 0x1D, 'k', nCodeType, strlen(code)};
    put(fs, cmd, 16);
    put(fs, code, strlen(code));
    put(fs, codebarText, strlen(codebarText));
    return put(fs, "\n", 1);
}

int uniTwobarCodes(int fs, const char *strTrxData, int nZoomIn, int nErrorLevel, int bCut)
{
    int status = qrCode(fs, nZoomIn, nErrorLevel, strTrxData);
    return bCut ? uniselectCutPagerModerAndCutPager(fs, 0) : status;
}

int uniprintQRcode(int fs, int n, int errLevel, const char *code) { return qrCode(fs, n, errLevel, code); }

int uniselectOrCancelBoldModel(int fs, int n)
{
    char cmd[] = {0x1B, 'E', n};
    return put(fs, cmd, 3);
}

int uniselectCharacterSize(int fs, int n)
{
    char cmd[] = {0x1D, '!', n};
    return put(fs, cmd, 3);
}

int uniselectAlignment(int fs, int n)
{
    char cmd[] = {0x1B, 'a', n};
    return put(fs, cmd, 3);
}
