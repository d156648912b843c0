using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cynofen
{
    /// <summary>
    /// Wintec收银机自带打印机
    /// </summary>
    class Wintec
    {
        [DllImport("WintecPrinter.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int PrintText(string text, int mode);

        [DllImport("WintecPrinter.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int BeginPrint();

        [DllImport("WintecPrinter.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int CutPaper(int mode);

        public static void printWithStyle(string sendBuffer)
        {
            List<PrintLineWithStyle> list = JsonHelper.DeserializeJsonToList<PrintLineWithStyle>(sendBuffer);
            foreach (PrintLineWithStyle item in list)
            {
                if ("printText".Equals(item.cmd))
                {
                    PrintText(item.data, 0);
                }
            }
            BeginPrint();
            CutPaper(0);
        }
    }
}
