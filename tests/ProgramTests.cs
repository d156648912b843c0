using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Cynofen
{
    /// <summary>Program.exe's start and its command-line print and cash-drawer jobs.</summary>
    public class ProgramTests : DeviceTest
    {
        private const string Cut = "\x1dV\0";

        [Fact]
        public void StartWritesClientCodeAndLogAndServesTheWindowsAddress()
        {
            WebServer.PORT = 8866;
            System.Diagnostics.Process program = start("show");
            try
            {
                string version = null;
                for (int i = 0; i < 50 && (version == null || version.StartsWith("ConnectFailure")); i++)
                {
                    Thread.Sleep(200);
                    version = get("version");
                }
                Assert.Equal(Program.version, version);
                string code = read("winsystem.dll");
                Assert.Matches("^[0-9a-zA-Z]{32}$", code);
                Assert.Equal(WebServer.md5New(code + new FileInfo(path("winsystem.dll")).CreationTime), get("clientCode"));
                Assert.Contains(" start", read("log.txt"));
            }
            finally
            {
                program.Kill();
            }
        }

        [Fact]
        public void PrintFileOfAMissingFileEndsQuietly()
        {
            Assert.Equal(0, run("printFile nothing.txt 1 usb"));
            Assert.Equal("", read("usb"));
        }

        [Fact]
        public void PrintFileOnTheSystemPrinterPrintsEachCopy()
        {
            File.WriteAllText(path("receipt.txt"), "收银小票 No.1\r\n合计 88");
            File.Delete("/tmp/receipt.ps");
            Assert.Equal(0, run("printFile receipt.txt 2 system receipt"));
            Assert.Equal(2, Regex.Matches(receipt(), "收银小票\\s+No.1\\s+合计\\s+88").Count);
        }

        [Fact]
        public void PrintFileOnUsbLptAndWintecPrintsTheTextThenCuts()
        {
            File.WriteAllText(path("receipt.txt"), "手牌 A01");
            run("printFile receipt.txt 1 usb");
            run("printFile receipt.txt 1 lpt LPT1");
            run("printFile receipt.txt 1 wintec");
            Assert.Equal("手牌 A01\r\n\r\n\r\n\r\n\r\n" + Cut, read("usb"));
            Assert.Equal("手牌 A01\r\n\r\n\r\n\r\n\r\n" + Cut, read("LPT1"));
            Assert.Equal("手牌 A01" + Cut, read("wintec"));
        }

        [Fact]
        public void PrintFileWithStyleSendsEachCommandInOrder()
        {
            File.WriteAllText(path("style.json"), "[{\"cmd\":\"bold\",\"data\":\"1\"},{\"cmd\":\"setAlignment\",\"data\":\"1\"},{\"cmd\":\"characterSize\",\"data\":\"17\"},{\"cmd\":\"printText\",\"data\":\"欢迎光临\\n\"},{\"cmd\":\"bold\",\"data\":\"0\"},{\"cmd\":\"printText\",\"data\":\"A01\\n\"}]");
            run("printFile style.json 1 usb style");
            run("printFile style.json 1 lpt LPT1 style");
            string expected = "\x1b" + "E\x01\x1b" + "a\x01\x1d!\x11欢迎光临\n\x1b" + "E\0A01\n" + Cut;
            Assert.Equal(expected, read("usb"));
            Assert.Equal(expected, read("LPT1"));
            run("printFile style.json 1 wintec style");
            Assert.Equal("欢迎光临\nA01\n" + Cut, read("wintec"));
        }

        [Fact]
        public void PrintFileStopsAtANonNumericAlignmentAndStillCuts()
        {
            File.WriteAllText(path("style.json"), "[{\"cmd\":\"printText\",\"data\":\"A\"},{\"cmd\":\"setAlignment\",\"data\":\"center\"},{\"cmd\":\"printText\",\"data\":\"B\"}]");
            Assert.Equal(0, run("printFile style.json 1 usb style"));
            Assert.Equal("A" + Cut, read("usb"));
        }

        [Fact]
        public void PrintFileWithoutAPrinterWritesNothing()
        {
            File.WriteAllText(path("receipt.txt"), "A01");
            File.Delete(path("usb"));
            Assert.Equal("打开USB失败，请插入USB打印机！", new UsbPrint().open());
            Assert.Equal(0, run("printFile receipt.txt 1 usb"));
            Assert.Equal(0, run("printFile receipt.txt 1 lpt"));
            Assert.Equal(0, run("cashbox lpt LPT2"));
            Assert.Null(read("usb"));
            Assert.Equal("", read("LPT1"));
        }

        [Fact]
        public void CashboxOpensTheDrawer()
        {
            run("cashbox usb");
            run("cashbox lpt LPT1");
            Assert.Equal("\x10\x14\x01\0\x01", read("usb"));
            Assert.Equal("\x10\x14\x01\0\x01", read("LPT1"));
        }

        [Fact]
        public void WindowButtonsOpenPrintAndCloseTheUsbPrinter()
        {
            Form1 form = new Form1(new string[] { "show" });
            form.Show();
            ((Button)form.Controls["button2"]).PerformClick();
            ((Button)form.Controls["button1"]).PerformClick();
            ((Button)form.Controls["button3"]).PerformClick();
            Assert.Equal("USB直接打印测试\r\nbbb\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n", read("usb"));

            // Once closed, 打印测试 shows its error message; with no USB printer, 打开USB does.
            Environment.SetEnvironmentVariable("JSPRINTER_USB", null);
            int shown = 0;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open != form)
                    {
                        shown++;
                        open.Close();
                        break;
                    }
                }
            };
            timer.Start();
            ((Button)form.Controls["button1"]).PerformClick();
            ((Button)form.Controls["button2"]).PerformClick();
            timer.Stop();
            form.Close();
            Assert.Equal(2, shown);
        }
    }
}
