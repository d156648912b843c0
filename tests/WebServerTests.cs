using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Cynofen
{
    /// <summary>The web server's routes, asked over HTTP as the front desk's page asks them.</summary>
    public class WebServerTests : DeviceTest
    {
        private WebServer server = new WebServer();

        public WebServerTests()
        {
            server.start();
        }

        public override void Dispose()
        {
            server.stop();
            base.Dispose();
        }

        [Fact]
        public void AnswersVersionAndClientCodeAndRefusesUnknownPaths()
        {
            Program.clientCode = "0123456789abcdef0123456789abcdef";
            Assert.Equal(Program.version, get("version"));
            Assert.Equal(Program.clientCode, get("clientCode"));
            Assert.Equal("NotFound 404", get("rf003/RDSound"));
            Assert.StartsWith("InternalServerError ", get("m1/beep?icdev=1&time=x"));
        }

        [Fact]
        public void WritesEachRequestAndAnswerToTheLogInDevMode()
        {
            WebServer.isDev = true;
            get("version");
            WebServer.isDev = false;
            get("clientCode");
            Assert.Matches("^[-0-9: ]+http://127.0.0.1:18866/version " + Program.version + "\r\n$", File.ReadAllText("log.txt"));
        }

        [Fact]
        public void PrintsOnEveryTargetAndOpensTheDrawer()
        {
            File.Delete("/tmp/receipt.ps");
            Assert.Equal("success", get("print?target=system&count=1&data=" + Uri.EscapeDataString("房间 V801\n合计 128")));
            Assert.Matches("房间\\s+V801\\s+合计\\s+128", receipt());
            get("print?target=usb&count=1&style=1&data=" + Uri.EscapeDataString("[{\"cmd\":\"bold\",\"data\":\"1\"},{\"cmd\":\"printText\",\"data\":\"手牌\"}]"));
            get("print?target=lpt&name=LPT1&count=1&data=A01");
            get("print?target=wintec&count=1&data=A02");
            get("cashbox?target=usb");
            Assert.Equal("\x1b" + "E\x01手牌\x1dV\0\x10\x14\x01\0\x01", read("usb"));
            Assert.Equal("A01\r\n\r\n\r\n\r\n\r\n\x1dV\0", read("LPT1"));
            Assert.Equal("A02\x1dV\0", read("wintec"));
        }

        [Fact]
        public void PrintsBarcodesOnTheUsbPrinter()
        {
            Assert.Equal("success", get("usb/printbarCodes?code=12345678901&codebarText=A01"));
            get("usb/twobarCodes?strTrxData=V801");
            get("usb/printQRcode?n=6&errLevel=1&code=A01");
            Assert.StartsWith("\x1b" + "a\x01\x1dH\x02\x1dw\x02\x1dh", read("usb"));
            Assert.Contains("\x1dkA\x0b" + "12345678901A01\n", read("usb"));
            Assert.Contains("\x1d(k\x07\0" + "1P0V801\x1d(k\x03\0" + "1Q0", read("usb"));
            Assert.EndsWith("\x1d(k\x03\0" + "1C\x06\x1d(k\x03\0" + "1E1\x1d(k\x06\0" + "1P0A01\x1d(k\x03\0" + "1Q0", read("usb"));
            File.Delete(path("usb"));
            Assert.Equal("打开USB失败，请插入USB打印机！", get("usb/printQRcode?n=6&errLevel=1&code=A01"));
        }

        [Fact]
        public void Rf003ReadsIssuesAndClearsTags()
        {
            Assert.Equal("error_1", get("rf003/readRFIDString"));
            Assert.Equal("error_请先获取该手牌的RFID号码", get("rf003/setCard2"));
            File.WriteAllText(path("tag"), "0C22384E");
            Assert.Equal("0C22384E", get("rf003/readRFIDString"));
            Assert.Equal("发牌成功", get("rf003/setCard2"));
            Assert.Equal("0C22384E issued\n", read("tag"));
            Assert.Equal("384E", get("rf003/GetShoesPass"));
            Assert.Equal("0C22384E", get("rf003/clearCard"));
            Assert.Equal("0C22384E\n", read("tag"));
            File.WriteAllText(path("tag"), "A1B2C3D4 issued");
            Assert.Equal("发牌成功", get("rf003/setCard2"));
            Assert.Equal("error_请先填写手牌号码", get("rf003/clearCardReturnQRCODE?strHand="));
            Assert.Equal("A1B2C3D4 issued\n", read("tag"));
            Assert.Equal("00A01F0000002686386176", get("rf003/clearCardReturnQRCODE?strHand=A01F"));
            Assert.Matches("^010A1F[0-9]{16}$", get("rf003/MakeQrCodeForHand?strHand=0A1F"));
            Assert.Equal("error_请先填写手牌号码", get("rf003/MakeQrCodeForHand?strHand="));
        }

        [Fact]
        public void Rf008ReadsIssuesClearsAndMakesQrCodes()
        {
            Assert.Equal("", get("rf008/ReadRFID"));
            Assert.Equal("false", get("rf008/SetCard"));
            File.WriteAllText(path("tag"), "01AB02FF");
            Assert.Equal("01AB02FF", get("rf008/ReadRFID"));
            Assert.Equal("true", get("rf008/SetCard"));
            Assert.Equal("ok", get("rf008/setRoomName?room=V801"));
            Assert.Equal("error", get("rf008/setRoomName?room=V80"));
            Assert.Equal("RFID=01AB02FF;ISSUED=1;ROOM=V801", get("rf008/qrcode").TrimEnd('\0'));
            Assert.Equal("true", get("rf008/ClearCard"));
            Assert.Equal("01AB02FF\n", read("tag"));
            Assert.Equal("error", get("rf008/qrcodeByCardNumber?cardNumber=abc"));
            Assert.Matches("^000000000F0F[0-9A-F]{40}$", get("rf008/qrcodeByCardNumber?cardNumber=3855"));
            Assert.StartsWith("[", get("rf008/GetPortList"));
            Assert.Equal("[\"全区（无限制）\",\"男宾\",\"女宾\",\"男VIP\",\"女VIP\",\"未知\"]", get("rf008/DoorId"));
            Assert.Equal("宾客发牌卡", Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(get("rf008/CardType"))[1]);
        }

        [Fact]
        public void M1WritesReadsAndChangesTheSectorKey()
        {
            Assert.Equal("-1", get("m1/connect?port=-1&baud=9600"));
            string icdev = get("m1/connect?port=0&baud=9600");
            Assert.Equal("", get("m1/find?icdev=" + icdev));
            File.WriteAllText(path("card"), "0A1B2C3D");
            Assert.Equal("A1B2C3D", get("m1/find?icdev=" + icdev));
            Assert.Equal("", get("m1/readData?icdev=" + icdev + "&sec=2"));
            Assert.Equal("false", get("m1/auth?icdev=" + icdev + "&skey=FFFFFFFFFFF&sec=2"));
            Assert.Equal("false", get("m1/auth?icdev=" + icdev + "&skey=FFFFFFFFFFFG&sec=2"));
            Assert.Equal("true", get("m1/auth?icdev=" + icdev + "&skey=ffffffffffff&sec=2"));
            Assert.Equal("false", get("m1/writeData?icdev=" + icdev + "&sec=2&data=00112233"));
            Assert.Equal("true", get("m1/writeData?icdev=" + icdev + "&sec=2&data=00112233445566778899AABBCCDDEEFF"));
            Assert.Equal("00112233445566778899AABBCCDDEEFF", get("m1/readData?icdev=" + icdev + "&sec=2"));
            Assert.Equal("00000000000000000000000000000000", get("m1/readData?icdev=" + icdev + "&sec=2&index=2"));
            Assert.Equal("true", get("m1/changePassword?hnd=" + icdev + "&sector=2&newPwd=A0A1A2A3A4A5"));
            Assert.Equal("false", get("m1/auth?icdev=" + icdev + "&skey=FFFFFFFFFFFF&sec=2"));
            Assert.Equal("true", get("m1/auth?icdev=" + icdev + "&skey=A0A1A2A3A4A5&sec=2"));
            Assert.Equal("A0A1A2A3A4A5FF078069A0A1A2A3A4A5", get("m1/readData?icdev=" + icdev + "&sec=2&index=3"));

            File.WriteAllText(path("card"), "00000001");
            Assert.Equal("1", get("m1/find?icdev=" + icdev));
            Assert.Equal("true", get("m1/auth?icdev=" + icdev + "&skey=FFFFFFFFFFFF&sec=2"));
            Assert.Equal("00000000000000000000000000000000", get("m1/readData?icdev=" + icdev + "&sec=2"));
            Assert.Equal("true", get("m1/beep?icdev=" + icdev + "&time=10"));
            Assert.Equal("true", get("m1/close?icdev=" + icdev));
        }
    }
}
