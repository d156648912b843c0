/*
 * RfCardReader is a static wrapper around the calls in common and mifareone for a contactless card
 * reader. A caller gets a device handle from connect, selects a card with find, and authenticates
 * a sector with auth. It then reads or writes through readData or writeData and ends with close.
 * StatusCode holds the result of the most recent call that sets it and is shared by every caller;
 * a value of 0 is treated as success.
 */
using System;
using System.Text;

namespace Cynofen
{
    class RfCardReader
    {
        public static short StatusCode;
        public static int connect(short port,int baud)
        {
            StatusCode = 0;
            byte[] lib_version = new byte[30];
            StatusCode = common.lib_ver(lib_version);
            
            Int32 icdev;
            // Only a positive handle counts as a connection. Zero or a negative value is returned
            // unchanged, and callers must test it.
            icdev = common.rf_init(port,baud);
            if (icdev > 0)
            {
                byte[] status = new byte[30];
                StatusCode = common.rf_get_status(icdev, status);
                return icdev;
            }
            else return icdev;
        }
        public static Boolean close(int icdev)
        {
            StatusCode = common.rf_exit(icdev);
            return StatusCode == 0;
        }

        public static string find(int icdev)
        {
            UInt16 ATQlen = 0;
            byte tagType = 0;
            UInt32 snr = 0;
            mifareone.rf_reset(icdev, 3);
            
            StatusCode = mifareone.rf_request(icdev, 1, out ATQlen);
            if (StatusCode != 0) return "";

            // The serial number is formatted as uppercase hex without leading zeros, so 0x0A1B2C3D
            // becomes "A1B2C3D". An empty string means any of the three steps failed.
            StatusCode = mifareone.rf_anticoll(icdev, 0, out snr);
            if (StatusCode != 0) return "";
            string snrStr = "";
            snrStr = snr.ToString("X");
            StatusCode = mifareone.rf_select(icdev, snr, out tagType);
            if (StatusCode != 0) return "";
            
            return snrStr;
        }

        public static Boolean auth(int icdev, string skey, int sec)
        {
            byte[] pwd = new byte[17];
            byte[] passwd = new byte[7];
            int i = 0;
            // The key must be exactly 12 hex characters, which converts to 6 bytes, and the sector
            // must be from 1 to 15, so sector 0 is rejected.
            if (skey.Length != 12)
            {
                Console.WriteLine( "请正确输入密码，密码长度不对！");
                return false;
            }
            if (sec < 1 || sec > 15)
            {
                Console.WriteLine("扇区号不正确！");
                return false;
            }

            i = 0;
            while (i < skey.Length)
            {
                if (((skey[i] >= '0') && (skey[i] <= '9')) || ((skey[i] >= 'a') && (skey[i] <= 'f')) || ((skey[i] >= 'A') && (skey[i] <= 'F')))
                    ;
                else
                    break;
                i++;
            }
            if (i != skey.Length)
            {
                Console.WriteLine( "密码必须为十六进制数！");
                return false;
            }

            pwd = System.Text.Encoding.ASCII.GetBytes(skey);
            // a_hex packs the 12 ASCII hex characters two per byte into passwd.
            common.a_hex(pwd, passwd, 12);

            // The key is loaded with mode 0 for this sector, and authentication below uses the
            // same mode and sector.
            StatusCode = common.rf_load_key(icdev, 0, sec, passwd);
            if (StatusCode != 0)
            {
                Console.WriteLine("装载密码失败！");
                return false;
            }
            StatusCode = mifareone.rf_authentication(icdev, 0, sec);
            return StatusCode == 0;
        }

        public static string readData(int icdev, int sec)
        {
            int i = 0;
            byte[] data = new byte[16];
            byte[] data1 = new byte[32];
            for (i = 0; i < 16; i++)
                data[i] = 0x00;
            for (i = 0; i < 32; i++)
                data1[i] = 0x00;

            // The block number is sec * 4 + 1, so sector 2 reads block 9. The 16 bytes come back
            // as 32 hex characters, or as an empty string on failure.
            StatusCode = mifareone.rf_read(icdev, sec * 4 + 1, data);
            if (StatusCode == 0)
            {
                common.hex_a(data, data1, 16);
                return System.Text.Encoding.ASCII.GetString(data1);
            }
            return "";
        }

        public static string readData(int icdev, int sec,int index)
        {
            int i = 0;
            byte[] data = new byte[16];
            byte[] data1 = new byte[32];
            for (i = 0; i < 16; i++)
                data[i] = 0x00;
            for (i = 0; i < 32; i++)
                data1[i] = 0x00;

            // Here the caller picks the block inside the sector: sector 3 with index 2 gives block
            // 14. The index is not range-checked.
            StatusCode = mifareone.rf_read(icdev, sec * 4 + index, data);
            if (StatusCode == 0)
            {
                common.hex_a(data, data1, 16);
                return System.Text.Encoding.ASCII.GetString(data1);
            }
            return "";
        }

        public static Boolean writeData(int icdev, int sec, string data)
        {
            int i = 0;
            byte[] srcData = new byte[16];
            byte[] dstData = new byte[32];
            // Input shorter than 32 characters is rejected. Every character must be hex, but only
            // the first 32 are converted into the 16 bytes written.
            if (data.Length < 32)
                return false;

            i = 0;
            while (i < data.Length)
            {
                if (((data[i] >= '0') && (data[i] <= '9')) || ((data[i] >= 'a') && (data[i] <= 'f')) || ((data[i] >= 'A') && (data[i] <= 'F')))
                    ;
                else
                    break;
                i++;
            }
            if (i != data.Length)
                return false;

            dstData = System.Text.Encoding.ASCII.GetBytes(data);
            common.a_hex(dstData, srcData, 32);
            

            // This writes to the same block, sec * 4 + 1, that the two-argument readData reads.
            StatusCode = mifareone.rf_write(icdev, sec * 4 + 1, srcData);
            return StatusCode == 0;
        }

        public static Boolean changePassword(int hnd, int sector, string newPwd)
        {
            int status = 0;
            byte[] changePwd = new byte[12];
            byte[] changeKey = new byte[6];
            byte[] changeKeyB = new byte[6];
            changePwd = System.Text.Encoding.ASCII.GetBytes(newPwd);
            common.a_hex(changePwd, changeKey, 12);
            changePwd = System.Text.Encoding.ASCII.GetBytes(newPwd);
            common.a_hex(changePwd, changeKeyB, 12);
            // Both key arguments receive the same 6 bytes decoded from newPwd, which is not
            // validated here. Unlike the other methods, this one does not update StatusCode.
            status = common.rf_changeb3(hnd, sector, changeKey, 0, 0, 0, 0x01, 0x00, changeKeyB);

            return status == 0;
        }

        public static Boolean beep(int icdev,int time)
        {
            // The time value is passed to the reader as given, and StatusCode is left unchanged.
            int status = common.rf_beep(icdev, time);
            return status == 0;
        }
    }
}
