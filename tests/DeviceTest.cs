using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cynofen
{
    /// <summary>
    /// Each test runs in a folder of its own, with the stand-ins' device files in it: the USB
    /// printer and the parallel port LPT1 are plugged in, the Wintec printer, the wristband tag
    /// and the M1 card are named but not there until a test writes them.
    /// </summary>
    public class DeviceTest : IDisposable
    {
        protected string dir = Path.Combine(Path.GetTempPath(), "cynofen-" + Guid.NewGuid().ToString("N"));

        public DeviceTest()
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(path("usb"), "");
            File.WriteAllText(path("LPT1"), "");
            Environment.CurrentDirectory = dir;
            Environment.SetEnvironmentVariable("windir", dir);
            Environment.SetEnvironmentVariable("JSPRINTER_USB", path("usb"));
            Environment.SetEnvironmentVariable("WINTEC_PRINTER", path("wintec"));
            Environment.SetEnvironmentVariable("RF_TAG", path("tag"));
            Environment.SetEnvironmentVariable("M1_CARD", path("card"));
            WebServer.PORT = 18866;
        }

        protected string path(string name)
        {
            return Path.Combine(dir, name);
        }

        protected string read(string name)
        {
            return File.Exists(path(name)) ? File.ReadAllText(path(name)) : null;
        }

        /// <summary>Runs Program.exe with the arguments, as a user or the web server does.</summary>
        protected static Process start(string arguments)
        {
            return Process.Start(typeof(WebServer).Assembly.Location, arguments);
        }

        protected static int run(string arguments)
        {
            Process process = start(arguments);
            process.WaitForExit();
            return process.ExitCode;
        }

        protected static string get(string pathAndQuery)
        {
            try
            {
                return new WebClient { Encoding = Encoding.UTF8 }.DownloadString(WebServer.address() + pathAndQuery);
            }
            catch (WebException e)
            {
                if (e.Response == null)
                {
                    return e.Status.ToString();
                }
                return ((HttpWebResponse)e.Response).StatusCode + " " + new StreamReader(e.Response.GetResponseStream()).ReadToEnd();
            }
        }

        /// <summary>The text of the CUPS queue's PostScript file, once its jobs are done.</summary>
        protected static string receipt()
        {
            for (int i = 0; i < 100 && (!File.Exists("/tmp/receipt.ps") || output("lpstat", "-o") != ""); i++)
            {
                System.Threading.Thread.Sleep(200);
            }
            return output("ps2ascii", "/tmp/receipt.ps");
        }

        private static string output(string command, string arguments)
        {
            Process process = Process.Start(new ProcessStartInfo(command, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            return process.StandardOutput.ReadToEnd();
        }

        public virtual void Dispose()
        {
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(dir, true);
        }
    }
}
