/*
 * Wraps a native printer library (JsPrinterDll.dll) behind one instance that holds a single device
 * handle in hUsb. Callers first call open or openLpt to store the handle. The print, cut, barcode,
 * QR, styling and cash-drawer methods then pass that handle to the matching native function, and
 * close releases it and resets it to -1. The string-returning methods report "success" or a
 * failure message instead of throwing, based only on whether a handle is held. The button handlers
 * use the same handle for a test write, a reopen and a close.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Cynofen
{
    class UsbPrint
    {
        /// <summary>
        /// Native handle. Any negative value means no printer is open, and -1 is the closed state
        /// that close and button3_Click restore.
        /// </summary>
        private int hUsb = -1;

        [DllImport("JsPrinterDll.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int uniOpenUsb();


        [DllImport("JsPrinterDll.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int uniOpenLpt(string lpLptName);


        [DllImport("JsPrinterDll.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern Boolean uniClose(int fs);


        [DllImport("JsPrinterDll.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int uniWrite(int fs, string sendBuffer, int bufferSize);

        [DllImport("JsPrinterDll.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int uniselectCutPagerModerAndCutPager(int fs, int m);

        [DllImport("JsPrinterDll.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int uniopenCashboxRealtime(int fs, int m, int t);

        [DllImport("JsPrinterDll.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int uniPrintbarCodes(int fs, string code, string codebarText, int nCodeType = 65, int width = 2, int High = 162, int align = 1, int codeTextalign = 2);

        [DllImport("JsPrinterDll.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int uniTwobarCodes(int fs, String strTrxData, int nZoomIn = 7, int nErrorLevel = 1, int bCut = 0);

        [DllImport("JsPrinterDll.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int uniprintQRcode(int fs, int n, int errLevel, string code);

        [DllImport("JsPrinterDll.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int uniselectOrCancelBoldModel(int fs, int n);

        [DllImport("JsPrinterDll.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int uniselectCharacterSize(int fs, int n);

        [DllImport("JsPrinterDll.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int uniselectAlignment(int fs, int n);


        /// <summary>
        /// Reuses an existing handle: uniOpenUsb is only called when none is held, so repeated
        /// calls don't open a second connection. A negative result leaves hUsb negative and returns
        /// the failure message, so the next call tries again.
        /// </summary>
        public string open()
        {
            if (hUsb < 0)
            {
                hUsb = uniOpenUsb();
            }
            if (hUsb >= 0)
            {

                return "success";
            }
            return "打开USB失败，请插入USB打印机！";
        }

        /// <summary>
        /// Follows the same reuse rule as open, but for the parallel port named by lpLptName. If a
        /// USB handle is already held, it reports success without opening the port.
        /// </summary>
        public string openLpt(string lpLptName)
        {
            if (hUsb < 0)
            {
                hUsb = uniOpenLpt(lpLptName);
            }
            if (hUsb >= 0)
            {
                return "success";
            }
            return "打开并口失败";
        }

        /// <summary>
        /// Passes mode 0 to the native cut call with no handle check, so with nothing open it sends
        /// -1 as the handle.
        /// </summary>
        public void cut()
        {
            uniselectCutPagerModerAndCutPager(hUsb, 0);
        }

        public void printbarCodes(string code, string codebarText, int nCodeType = 65, int width = 2, int High = 162, int align = 1, int codeTextalign = 2)
        {
            uniPrintbarCodes(hUsb, code, codebarText, nCodeType, width, High, align, codeTextalign);
        }

        public void twobarCodes(String strTrxData, int nZoomIn = 7, int nErrorLevel = 1, int bCut = 0)
        {
            uniTwobarCodes(hUsb, strTrxData, nZoomIn, nErrorLevel, bCut);
        }

        public void printQRcode(int n, int errLevel, string code)
        {
            uniprintQRcode(hUsb, n, errLevel, code);
        }

        public void selectCharacterSize(int n)
        {
            uniselectCharacterSize(hUsb, n);
        }



        /// <summary>
        /// sendBuffer is a JSON array of PrintLineWithStyle items, each with a cmd and data, which
        /// are sent to the printer in list order. For example,
        /// [{cmd:"bold",data:"1"},{cmd:"printText",data:"Total"}] turns bold on and then writes
        /// "Total". Items with any other cmd are skipped.
        /// </summary>
        public string printWithStyle(string sendBuffer)
        {
            List<PrintLineWithStyle> list = JsonHelper.DeserializeJsonToList<PrintLineWithStyle>(sendBuffer);
            if (hUsb >= 0)
            {
                foreach (PrintLineWithStyle item in list)
                {
                    if ("bold".Equals(item.cmd))
                    {
                        // Only the exact string "1" enables bold; any other data, including null,
                        // turns it off.
                        if ("1".Equals(item.data))
                        {
                            uniselectOrCancelBoldModel(hUsb, 1);
                        }
                        else
                        {
                            uniselectOrCancelBoldModel(hUsb, 0);
                        }
                    }
                    else if ("setAlignment".Equals(item.cmd))
                    {
                        // int.Parse throws on null or non-numeric data, which ends the loop
                        // partway and propagates out of this method.
                        uniselectAlignment(hUsb, int.Parse(item.data));
                    }
                    else if ("characterSize".Equals(item.cmd))
                    {
                        selectCharacterSize(int.Parse(item.data));
                    }
                    else if ("printText".Equals(item.cmd))
                    {
                        // The length passed is the byte count in the default encoding, not the
                        // character count, so a character that encodes to two bytes counts as two.
                        uniWrite(hUsb, item.data, System.Text.Encoding.Default.GetByteCount(item.data));
                    }
                }
                return "success";
            }
            return "打开USB失败，请从新插入USB打印机！";
        }

        /// <summary>
        /// Writes the text unchanged, so any control bytes embedded in sendBuffer reach the device
        /// as they are.
        /// </summary>
        public string print(string sendBuffer)
        {
            if (hUsb >= 0)
            {
                uniWrite(hUsb, sendBuffer, System.Text.Encoding.Default.GetByteCount(sendBuffer));
                return "success";
            }
            return "打开USB失败，请从新插入USB打印机！";

        }

        /// <summary>
        /// hUsb is reset only if uniClose returns without throwing. If it throws, the exception
        /// goes to the console and the handle is kept.
        /// </summary>
        public void close()
        {
            if (hUsb >= 0)
            {
                try
                {
                    uniClose(hUsb);
                    hUsb = -1;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
        }

        public string openCashboxRealtime()
        {
            if (hUsb >= 0)
            {
                uniopenCashboxRealtime(hUsb, 0, 1);
                return "success";
            }
            return "打开USB失败，请从新插入USB打印机！";

        }


        public void button1_Click(object sender, EventArgs e)
        {
            // The repeated CRLF pairs advance the paper past the test text.
            string KaiQianData = "USB直接打印测试\r\nbbb\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n";
            if (hUsb >= 0)
            {
                uniWrite(hUsb, KaiQianData, System.Text.Encoding.Default.GetByteCount(KaiQianData));
            }
            else
            {
                MessageBox.Show("打开USB失败，请插入USB打印机！");
            }
        }

        /// <summary>
        /// Closes first, so the reopen always gets a fresh handle instead of reusing one as open
        /// would. The success branch is empty, so only failure is reported.
        /// </summary>
        public void button2_Click(object sender, EventArgs e)
        {
            close();
            hUsb = uniOpenUsb();
            if (hUsb >= 0)
            {

            }
            else
            {
                MessageBox.Show("打开USB失败，请插入USB打印机！");
            }
        }

        /// <summary>
        /// Closes directly, without the try/catch that close wraps around uniClose.
        /// </summary>
        public void button3_Click(object sender, EventArgs e)
        {
            if (hUsb >= 0)
            {
                uniClose(hUsb);
                hUsb = -1;
            }
        }

    }
}
