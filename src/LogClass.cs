/*
 * Builds an error entry from the text and the current time, framed by asterisk lines. Under a
 * debugger the entry is shown in a message box; otherwise the machine beeps and the entry is
 * appended to a fixed log file.
 */
using System;
using System.Windows.Forms;
using VncSharpCore;
using System.Security.Cryptography;
using System.IO;
using System.Net.Sockets;
using System.Resources;
using System.Diagnostics;
namespace ARC2
{
    class LogClass
    {
        public static void LogErrorToDisk(string error)
        {
            string dataToOutput = "\n***********************************************\n" + DateTime.Now + "\n" + error + "\n***********************************************";
        
            
            if (Debugger.IsAttached)
            {
                MessageBox.Show(dataToOutput);
            }
            else
            {
                try
                {
                    Console.Beep();
                    System.IO.File.AppendAllText("c:\\ARC2ErrorLog.txt", dataToOutput);
                }
                catch (Exception Ex)
                {
                    // If the log write fails, only the exception's message is shown, not the error
                    // text that was being logged.
                    MessageBox.Show(Ex.Message);
                }
            }
        }

    }
}
