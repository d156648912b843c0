using System;
using System.Runtime.InteropServices;

namespace Cynofen
{
    /// <summary>
    /// M1卡函数, mwrf32.dll
    /// </summary>
    class mifareone
    {
        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_reset(int icdev, int msec);

        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_request(int icdev, int mode, out UInt16 tagtype);

        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_anticoll(int icdev, int bcnt, out UInt32 snr);

        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_select(int icdev, UInt32 snr, out byte size);

        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_authentication(int icdev, int mode, int secnr);

        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_read(int icdev, int adr, byte[] data);

        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_write(int icdev, int adr, byte[] data);
    }
}
