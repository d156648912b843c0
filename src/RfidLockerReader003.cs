/*
 * Declares P/Invoke entry points of a native card-reader library, each returning an Int32 status,
 * plus the fixed-size byte structs they use, and adds helpers that move card identifiers between
 * those structs and text. readRFIDString turns the four bytes from ReadRFID into eight uppercase
 * hex characters; setCard2 parses that text back into bytes and passes them to SetCard. clearCard
 * and clearCardReturnQRCODE call GetShoesPass before ClearCard, and clearCardReturnQRCODE then
 * builds a 22-byte code with MakeQrCode from a handle string, as MakeQrCodeForHand does without
 * clearing. Native failures come back as strings beginning with "error_".
 */
using System;

using System.IO.Ports;
using System.Runtime.InteropServices;


namespace Cynofen
{
    /// <summary>
    /// Only asciicode is instance state and every native declaration is static, so an instance is
    /// needed just to reach the string helpers; the class holds no open handle or port of its own.
    /// </summary>
    class RfidLockerReader003
    {   /*
        手卡管理系统读卡器类,使用此类必须有赋值给该类公开的封装的内部类一个类似的类型实例化一个类对象。
        实例化后就可以调用类中的调用DLL对应的动态连接库方法，
        */
        //定义动态库的访问方式
        public const string DLLFile = "RF003Reader.dll";

        //////////////////////////////////////////////////
        //////////////// 公共函 数////////////////////////
        //////////////////////////////////////////////////
        /// <summary>
        /// 声音测试
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 RDSound(Int32 num);
       
        /// <summary>
        /// 读头复位
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 ClearLocker();
        /// <summary>
        /// 读头复位INT16
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 ClearLocker2();
        /// <summary>
        /// 读取读卡器版本
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 GetReaderVersion(ref sVersion Version);

        /// <summary>
        /// 读取手牌数据
        /// </summary>

        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 ReadRFID(byte[] redRFID);
        /// <summary>
        /// 读取手牌数据
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 ReadRFID(ref sRFID RFID);
        /// <summary>
        /// 取RFID类型
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GetHandType(ref sRFID RFID);
        /// <summary>
        /// SetCardTime and GetCardTime share one signature: the four-byte card struct and the
        /// six-byte sTime both go by reference, so bytes the library writes into them are visible
        /// to the caller after the call.
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetCardTime(ref sRFID RFID, ref sTime RTC);
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GetCardTime(ref sRFID RFID, ref sTime RTC);
        /// <summary>
        /// setCard2 is the only helper here that calls this; it treats a return of 0 as success and
        /// 7 as a reader-clock error.
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetCard(ref sCard RFID);
        /// <summary>
        /// 设置房间卡
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetCardAndRoom(ref sCard RFID, ref sHandle RoomId);
        /// <summary>
        /// 设置工位卡J1
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetCardAndShoesPwd(ref sCard RFID,ref sRFID   ShoesPass );
        /*功能：修改鞋柜条码密码
         * 参数1：房卡卡数据区指针
         * 参数2：  鞋柜条码密码数据区指针
         返回：0执行成功 */
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetCardWithShoesBarPwd(ref sCard RFID, ref sRFID ShoesPass);
        
