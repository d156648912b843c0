using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cynofen
{
    /// <summary>
    /// Each test runs in a folder of its own, which is also the client-code file's folder.
    /// </summary>
    public class DeviceTest : IDisposable
    {
        protected string dir = Path.Combine(Path.GetTempPath(), "cynofen-" + Guid.NewGuid().ToString("N"));

        public DeviceTest()
        {
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            Environment.SetEnvironmentVariable("windir", dir);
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

        public virtual void Dispose()
        {
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(dir, true);
        }
    }
}
