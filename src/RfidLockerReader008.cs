/*
 * Declares P/Invoke entry points of a second native reader library and wraps them in helpers that
 * print to the console and return bool or short status strings. ReadRFID() renders the four card
 * bytes as eight hex characters or returns an empty string on failure; SetCard() stops on that
 * empty string, otherwise parses the hex back into bytes and calls the native SetCard.
 * ClearCard(), setRoomName and the two QR helpers each make one native call and map its status to
 * true/false or "ok"/"error" text, while GetPortList, DoorId and CardType are static lookups.
 */
using System;
using System.Collections;

using System.Text;
//rf007 串口类
using System.IO.Ports;
using System.Runtime.InteropServices;


namespace Cynofen
{
    /// <summary>
    /// The parameterless instance ReadRFID, SetCard and ClearCard share names with static native
    /// entry points that take a struct by reference; C# picks the overload by the argument list, so
    /// the helpers reach the native versions by passing ref arguments.
    /// </summary>
    class RfidLockerReader008
    {   /*
        手卡管理系统读卡器类,使用此类必须有赋值给该类公开的封装的内部类一个类似的类型实例化一个类对象。
        实例化后就可以调用类中的调用DLL对应的动态连接库方法，
        */
        //定义动态库的访问方式
        public const string DLLFile = "RF008Reader_PUB.dll";//加载dll添加,不同读卡器,兼容模式

        //////////////////////////////////////////////////
        //////////////// 公共函 数////////////////////////
        //////////////////////////////////////////////////

        ////打开读卡器串口通讯[串口号]
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 OpenReader(Int32 ipt);

        //读取手牌器版本信息
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 GetReaderVersion(ref sVersion Version);
       
        //关闭读卡器
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 CloseReader();
        //功能：读取手牌
        //参数1：svRFID 手牌卡数据区指针
        //返回：正常，返回ID，
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 ReadRFID(ref sRFID RFID);

        //功能：发宾客卡
        //参数1：房卡卡数据区指针
        //返回：0执行成功
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetCard(ref sCard RFID);

        //功能：消卡,忽略卡身区
        //参数1：房卡卡数据区指针
        //返回：0执行成功
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 ClearCard(ref sCard RFID);
       
        //功能：取鞋柜条码密码

        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GetShoesBarPassword(ref sCard PWD);
   

