/*
 * Runs the built program as a separate mono process, set up either by switches or by a written
 * config, or builds Form1 inside the test process. Behaviour is checked through what a loopback
 * RFB server records and through the error log in a temporary working folder. The constructor
 * starts the listener first, so Port is known before any test starts a process. Serve runs on a
 * background thread and pushes each connection's 16-byte authentication response into responses,
 * which the tests compare or wait on. Dispose stops the listener, which ends Serve, and kills any
 * started process that is still running.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace ARC2.Tests
{
    /// <summary>
    /// ARC2 run as a user runs it: the built ARC2.exe under mono in a folder of its own (where
    /// c:\ARC2ErrorLog.txt lands), against a short RFB 3.8 server on 127.0.0.1.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        // The VNC authentication response to the challenge 00 01 ... 0f for the password "abc",
        // computed outside the project.
        private const string AbcResponse = "9c22b4f2088c3465a1562c4b9d6edb04";
        /// <summary>
        /// The assembly that holds Form1 is the built ARC2.exe, and its .config beside it serves as
        /// Configure's template.
        /// </summary>
        private static readonly string Exe = typeof(Form1).Assembly.Location;

        /// <summary>
        /// Port 0 lets the system pick a free port, which Port reads back once the listener has
        /// started.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Serve's thread adds to it and the test thread reads it; TryTake blocks until a response
        /// arrives or the timeout passes.
        /// </summary>
        private readonly BlockingCollection<string> responses = new BlockingCollection<string>();
        private readonly List<Process> started = new List<Process>();
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder and logs
        /// never mix.
        /// </summary>
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public ProgramTests()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>
        /// Read at the moment of the call; it throws if the program never wrote the log.
        /// </summary>
        private string Log => File.ReadAllText(Path.Combine(folder, "c:\\ARC2ErrorLog.txt"));

        [Fact]
        public void SwitchesConnectToPortPlusIdAndRetryThenShutDown()
        {
            // The port is one below the listener and -id 1 adds one, so the connection reaches
            // Port only if the two are summed. Serve closes after its update, which counts as a
            // lost connection. -retries 1 allows one reconnect, and auto shutdown then closes the
            // program, which gives two responses.
            Assert.True(Start(Exe, $"-connectTo 127.0.0.1 -port {Port - 1} -id 1 -password abc -retries 1").WaitForExit(60000));
            Assert.Equal(new[] { AbcResponse, AbcResponse }, responses.ToArray());
        }

        [Fact]
        public void DontAutoShutdownKeepsTheProgramRunningAfterTheConnectionEnds()
        {
            Process arc2 = Start(Exe, $"-connectTo 127.0.0.1 -port {Port} -password abc -dontautoshutdown");
            // With retries at 0 and -dontautoshutdown, the closed connection re-enables the fields
            // instead of closing the form, so the process must still be running five seconds
            // later.
            Assert.True(responses.TryTake(out _, 30000));
            Assert.False(arc2.WaitForExit(5000));
        }

        [Fact]
        public void BadSwitchesAreLoggedInOneEntryAndEndTheProgram()
        {
            // Each switch is bad in a different way, and -connectTo comes last with no value after
            // it.
            Assert.True(Start(Exe, "-port 0 -id abc -password 12345678 -retries 9 -connectTo").WaitForExit(30000));
            string log = Log;
            Assert.Contains("Specified port invalid - must be in the range 1-65535", log);
            Assert.Contains("Specified id invalid - not a number", log);
            Assert.Contains("Maximum length of password is 7 characters", log);
            Assert.Contains("Value for -retries outside allowed range : -1 to 5", log);
            Assert.Contains("Missing value for -connectTo", log);
            Assert.Contains("No target host specified - aborting", log);
            // Exactly two log lines start with ****, so the five switch errors are not written as
            // entries of their own.
            Assert.Equal(2, log.Split('\n').Count(line => line.StartsWith("****")));
            Assert.Empty(responses);
        }

        [Fact]
        public void AFailedConnectIsLoggedAndEndsTheProgram()
        {
            // The port is kept before Stop so it can be matched in the log. With nothing listening
            // the connect fails, ConnectToHost logs it, and with no retries the program closes.
            int port = Port;
            listener.Stop();
            Assert.True(Start(Exe, $"-connectTo 127.0.0.1 -port {port} -password abc").WaitForExit(30000));
            // The logged port is targetPort plus the display, which is 0 here.
            Assert.Contains("Could not connect to 127.0.0.1 on port " + port, Log);
        }

        [Fact]
        public void SavedSettingsConnectWithoutSwitchesAndABadSavedPortIsLogged()
        {
            // Working on a copy keeps the config written beside it away from the build's own
            // config.
            string exe = Path.Combine(folder, "ARC2.exe");
            File.Copy(Exe, exe);
            // The saved port is one below the listener and the saved ID is 0001, so the connection
            // lands on Port only if the ID is read as 1.
            Configure(exe, (Port - 1).ToString());
            Assert.True(Start(exe, "").WaitForExit(60000));
            Assert.Equal(new[] { AbcResponse }, responses.ToArray());

            // The same copy is rewritten with port 0, which must be rejected and logged just like
            // -port 0.
            Configure(exe, "0");
            Assert.True(Start(exe, "").WaitForExit(30000));
            Assert.Contains("Specified port invalid - must be in the range 1-65535", Log);
            // The count stays at the earlier single response, because the bad port stops the
            // program before it connects.
            Assert.Single(responses);
        }

        [Fact]
        public void BareStartConnectsWhenAHostIsTypedAndConnectClicked()
        {
            using (Form1 form = new Form1())
            {
                // Show raises Load, which copies Program's fields into the controls; 5500 there
                // equals the designer's value.
                form.Show();
                // The search includes children because the controls sit inside flowLayoutPanel1,
                // not directly on the form.
                NumericUpDown port = (NumericUpDown)form.Controls.Find("numericUpDownPort", true)[0];
                Assert.Equal(5500, port.Value);
                form.Controls.Find("textBoxHost", true)[0].Text = "127.0.0.1";
                port.Value = Port;
                form.Controls.Find("textBoxPassword", true)[0].Text = "abc";
                ((Button)form.Controls.Find("buttonConnect", true)[0]).PerformClick();
                // Connect runs on this thread and blocks through the handshake, while Serve
                // answers on its own thread.
                Assert.True(responses.TryTake(out string response, 30000));
                Assert.Equal(AbcResponse, response);
            }
        }

        public void Dispose()
        {
            listener.Stop();
            // HasExited filters out processes that have already ended, so Kill is called only on
            // live ones.
            foreach (Process process in started.Where(p => !p.HasExited))
            {
                process.Kill();
            }
        }

        private Process Start(string exe, string arguments)
        {
            // WorkingDirectory is folder, so the error log is written there.
            Process process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments) { WorkingDirectory = folder, UseShellExecute = false });
            started.Add(process);
            return process;
        }

        /// <summary>
        /// Writes a saved host, port and password, and the session ID 0001, into the config beside exe.
        /// </summary>
        private void Configure(string exe, string port)
        {
            var values = new Dictionary<string, string> { ["ConnectTo"] = "127.0.0.1", ["Port"] = port, ["Password"] = "abc", ["SessionID"] = "0001" };
            // The build's config is loaded every time, so a second call starts again from the
            // shipped values rather than from the previous write.
            XDocument config = XDocument.Load(Exe + ".config");
            // Only settings named in values are changed; Retries and AutoShutdown keep their
            // shipped values.
            foreach (XElement setting in config.Descendants("setting").Where(s => values.ContainsKey((string)s.Attribute("name"))))
            {
                setting.Element("value").Value = values[(string)setting.Attribute("name")];
            }
            config.Save(exe + ".config");
        }

        /// <summary>
        /// Each connection: version 3.8, VNC authentication with the challenge 00 01 ... 0f (the response
        /// is recorded), SecurityResult OK, a 4x4 ServerInit, one Raw update when asked, then close.
        /// </summary>
        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        // EndOfStreamException derives from IOException, so a client that drops
                        // partway through ends only that connection.
                        try
                        {
                            NetworkStream s = client.GetStream();
                            Write(s, Encoding.ASCII.GetBytes("RFB 003.008\n"));
                            Read(s, 12);
                            // One security type is offered, VNC authentication (2); with type 1
                            // absent, RemoteDesktop picks 2 and answers the challenge.
                            Write(s, new byte[] { 1, 2 });
                            Read(s, 1);
                            Write(s, Enumerable.Range(0, 16).Select(i => (byte)i).ToArray());
                            // Recorded as lowercase hex without dashes, the same form as
                            // AbcResponse.
                            responses.Add(BitConverter.ToString(Read(s, 16)).Replace("-", "").ToLower());
                            // Four zero bytes form a SecurityResult of OK.
                            Write(s, new byte[4]);
                            Read(s, 1);
                            // ServerInit: width 4 and height 4, the 16-byte pixel format, and a
                            // name length of 0.
                            Write(s, new byte[] { 0, 4, 0, 4, 32, 24, 0, 1, 0, 255, 0, 255, 0, 255, 16, 8, 0, 0, 0, 0, 0, 0, 0, 0 });
                            // SetPixelFormat and SetEncodings are passed over until a FramebufferUpdateRequest.
                            for (int type; (type = s.ReadByte()) != 3;)
                            {
                                byte[] head = Read(s, 3);
                                // SetPixelFormat has 3 padding bytes and then 16 format bytes.
                                // SetEncodings has 1 padding byte and a 2-byte count, followed by
                                // 4 bytes per encoding; a count of 1 gives 4 bytes.
                                Read(s, type == 0 ? 16 : 4 * (head[1] << 8 | head[2]));
                            }
                            // The rest of the FramebufferUpdateRequest: the incremental flag, then
                            // x, y, width and height.
                            Read(s, 9);
                            // A one-rectangle Raw update covering 0,0 to 4x4 needs 4·4·4 = 64
                            // pixel bytes. The using block then closes the client, which the
                            // program sees as a lost connection.
                            Write(s, new byte[] { 0, 0, 0, 1, 0, 0, 0, 0, 0, 4, 0, 4, 0, 0, 0, 0 }.Concat(new byte[64]).ToArray());
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        private static void Write(NetworkStream s, byte[] data)
        {
            s.Write(data, 0, data.Length);
        }

        private static byte[] Read(NetworkStream s, int count)
        {
            byte[] buffer = new byte[count];
            // A single Read may return fewer bytes than asked for, so the loop continues until
            // count bytes arrive; a return of 0 means the peer closed the connection.
            for (int done = 0, n; done < count; done += n)
            {
                if ((n = s.Read(buffer, done, count - done)) == 0)
                {
                    throw new EndOfStreamException();
                }
            }
            return buffer;
        }
    }
}
