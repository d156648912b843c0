using System;
using System.Runtime.InteropServices;

namespace Cynofen
{
    /// <summary>
    /// The user32 calls that a second instance started with "show" uses to find the first one.
    /// </summary>
    class SingleProcess
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);
    }
}