        /// <summary>
        /// 设置一条出仓机二维码记录
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 pbBulidQrCodeStr(Byte[] QrCode);
        /*功能：返回二维码
         * 参数：qrtype  0为 消卡   1 为 发牌出冲机用
         * 参数：Zone，区域
         * 参数：boxID，柜号
         * 参数：OutQrcode输出二维码
         * 返回：二维码字符串长度，正常二维码字符串长度为 26字节*/
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 BulidQrCode(Byte qrtype,Byte Zone, Int32 BoxId, Byte[] OutQrcode);
        /// <summary>
        /// Takes a byte array rather than a struct; setRoomName passes exactly four bytes.
        /// </summary>
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetVipRoom(Byte[] VIPRoom);
        [DllImport(DLLFile, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 GetVipRoom(Byte[] VIPRoom);
        /// <summary>
        /// 16位字符串的转
        /// </summary>
        public static Int32 HexCharToInt(Char i)
        {
            // Same mapping as in the other reader class: '7' gives 7, 'F' or 'f' gives 15, and any
            // non-hex character gives 0.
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
        /// 获取串口信息
        /// </summary>
        public static string[] GetPortList()
        {
            // Returns the port names the system reports at call time; the array is empty when no
            // port exists.
            return SerialPort.GetPortNames();
        }

        /// <summary>
        /// 房间区域,便于对比时使用
        /// </summary>
        public static ArrayList DoorId()
        {
            // Labels are looked up by position: index 0 is the unrestricted whole area and index 5
            // the unknown entry, so inserting or reordering items shifts every later meaning.
            ArrayList A = new ArrayList();
            A.Add("全区（无限制）");
            A.Add("男宾");
            A.Add("女宾");
            A.Add("男VIP");
            A.Add("女VIP");
            A.Add("未知");
            return A;
        }
        /// <summary>
        /// 返回读卡器类别ID
        /// </summary>
        public static ArrayList CardType()
        {
            // Index 0 is the unknown type and the seven named types follow at 1 to 7, so position
            // carries the meaning.
            ArrayList A = new ArrayList();
            A.Add("未知");
            A.Add("宾客发牌卡");
            A.Add("宾客消费卡");
            A.Add("宾客替换卡");
            A.Add("服务员卡");
            A.Add("经理卡");
            A.Add("设置卡");
            A.Add("系统授权卡");
            return A;
        }
        /// <summary>
        /// 返回读取RFID数据
        /// </summary>
        public string ReadRFID()
        {

            // Returns eight uppercase hex characters and also prints them; on any non-zero status
            // it prints the code and returns an empty string, never null, which is what SetCard()
            // tests.
            Int32 flag;
            sRFID RFID = new sRFID { };
            flag = ReadRFID(ref RFID);
            if (flag == 0)
            {
                // Worked case: Value2 = 11 gives 11 / 16 = 0 → '0' and 11 % 16 = 11 → 'B', so that
                // pair is "0B".
                string strReturn = asciicode[RFID.Value1 / 16].ToString() + asciicode[RFID.Value1 % 16].ToString();
                strReturn = strReturn + asciicode[RFID.Value2 / 16].ToString() + asciicode[RFID.Value2 % 16].ToString();
                strReturn = strReturn + asciicode[RFID.Value3 / 16].ToString() + asciicode[RFID.Value3 % 16].ToString();
                strReturn = strReturn + asciicode[RFID.Value4 / 16].ToString() + asciicode[RFID.Value4 % 16].ToString();
                Console.WriteLine(strReturn);
                return strReturn;

            }
            else
            {
                Console.WriteLine("读取RFID出错，出错代码：" + flag.ToString());
                return "";
            }
        }
        /// <summary>
        /// 发牌返回，成功
        /// </summary>
        public bool SetCard()
        {
            // A failed read gives an empty string, so the length check below is the only guard;
            // every failure path falls through to the final false.
            Int32 flag;
            sCard sCard = new sCard { };
            string RFID = ReadRFID();
            if (RFID.Length > 0 )
            {
                // Two characters per byte, high digit first: "0B" gives 0 * 16 + 11 = 11.
                Int32 rfid11 = HexCharToInt(Convert.ToChar(RFID.Substring(0, 1))) * 16;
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
                    string strReturn = "";
                    // The hex text is rebuilt from the struct after the call only to print it; the
                    // method's result is just true.
                    strReturn = strReturn + asciicode[sCard.Value1 / 16].ToString() + asciicode[sCard.Value1 % 16].ToString();
                    strReturn = strReturn + asciicode[sCard.Value2 / 16].ToString() + asciicode[sCard.Value2 % 16].ToString();
                    strReturn = strReturn + asciicode[sCard.Value3 / 16].ToString() + asciicode[sCard.Value3 % 16].ToString();
                    strReturn = strReturn + asciicode[sCard.Value4 / 16].ToString() + asciicode[sCard.Value4 % 16].ToString(); 
                    Console.WriteLine(strReturn);
                    return true;
                }
                else
                {
                    // Status 7 prints the reader-time message; other codes print the code.
                    if (flag == 7)
                    {
                        Console.WriteLine("发卡异常，发现读卡器内部时间有误，请更新读卡器时间");
                    }
                    else
                    {
                        Console.WriteLine("发牌出错，出错代码：" + flag.ToString());
                    }                    
                }

            }
            else
            {
                Console.WriteLine("读卡不成功，请重新读取");
            }
            return false;
           
           
        }

        
        /// <summary>
        /// 消卡返回 true
        /// </summary>
        public bool ClearCard()
        {
            // No read is done first; the native call fills the struct, its four bytes are printed
            // as hex, and the result is true only for status 0.
            Int32 flag;
            sCard sCard = new sCard { };
            flag = ClearCard(ref sCard);
            if (flag == 0)
            {
                string strReturn = "";
                strReturn = strReturn + asciicode[sCard.Value1 / 16].ToString() + asciicode[sCard.Value1 % 16].ToString();
                strReturn = strReturn + asciicode[sCard.Value2 / 16].ToString() + asciicode[sCard.Value2 % 16].ToString();
                strReturn = strReturn + asciicode[sCard.Value3 / 16].ToString() + asciicode[sCard.Value3 % 16].ToString();
                strReturn = strReturn + asciicode[sCard.Value4 / 16].ToString() + asciicode[sCard.Value4 % 16].ToString();
                Console.WriteLine(strReturn);
                return true;
            }
            else
            {
                Console.WriteLine("注销卡出错，出错代码：" + flag.ToString());
                return false;
            }
        }
        public string setRoomName(string room)
        {
            // Requires exactly four characters; a null room throws at room.Length. Each char is
            // cast to a byte, keeping only its low eight bits, so 'A' becomes 65 and a character
            // above 255 loses its high byte.
            Byte[] VIPRoom = new byte [4];
            Int32 flag = 0;
            if (room.Length != 4)
            {
                return "error";
            }
            else
            {
                char[] chars = room.ToCharArray();
                VIPRoom[0] = (Byte)chars[0];
                VIPRoom[1] = (Byte)chars[1];
                VIPRoom[2] = (Byte)chars[2];
                VIPRoom[3] = (Byte)chars[3];
                flag = SetVipRoom(VIPRoom);
                if (flag != 0)
                {
                    return "error";
                }
                else
                {
                    return "ok";
                }
            }
        }
        public string qrcode()
        {
            // Here status 0 means success, unlike BulidQrCode, which reports a length. All 55
            // bytes are decoded with Encoding.Default, so bytes the library leaves at zero appear
            // as '\0' characters in the returned string.
            Byte[] OutQrcode = new byte[55];
            Int32 flag=0;
            flag = pbBulidQrCodeStr(OutQrcode);
            if (flag != 0)
            {
                return "error2";
            }
            else
            {
                return System.Text.Encoding.Default.GetString(OutQrcode);
                }
            }

      public string qrcodeByCardNumber(string cardNumber)
        {
            // If cardNumber does not parse, the answer is "error", as for a failed build.
            int number = 0;
            Byte[] OutQrcode = new byte[55];
            Int32 flag = 0;
            bool ok=false;
                    ok=Int32.TryParse(cardNumber,out number); 
            // Passes type 0 and zone 0 with the parsed number as the box id; the call runs before
            // the parse result is checked.
            flag = BulidQrCode(0,0,number,OutQrcode);
            // Success needs both a parsed number and a returned length of exactly 26.
            if (!ok || flag != 26)
            {
                return "error";
            }
            else
            {
                string str="";
                // Each of the first 26 bytes becomes two uppercase hex digits, so the result is
                // always 52 characters; a byte of 31 gives "1F".
                for (int i = 0; i < 26; i++) {
                    str +=  String.Format("{0:X2}", OutQrcode[i]); 
                }
                return str;
            }
        }
      /////////////////////////////////////////////////////
      ///////////////与创建系列有关的函数//////////////////
      /////////////////////////////////////////////////////
        public char[] asciicode = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

        /////////////////////////////////////////////////////////
        ///////////读卡器结构体,表示C#中相关类型////////////////
        /////////////////////////////////////////////////////////
       
        /// <summary>
        /// 宾客卡(房卡,手牌卡)
        /// </summary>
        public struct sCard
        {

            /// <summary>
            /// Four bytes in declaration order; SetCard() fills them from the parsed hex,
            /// ClearCard() reads what the library leaves in them, and GetShoesBarPassword also
            /// takes this type here.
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

            public byte Value1;
            public byte Value2;
            public byte Value3;
            public byte Value4;

        }
        /// <summary>
        /// 管理类型的卡
        /// </summary>
        public struct sManager
        {
            public byte Value1;
            public byte Value2;
            public byte Value3;
            public byte Value4;

        }
        /// <summary>
        /// 手牌器读到的卡信息
        /// </summary>
        public struct sRFID
        {
            /// <summary>
            /// Four bytes filled by the native ReadRFID and formatted by the parameterless
            /// ReadRFID().
            /// </summary>
            public byte Value1;
            public byte Value2;
            public byte Value3;
            public byte Value4;

        }
        /// <summary>
        /// 24小时制时间
        /// </summary>
        public struct sTime
        {
            public byte Value1; //年
            public byte Value2; //月
            public byte Value3; //日
            public byte Value4; //时
            public byte Value5; //分
            public byte Value6; //秒
        }
        /// <summary>
        /// 手牌器版本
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


    }
}
