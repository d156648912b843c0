using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cynofen
{
    /// <summary>
    /// 主窗口: 版本、客户端代码和服务地址, USB打印机测试按钮; 加载时启动本机HTTP服务, 关闭时停止。
    /// </summary>
    class Form1 : Form
    {
        private UsbPrint usbPrint = new UsbPrint();
        private WebServer webServer = new WebServer();
        private Label label1 = new Label();
        private Button button1 = new Button();
        private Button button2 = new Button();
        private Button button3 = new Button();

        public Form1(string[] args)
        {
            Text = "Cynofen";
            ClientSize = new Size(420, 160);
            label1.SetBounds(12, 12, 400, 80);
            label1.Text = "版本：" + Program.version + "\r\n客户端代码：" + Program.clientCode + "\r\n服务地址：" + WebServer.address();
            button2.Name = "button2";
            button2.Text = "打开USB";
            button2.SetBounds(12, 110, 120, 30);
            button2.Click += usbPrint.button2_Click;
            button1.Name = "button1";
            button1.Text = "打印测试";
            button1.SetBounds(148, 110, 120, 30);
            button1.Click += usbPrint.button1_Click;
            button3.Name = "button3";
            button3.Text = "关闭USB";
            button3.SetBounds(284, 110, 120, 30);
            button3.Click += usbPrint.button3_Click;
            Controls.AddRange(new Control[] { label1, button2, button1, button3 });
            // Without "show" the window stays minimized and out of the task bar; a later launch
            // with "show" replaces this instance.
            if (Array.IndexOf(args, "show") < 0)
            {
                WindowState = FormWindowState.Minimized;
                ShowInTaskbar = false;
            }
            Load += (sender, e) => webServer.start();
            FormClosed += (sender, e) => webServer.stop();
        }
    }
}