        /*功能：消卡,忽略卡身区
       * 参数1：房卡卡数据区指针
       *返回：0执行成功 */
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 ClearCard(ref sCard RFID);
        /// <summary>
        /// 消卡写身份证字符串
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 ClearCardExt(ref sCard RFID);
        /// <summary>
        /// 读取手牌号
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GetHandId(ref sHandle RFID);
        /// <summary>
        /// 设置为管理机卡
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetManagerCard(ref sHandle RFID);
        /// <summary>
        /// 用键位后两路中四月块作通领卡,可用于管理机卡
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetManagerRFIDCard(ref sRFID RFID);
        /// <summary>
        /// Takes the same four-byte sRFID that ReadRFID fills.
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetManageOpenID(ref sRFID RFID);
        /// <summary>
        /// GetRoomMes, SetRoomMes, SetHandId and GetHandId all exchange a four-byte sHandle by
        /// reference; StopRoomMes below takes no arguments.
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GetRoomMes(ref sHandle RFID);
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 StopRoomMes();
        /// <summary>
        /// 设置房间号
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetRoomMes(ref sHandle RFID);
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetHandId(ref sHandle RFID);
        /// <summary>
        /// GetRTC and SetRTC pass the reader time as the six-byte sTime; SetCalCard and GetCalCard
        /// use the same struct.
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GetRTC(ref sTime RTC);
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetRTC(ref sTime RTC);
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetCalCard(ref sTime RTC);
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GetCalCard(ref sTime RTC);
        /// <summary>
        /// NewRoomCard, ReadRoomCard and AddRoomCard share one argument list: a three-byte sRoomId,
        /// a six-byte sTime, a four-byte sRFID and a four-byte sRoomPin, in that order.
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 NewRoomCard(ref sRoomId SVIPROOM, ref sTime STIME, ref sRFID SRFID, ref sRoomPin SRFIDS);
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 ReadRoomCard(ref sRoomId SVIPROOM, ref sTime STIME, ref sRFID SRFID, ref sRoomPin SRFIDS);
        /// <summary>
        /// 追加房间卡
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 AddRoomCard(ref sRoomId SVIPROOM, ref sTime STIME, ref sRFID SRFID, ref sRoomPin SRFIDS);
        /// <summary>
        /// 设置手牌类型
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetHandType(ref sManager RTC);
        /// <summary>
        /// ReadKey and WriteKEY exchange a four-byte sKey.
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 ReadKey(ref sKey Key);
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 WriteKEY(ref sKey Key);
        /// <summary>
        /// GetVipRoom and SetVipRoom exchange a four-byte sVIPRoom.
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GetVipRoom(ref sVIPRoom VIPRoom);
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetVipRoom(ref sVIPRoom VIPRoom);
        /// <summary>
        /// Fills a four-byte sRFID, like ReadRFID.
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 ReadLocker(ref sRFID RFID);
        /// <summary>
        ///功能：取鞋柜条码密码   
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GetShoesBarPassword(ref sRFID RFID);
        /// <summary>
        /// Uses the five-byte s4100RFID, one byte longer than sRFID.
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 Read4100RFID(ref s4100RFID s4100RFID);

        /// <summary>
        /// Passes three structs by reference: the four-byte card, a four-byte sHandle and a
        /// four-byte sRFID.
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetCardWithBoxID(ref sCard sRFID,ref sHandle  sHand,ref sRFID sBackRFID );
        /*功能：返回二维码条码信息,
        返回：正常，返回文本内容*/
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 MakeQrCode(int sType, ref sHandle sHand, ref sQRCode sQRCode);

