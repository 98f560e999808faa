using System;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Text;
using VncSharpCore;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using NetFwTypeLib;



namespace ARC2
{
    /// <summary>
    /// A class providing useful wrappers around native methods.
    /// </summary>
    public class NativeMethods
    {
        /// <summary>
        /// SendInput takes a record count, a reference to the first INPUT record and the size of
        /// one record. The call fails when that size does not match the system's own INPUT layout.
        /// </summary>
        [DllImport("user32")]
        public static extern int SendInput(
            int cInputs,
            ref INPUT pInputs,
            int cbSize);

        // INPUT structure for SendInput method.
        // http://msdn.microsoft.com/en-us/library/ms646270%28VS.85%29.aspx
        public struct INPUT
        {
            /// <summary>
            /// A type of 1 selects keyboard input, so ki is the member the system reads.
            /// </summary>
            public int type;
            public KEYBDINPUT ki;
        }

        public struct KEYBDINPUT
        {
            public Int16 wVk;
            public Int16 wScan;
            public int dwFlags;
            public int time;
            public IntPtr dwExtraInfo;
            /// <summary>
            /// The two filler ints pad the keyboard record toward the size of the native INPUT
            /// union, whose mouse member is larger.
            /// </summary>
            public int __filler1;
            public int __filler2;
        }


        /// <summary>
        /// -1 tells AttachConsole to use the console of the process that started this one.
        /// </summary>
        public static int ATTACH_PARENT_PROCESS = -1;
        
        /// <summary>
        /// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/winui/winui/windowsuserinterface/resources/cursors/cursorreference/cursorfunctions/attachconsole.asp.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool AttachConsole(int pid);

        [DllImport("kernel32.dll")]
        private static extern bool AllocConsole();

        [DllImport("kernel32.dll")]
        public static extern bool FreeConsole();

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetClassName(IntPtr hWnd, [Out]StringBuilder lpString, int nMaxCount);

        /// <summary>
        /// Lets a windowed program write to the command prompt it was launched from. The console is
        /// detached again before returning.
        /// </summary>
        public static void OutputToConsole(string message)
        {
            AttachConsole(NativeMethods.ATTACH_PARENT_PROCESS);
            Console.WriteLine("\n***********************************************\n");
            Console.WriteLine(message);
            Console.WriteLine("***********************************************");
            ReleaseConsole();
        }

        // the command prompt is buggered after this so the below simulates the enter keystroke in the client console window.
        private static void ReleaseConsole()
        {
            FreeConsole();
            // Create an input list for the SendInput method
            NativeMethods.INPUT[] input = new NativeMethods.INPUT[1];
            input[0] = new NativeMethods.INPUT();
            input[0].type = 1;
            input[0].ki.wVk = 0x0D;
            SendInput(1, ref input[0], Marshal.SizeOf(input[0]));
            // Create a key "up" for the enter key
            input[0].ki.dwFlags = 2;
            SendInput(1, ref input[0], Marshal.SizeOf(input[0]));
        }
    }
}
