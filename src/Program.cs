/*
 * Main handles three launch modes chosen by its arguments. "printFile" reads a text file and
 * prints it through one of four printer paths (system, usb, lpt, wintec); "cashbox" opens a cash
 * drawer over USB or a parallel port. Both modes exit without showing any window. Any other launch
 * enforces a single running instance through a named mutex, derives the machine's clientCode from
 * a file under the Windows directory, and then runs Form1. The static fields callTel, callTime,
 * version, clientCode and form1 are shared process-wide state.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cynofen
{
	class PrintLine
	{
		/// <summary>
		/// When a field is not set, the instance keeps these defaults: a 10-point font with an
		/// 18-unit line height.
		/// </summary>
		public string text = "";
		public string fontFamily = "宋体";
		public int fontSize = 10;
		public int lineHeight = 18;
	}

	class PrintLineWithStyle
	{
		public string data = "";
		public string cmd = "";
	}

	static class Program
	{
		public static string callTel;
		public static DateTime callTime;
		public static string version = "20240510";
		public static string clientCode;
		public static Form1 form1;

		[STAThread]
		static void Main(string[] args)
		{

			//文件打印
			if (args.Length >= 4 && args[0] == "printFile")
			{
				string print_file = args[1];
				// The copy count must be an integer, because int.Parse throws on anything else,
				// and this happens before the file's existence is checked.
				int print_count = int.Parse(args[2]);
				// A missing file prints nothing, and the process still exits below.
				if (File.Exists(print_file))
				{
					string str = System.IO.File.ReadAllText(print_file);
					if (args[3] == "system")
					{
						// An optional fifth argument names the target printer; without it, the
						// overload with no printer name is used.
						if (args.Length >= 5)
						{
							string print_name = args[4];
							WebServer.print(str, print_name, print_count, false);
						}
						else
						{
							WebServer.print(str, print_count, false);
						}
					}
					else if (args[3] == "usb")
					{
						UsbPrint usb = new UsbPrint();
						usb.open();
						if (args.Length >= 5 && args[4] == "style")
						{
							try
							{
								usb.printWithStyle(str);
							} catch (Exception pe)
							{

							}
						} else
						{
							// Unstyled text gets five extra line breaks before the cut.
							usb.print(str + "\r\n\r\n\r\n\r\n\r\n");
						}
						
					 
						usb.cut();
						usb.close();

					}
					else if (args[3] == "lpt")
					{
						UsbPrint usb = new UsbPrint();
						string lpt_name = "";
						// The lpt path needs the port name in args[4], so its style flag moves to
						// args[5]; without a port name nothing is opened or printed.
						if (args.Length >= 5)
						{
							lpt_name = args[4];
							usb.openLpt(lpt_name);
							if (args.Length >= 6 && args[5] == "style")
							{
								try
								{
									usb.printWithStyle(str);
								}
								catch (Exception pe)
								{

								}
							}
							else
							{
								usb.print(str + "\r\n\r\n\r\n\r\n\r\n");
							}

							usb.cut();
							usb.close();

						}

					}
					else if (args[3] == "wintec")
					{
						if (args.Length >= 5 && args[4] == "style")
						{
							try
							{
								Wintec.printWithStyle(str);
							}
							catch (Exception pe)
							{

							}
						}
						else
						{
							Wintec.PrintText(str, 0);
							Wintec.BeginPrint();
							Wintec.CutPaper(0);
						}

						System.Threading.Thread.Sleep(1000);

					}
				}
				// Every printFile run ends here, before the mutex check, so printing works even
				// while a full instance is running.
				Application.Exit();
				return;
			}
			//钱箱操作
			if (args.Length >= 2 && args[0] == "cashbox")
			{
				if (args[1] == "usb")
				{
					UsbPrint usb = new UsbPrint();
					usb.open();

					usb.openCashboxRealtime();
					usb.close();

				}
				else if (args[1] == "lpt")
				{
					if (args.Length >= 3)
					{
						UsbPrint usb = new UsbPrint();
						string lpt_name = args[2];
						usb.openLpt(lpt_name);
						usb.openCashboxRealtime();
						usb.close();
					}


				}
				Application.Exit();
				return;
			}

			bool createdNew;
			// The mutex is named after the product and owned on creation; createdNew is false when
			// another process already holds it.
			Mutex instance = new Mutex(true, Application.ProductName, out createdNew);
			if (!createdNew)
			{
				// A second launch with "show" kills the process that owns the found window and
				// then starts a full instance itself; without "show", or when no such window is
				// found, it exits. "dev" is only read when another instance is already running.
				bool showForm = false;
				if (args.Length > 0)
				{
					foreach (string arg in args)
					{
						if (arg == "show")
						{
							showForm = true;
						}

						if (arg == "dev")
						{
							WebServer.isDev = true;
						}
					}
				}

				if (showForm)
				{
					// The window is looked up by a fixed class name. A pid of 0 means no window
					// was found, and this launch then exits instead of taking over.
					IntPtr pFromWindow = SingleProcess.FindWindow("WindowsForms10.Window.8.app.0.34f5582_r12_ad1", null);
					int pid;
					SingleProcess.GetWindowThreadProcessId(pFromWindow, out pid);
					if (pid == 0)
					{
						Application.Exit();
						return;
					}
					//杀死进程
					Process.GetProcessById(pid).Kill();
				}
				else
				{
					Application.Exit();
					return;
				}
			}

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			string clientCodePath = Environment.GetEnvironmentVariable("windir") + "//winsystem.dll";
			
			try
			{
				if (!System.IO.File.Exists(clientCodePath))
				{
					// The random 32-character string is written once, and later runs read the same
					// file back.
					string codeStr = LocalInfo.GetRandomString(32, true, true, true, false, "");
					System.IO.File.WriteAllText(clientCodePath, codeStr);
				}

				string rStr = System.IO.File.ReadAllText(clientCodePath);
				FileInfo fi = new FileInfo(clientCodePath);
				// The code combines the file text with its creation time formatted as a string, so
				// it stays the same until the file is recreated. Any failure in this block, such
				// as lacking write access to the Windows directory, shows the administrator
				// message and exits.
				clientCode = WebServer.md5New(rStr + fi.CreationTime.ToString());
				Console.WriteLine(clientCode);

			}
			catch (Exception ee)
			{
				MessageBox.Show("请以管理权限运行本程序");
				Application.Exit();
				return;
			}

			LogHelper log = new LogHelper("log.txt");
			log.WriteLine("start");

			form1 = new Form1(args);
			Application.Run(form1);
			// Keeping the mutex referenced until Run returns stops it from being collected and
			// released while the form is open.
			GC.KeepAlive(instance);
		}
	}

}