        /// <summary>
        /// 16位字符串的转
        /// </summary>
        public static Int32 HexCharToInt(Char i)
        {
            // Maps one hex digit in either case to 0–15, for example 'c' gives 'c' - 'a' + 10 =
            // 12; any other character, such as a space or 'G', yields 0 instead of failing, so
            // malformed text turns into zero nibbles.
            if (i >= '0' && i <= '9')
            {
                return i - '0';
            }
            else if (i >= 'a' && i <= 'f')
            {
                return i - 'a' + 10;
            }
            else if (i >= 'A' && i <= 'F')
            {
                return i - 'A' + 10;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Index n holds the uppercase hex digit for n; a byte divided by 16 picks its high digit
        /// and the remainder its low digit, so 0x3A (58) gives '3' then 'A'.
        /// </summary>
        public char[] asciicode = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
        /// <summary>
        /// 读取RFID
        /// </summary>
        public string readRFIDString()
        {
            // On status 0 the result is always eight characters, two per byte from Value1 to
            // Value4; any other status returns "error_" plus the code, which setCard2 checks for.
            Int32 flag;
            sRFID sRFID = new sRFID { };
            flag = ReadRFID(ref sRFID);
            if (flag == 0)
            {
                // Worked case: Value1 = 165 gives 165 / 16 = 10 → 'A' and 165 % 16 = 5 → '5', so
                // the string starts "A5".
                string strReturn = asciicode[sRFID.Value1 / 16].ToString() + asciicode[sRFID.Value1 % 16].ToString();
                strReturn = strReturn + asciicode[sRFID.Value2 / 16].ToString() + asciicode[sRFID.Value2 % 16].ToString();
                strReturn = strReturn + asciicode[sRFID.Value3 / 16].ToString() + asciicode[sRFID.Value3 % 16].ToString();
                strReturn = strReturn + asciicode[sRFID.Value4 / 16].ToString() + asciicode[sRFID.Value4 % 16].ToString();

                return strReturn;

            }
            else
            {
                return "error_" + flag.ToString();
            }
        }
        /// <summary>
        /// 卡发牌
        /// </summary>
        public string setCard2() {
            // Reads the card, converts the hex text back into four bytes and writes them with
            // SetCard, so the bytes written are the ones just read.
            Int32 flag;
            sCard sCard = new sCard { };
            string RFID = readRFIDString();
            // A failed read ("error_" and the native code) is rejected like an empty one.
            if (RFID == ""||RFID==null||RFID.StartsWith("error_") )
            {
                return "error_请先获取该手牌的RFID号码";
            }
            // Each byte comes from two characters, high digit first: "A5" gives 10 * 16 + 5 = 165.
            // A successful read always yields eight hex characters, so indexes 0 to 7 exist and
            // each sum stays within 0–255 for Convert.ToByte.
            Int32 rfid11 = HexCharToInt(Convert.ToChar(RFID.Substring(0, 1)))*16;
            Int32 rfid12 = HexCharToInt(Convert.ToChar(RFID.Substring(1, 1)));
            Int32 rfid1 = rfid11 + rfid12;
            sCard.Value1 = System.Convert.ToByte(rfid1);
            Int32 rfid21 = HexCharToInt(Convert.ToChar(RFID.Substring(2, 1))) * 16;
            Int32 rfid22 = HexCharToInt(Convert.ToChar(RFID.Substring(3, 1)));
            Int32 rfid2 = rfid21 + rfid22;
            sCard.Value2 = System.Convert.ToByte(rfid2);
            Int32 rfid31 = HexCharToInt(Convert.ToChar(RFID.Substring(4, 1))) * 16;
            Int32 rfid32 = HexCharToInt(Convert.ToChar(RFID.Substring(5, 1)));
            Int32 rfid3 = rfid31 + rfid32;
            sCard.Value3 = System.Convert.ToByte(rfid3);
            Int32 rfid41 = HexCharToInt(Convert.ToChar(RFID.Substring(6, 1))) * 16;
            Int32 rfid42 = HexCharToInt(Convert.ToChar(RFID.Substring(7, 1)));
            Int32 rfid4 = rfid41 + rfid42;
            sCard.Value4 = System.Convert.ToByte(rfid4);
            flag = SetCard(ref sCard);
            if (flag == 0)
            {
                return "发牌成功";
            }
            else
            {
                string strReturn = "error_发牌失败功,错误代码为：" + flag.ToString();
                // Status 7 gets a message about the reader's internal time; every other non-zero
                // status gets a message carrying the code.
                if (flag == 7)
                {
                    strReturn = "error_发卡异常，发现读卡器内部时间有误，请更新读卡器时间";
                }
                else
                {
                    strReturn = "error_发牌出错，出错代码：" + flag.ToString();
                }
                return strReturn;
            }
        }
        /// <summary>
        /// 消卡返回RFID
        /// </summary>
        public string clearCard()
        {
            // Calls GetShoesPass before ClearCard, the same order clearCardReturnQRCODE uses; on
            // success the card's four bytes come back as eight hex characters, otherwise "error_"
            // with the status.
            Int32 flag;
            sCard sCard = new sCard { };
            string strReturn=null;
            GetShoesPass();
            flag = ClearCard(ref sCard);
            if (flag == 0)
            {
                // Reads the bytes ClearCard left in the struct, formatted exactly as
                // readRFIDString does.
                strReturn = asciicode[sCard.Value1 / 16].ToString() + asciicode[sCard.Value1 % 16].ToString();
                strReturn = strReturn + asciicode[sCard.Value2 / 16].ToString() + asciicode[sCard.Value2 % 16].ToString();
                strReturn = strReturn + asciicode[sCard.Value3 / 16].ToString() + asciicode[sCard.Value3 % 16].ToString();
                strReturn = strReturn + asciicode[sCard.Value4 / 16].ToString() + asciicode[sCard.Value4 % 16].ToString();

                return strReturn;
            }
            else
            {
                return "error_消牌出错，出错代码：" + flag.ToString();    
            }
        }
        /// <summary>
        /// 消卡返回二维码字符串
        /// </summary>
        /// <param name="strHand">消卡手牌号</param>
        /// <returns>二维码字符串</returns>
        public string clearCardReturnQRCODE(string strHand)
        {
            // Checks the handle number, clears the card, then builds a type-0 QR code for that
            // handle. A missing or short handle leaves the card as it is.
            int flag;
            string strQrcode = null;
            sCard sCard = new sCard { };
            sQRCode sQRCode = new sQRCode { };
            string strCardId = null;
            //得到手牌实例对象
            if (strHand == "" || strHand == null || strHand.Length < 4)
            {
                //发牌失败，请先填写手牌号码
                return "error_请先填写手牌号码";
            }
            // The shoes password is requested before the card is cleared, matching clearCard.
            GetShoesPass();
            flag = ClearCard(ref sCard);
            if (flag == 0)
            {
                strCardId = asciicode[sCard.Value1 / 16].ToString() + asciicode[sCard.Value1 % 16].ToString(); 
                strCardId = strCardId + asciicode[sCard.Value2 / 16].ToString() + asciicode[sCard.Value2 % 16].ToString();
                strCardId = strCardId + asciicode[sCard.Value3 / 16].ToString() + asciicode[sCard.Value3 % 16].ToString();
                strCardId = strCardId + asciicode[sCard.Value4 / 16].ToString() + asciicode[sCard.Value4 % 16].ToString(); 
                
            }
            else
            {
                return "error_消牌出错，出错代码：" + flag.ToString();    
            }
            sHandle sHandle = new sHandle { }; 
            // The first four characters of the handle string become two bytes as hex pairs: "0A1F"
            // gives 0x0A and 0x1F. Only Value1 and Value2 of sHandle are set; the rest stay 0.
            Int32 h0 = HexCharToInt(Convert.ToChar(strHand.Substring(0, 1))) * 16;
            Int32 h1 = HexCharToInt(Convert.ToChar(strHand.Substring(1, 1)));
            Int32 h = h0 + h1;
            sHandle.Value1 = System.Convert.ToByte(h);
            Int32 h3 = HexCharToInt(Convert.ToChar(strHand.Substring(2, 1))) * 16;
            Int32 h4 = HexCharToInt(Convert.ToChar(strHand.Substring(3, 1)));
            Int32 h5 = h3 + h4;
            sHandle.Value2 = System.Convert.ToByte(h5);
           
            // Type 0 is passed here and type 1 in MakeQrCodeForHand; only a return of 22 counts as
            // success, and 22 is the number of bytes in sQRCode that are then read.
            flag = MakeQrCode(0, ref sHandle, ref sQRCode);
            if (flag == 22)
        {
            //数据转换;
            strQrcode = System.Convert.ToChar(sQRCode.Value1).ToString();
            // Convert.ToChar on a byte gives the character with the same code, so the result is 22
            // characters, one per byte in field order.
            strQrcode += System.Convert.ToChar(sQRCode.Value2).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value3).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value4).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value5).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value6).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value7).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value8).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value9).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value10).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value11).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value12).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value13).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value14).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value15).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value16).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value17).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value18).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value19).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value20).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value21).ToString();
            strQrcode += System.Convert.ToChar(sQRCode.Value22).ToString();
            return strQrcode;
        }
            else
            {
                string strReturn2 = "error_发牌失败功,错误代码为：" + flag.ToString();
                // ClearCard has already succeeded at this point, so a failed QR call still leaves
                // the card cleared; status 7 gets the reader-time message, other codes a message
                // carrying the code.
                if (flag == 7)
                {
                    strReturn2 = "error_发卡异常，发现读卡器内部时间有误，请更新读卡器时间";
                }
                else
                {
                    strReturn2 = "error_消牌出错，出错代码：" + flag.ToString();
                }
                return strReturn2;
            }
        }
        /// <summary>
        /// 生成出冲机二维码
        /// </summary>
        public string MakeQrCodeForHand(string strHand)
        {
            // Builds a type-1 code for a handle without touching the card. Only null or empty is
            // rejected here, so callers must pass at least four characters; shorter text reaches
            // Substring and throws ArgumentOutOfRangeException.
            int flag;
            string strQrcode = null;
            sQRCode sQRCode = new sQRCode { };
            sHandle sHandle = new sHandle { };
            //得到手牌实例对象
            if (strHand == "" || strHand == null)
            {
                //发牌失败，请先填写手牌号码
                return "error_请先填写手牌号码";
            }
            // Same two-byte packing as in clearCardReturnQRCODE: "00FF" gives Value1 = 0 and
            // Value2 = 15 * 16 + 15 = 255; characters after the fourth are ignored.
            Int32 h0 = HexCharToInt(Convert.ToChar(strHand.Substring(0, 1))) * 16;
            Int32 h1 = HexCharToInt(Convert.ToChar(strHand.Substring(1, 1)));
            Int32 h = h0 + h1;
            sHandle.Value1 = System.Convert.ToByte(h);
            Int32 h3 = HexCharToInt(Convert.ToChar(strHand.Substring(2, 1))) * 16;
            Int32 h4 = HexCharToInt(Convert.ToChar(strHand.Substring(3, 1)));
            Int32 h5 = h3 + h4;
            sHandle.Value2 = System.Convert.ToByte(h5);

            flag = MakeQrCode(1, ref sHandle, ref sQRCode);
            // As with type 0, success means exactly 22 returned, matching the 22 bytes copied into
            // the string below.
            if (flag == 22)
            {
                //数据转换;
                strQrcode = System.Convert.ToChar(sQRCode.Value1).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value2).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value3).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value4).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value5).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value6).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value7).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value8).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value9).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value10).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value11).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value12).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value13).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value14).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value15).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value16).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value17).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value18).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value19).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value20).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value21).ToString();
                strQrcode += System.Convert.ToChar(sQRCode.Value22).ToString();
                return strQrcode;
            }
            else
            {
                // Statuses other than 22 map to the same messages as the clearing variant, with 7
                // getting the reader-time text.
                string strReturn2 = "error_发牌失败功,错误代码为：" + flag.ToString();
                if (flag == 7)
                {
                    strReturn2 = "error_发卡异常，发现读卡器内部时间有误，请更新读卡器时间";
                }
                else
                {
                    strReturn2 = "error_消牌出错，出错代码：" + flag.ToString();
                }
                return strReturn2;
            }
        }
        
        /// <summary>
        /// Static, so it runs without an instance. Returns the four password bytes as four
        /// characters, each byte becoming the char with the same code, or null when
        /// GetShoesBarPassword returns non-zero.
        /// </summary>
        public static string GetShoesPass()
        {
            Int32 flag;
            string shoesPass = null;
            sRFID bRFID = new sRFID { };
            flag = GetShoesBarPassword(ref bRFID);
            if (flag == 0)
            {
                shoesPass = System.Convert.ToChar(bRFID.Value1).ToString();
                shoesPass += System.Convert.ToChar(bRFID.Value2).ToString();
                shoesPass += System.Convert.ToChar(bRFID.Value3).ToString();
                shoesPass += System.Convert.ToChar(bRFID.Value4).ToString();
            }
            return shoesPass;
        }
        /// <summary>
        /// 4100手牌
        /// </summary>
        public struct s4100RFID
        {
            /// <summary>
            /// Five bytes laid out in declaration order, which is the order the library sees
            /// through Read4100RFID.
            /// </summary>
            public byte Value1;
            public byte Value2;
            public byte Value3;
            public byte Value4;
            public byte Value5;
        }
        /// <summary>
        /// 卡返回的数据结构
        /// </summary>
        public struct sCard
        {
            /// <summary>
            /// Four bytes in declaration order; setCard2 fills them before SetCard, while clearCard
            /// and clearCardReturnQRCODE read what ClearCard leaves in them.
            /// </summary>
            public byte Value1;
            public byte Value2;
            public byte Value3;
            public byte Value4;

        }
        /// <summary>
        /// 房间号
        /// </summary>
        public struct sHandle
        {
            /// <summary>
            /// Exchanged with the room, handle-number and QR calls; the QR helpers pack the handle
            /// text into these bytes.
            /// </summary>
            public byte Value1;
            public byte Value2;
            public byte Value3;
            public byte Value4;

        }
        public struct sKey
        {
            public byte Value1;
            public byte Value2;
            public byte Value3;
            public byte Value4;

        }
        /// <summary>
        /// 手卡管理系统 
        /// </summary>
        public struct sManager
        {
            /// <summary>
            /// The argument type of SetHandType.
            /// </summary>
            public byte Value1;
            public byte Value2;
            public byte Value3;
            public byte Value4;

        }
        public struct sQRCode
        {
            /// <summary>
            /// Twenty-two bytes that MakeQrCode fills; the QR helpers read them in field order as
            /// characters.
            /// </summary>
            public byte Value1;
            public byte Value2;
            public byte Value3;
            public byte Value4;
            public byte Value5;
            public byte Value6;
            public byte Value7;
            public byte Value8;
            public byte Value9;
            public byte Value10;
            public byte Value11;
            public byte Value12;
            public byte Value13;
            public byte Value14;
            public byte Value15;
            public byte Value16;
            public byte Value17;
            public byte Value18;
            public byte Value19;
            public byte Value20;
            public byte Value21;
            public byte Value22;

        }
        public struct sRFID
        {
            /// <summary>
            /// Four bytes; ReadRFID fills them, and GetShoesPass reads the same layout from
            /// GetShoesBarPassword.
            /// </summary>
            public byte Value1;
            public byte Value2;
            public byte Value3;
            public byte Value4;

        }

        public struct sRoomId
        {
            /// <summary>
            /// Three bytes, the first argument of the room-card calls.
            /// </summary>
            public byte Value1;
            public byte Value2;
            public byte Value3;
        }
        public struct sRoomPin
        {
            /// <summary>
            /// Four bytes, the last argument of the room-card calls.
            /// </summary>
            public byte Value1;
            public byte Value2;
            public byte Value3;
            public byte Value4;


        }
        public struct sTMNumber
        {
            public byte Value1;
            public byte Value2;
            public byte Value3;
            public byte Value4;
            public byte Value5;
            public byte Value6;
            public byte Value7;
            public byte Value8;


        }
        public struct sTime
        {
            /// <summary>
            /// Six bytes shared by GetRTC, SetRTC, the card-time calls and SetCalCard/GetCalCard.
            /// </summary>
            public byte Value1;
            public byte Value2;
            public byte Value3;
            public byte Value4;
            public byte Value5;
            public byte Value6;
        }
        /// <summary>
        /// 手牌类型
        /// </summary>
        public struct sType
        {
            public byte Value1;
        }
        public struct sVIPRoom
        {
            public byte Value1;
            public byte Value2;
            public byte Value3;
            public byte Value4;

        }
        /// <summary>
        /// 手牌版本号
        /// </summary>
        public struct sVersion
        {
            /// <summary>
            /// Nine bytes filled by GetReaderVersion, which is private to this class.
            /// </summary>
            public byte Value1;//版本号
            public byte Value2;//语言
            public byte Value3;//语言
            public byte Value4;//143M 344.4M 
            public byte Value5;//M的小数位
            public byte Value6;//最大房间号
            public byte Value7;//最小房间号
            public byte Value8;//手牌类型
            public byte Value9;//手牌状态

        }
        public struct w4100RFID
        {
            public byte Value1;
            public byte Value2;
            public byte Value3;
            public byte Value4;
            public byte Value5;

        }
        /// <summary>
        /// 手牌信息RFID
        /// </summary>
        public struct wRFID
        {
            public byte Value1;
            public byte Value2;
            public byte Value3;
            public byte Value4;
            public byte Value5;
        }

    }
}
