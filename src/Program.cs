/*
 * Starts the application. When there are command-line arguments, they are parsed into the static
 * connection fields. Otherwise, a non-empty ConnectTo setting fills those fields from the
 * application settings. If either validator returns false, Main ends before any form is created;
 * otherwise Form1 runs. beginConnectionImmediately is set only when one of these two sources is
 * present.
 */
using System;
using System.Windows.Forms;
using VncSharpCore;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using static ARC2.NativeMethods;

namespace ARC2
{
    static class Program
    {
        [DllImport("kernel32.dll")]
        private static extern bool AttachConsole(int pid);

        [DllImport("kernel32.dll", EntryPoint = "FreeConsole")]
        private static extern bool FreeConsole();
        [DllImport("user32")]
        public static extern Int32 SendInput(Int32 cInputs, ref INPUT pInputs, Int32 cbSize);
        // INPUT structure for SendInput method.
        // http://msdn.microsoft.com/en-us/library/ms646270%28VS.85%29.aspx
        public struct INPUT
        {
            public Int32 type;
            public KEYBDINPUT ki;
        }

        public struct KEYBDINPUT
        {
            public Int16 wVk;
            public Int16 wScan;
            public Int32 dwFlags;
            public Int32 time;
            public IntPtr dwExtraInfo;
            public Int32 __filler1;
            public Int32 __filler2;
        }
        /// <summary>
        /// These are connection parameters that Validation overwrites. The values here stay in
        /// effect only where no argument or setting replaces them, for example port 5500 when -port
        /// is not given on the command line.
        /// </summary>
        public static bool autoShutdown=true;
        public static int retries=0;
        public static string targetHost ="";
        public static string sessionPassword ="";
        public static string sessionID= "" ;
        public static int targetPort= 5500;

        public static bool beginConnectionImmediately = false;

        
        [STAThread]
        static void Main()
        {

                        
            ARC2.Properties.Settings appSettings = new ARC2.Properties.Settings();
            String[] cmdargs = Environment.GetCommandLineArgs();
            // Index 0 of GetCommandLineArgs is the program path, so a length above 1 means at
            // least one real argument was passed. In that case the application settings are not
            // consulted at all.
            if (cmdargs.Length > 1)
            {
                beginConnectionImmediately = true;
                if (!Validation.ValidateCommandLine())
                {
                    return;
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(appSettings.ConnectTo))
                {
                    beginConnectionImmediately = true;
                    if (!Validation.ValidateApplicationSettings())
                    {
                        return;
                    }
                }            
            }


            // SetCompatibleTextRenderingDefault must be called before the first window is created,
            // so both calls stay ahead of Application.Run.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
        /// <summary>
        /// Frees the console, then sends one synthetic Enter press (input type 1, virtual key 0x0D)
        /// followed by its release (dwFlags 2). Each is sent as a single INPUT sized with
        /// Marshal.SizeOf.
        /// </summary>
        private static void ReleaseConsole()
        {
            FreeConsole();
            // Create an input list for the SendInput method
            INPUT[] input = new INPUT[1];
            input[0] = new INPUT();
            input[0].type = 1;
            input[0].ki.wVk = 0x0D;
            SendInput(1, ref input[0], Marshal.SizeOf(input[0]));
            // Create a key "up" for the enter key
            input[0].ki.dwFlags = 2;
            SendInput(1, ref input[0], Marshal.SizeOf(input[0]));
        }

    }
}
