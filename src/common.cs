using System;
using System.Runtime.InteropServices;

namespace Cynofen
{
    /// <summary>
    /// 读卡器通用函数, mwrf32.dll
    /// </summary>
    class common
    {
        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short lib_ver(byte[] buff);

        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int rf_init(short port, int baud);

        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_get_status(int icdev, byte[] state);

        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_exit(int icdev);

        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short a_hex(byte[] asc, byte[] hex, int len);

        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short hex_a(byte[] hex, byte[] asc, int len);

        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_load_key(int icdev, int mode, int secnr, byte[] nkey);

        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_changeb3(int icdev, int sector, byte[] keyA, int B0, int B1, int B2, int B3, int Bk, byte[] keyB);

        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_beep(int icdev, int msec);
    }
}
