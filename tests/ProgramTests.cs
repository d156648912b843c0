using System;
using System.Threading;
using Xunit;

namespace Cynofen
{
    /// <summary>Program.exe's start and its command line.</summary>
    public class ProgramTests : DeviceTest
    {
        [Fact]
        public void StartWritesClientCodeAndLog()
        {
            System.Diagnostics.Process program = start("show");
            try
            {
                for (int i = 0; i < 50 && read("log.txt") == null; i++)
                {
                    Thread.Sleep(200);
                }
                Assert.Matches("^[0-9a-zA-Z]{32}$", read("winsystem.dll"));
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
        }
    }
}
