using System;
using System.IO;

namespace Cynofen
{
    class LogHelper
    {
        private string file;

        public LogHelper(string file)
        {
            this.file = file;
        }

        public void WriteLine(string text)
        {
            lock (typeof(LogHelper))
            {
                File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + "\r\n");
            }
        }
    }
}
