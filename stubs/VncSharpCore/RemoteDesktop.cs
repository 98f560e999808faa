// Stand-in for the VncSharpCore package, which no registry served here has: a small VNC viewer control
// written from its caller (Form1) and RFC 6143 (RFB 3.8), with only the members that Form1 calls.
// It speaks security None or VNC authentication and the Raw encoding only.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace VncSharpCore
{
    public delegate string AuthenticateDelegate();

    public class RemoteDesktop : Panel
    {
        public AuthenticateDelegate GetPassword;
        public event EventHandler ConnectionLost;

        private TcpClient client;
        private NetworkStream stream;
        private Bitmap desktop;
        private bool connected;
        private int buttons;

        public RemoteDesktop()
        {
            DoubleBuffered = true;
            AutoScroll = true;
            VncPort = 5900;
        }

        public int VncPort { get; set; }

        /// <summary>
        /// Opens the session on port VncPort + display and starts reading the server's messages. Any
        /// failure, a refusal by the server among them, throws.
        /// </summary>
        public void Connect(string host, int display)
        {
            client = new TcpClient(host, VncPort + display);
            try
            {
                stream = client.GetStream();
                Read(12);
                Write(Encoding.ASCII.GetBytes("RFB 003.008\n"));
                byte[] types = Read(Read(1)[0]);
                if (types.Length == 0)
                {
                    throw new IOException(ReadReason());
                }
                byte type = Array.IndexOf(types, (byte)1) >= 0 ? (byte)1 : (byte)2;
                Write(type);
                if (type == 2)
                {
                    Write(EncryptChallenge(Read(16), GetPassword()));
                }
                if (ReadInt32() != 0)
                {
                    throw new IOException(ReadReason());
                }
                Write(1);
                int width = ReadUInt16(), height = ReadUInt16();
                Read(16);
                Read(ReadInt32());
                desktop = new Bitmap(width, height, PixelFormat.Format32bppRgb);
                AutoScrollMinSize = desktop.Size;
                // 32 bits per pixel, depth 24, little-endian, true colour, maxima 255 and shifts 16/8/0:
                // the byte order of Format32bppRgb. Then the Raw encoding alone, and a full update.
                Write(0, 0, 0, 0, 32, 24, 0, 1, 0, 255, 0, 255, 0, 255, 16, 8, 0, 0, 0, 0);
                Write(2, 0, 0, 1, 0, 0, 0, 0);
                RequestUpdate(0);
            }
            catch
            {
                client.Close();
                throw;
            }
            connected = true;
            Invalidate();
            new Thread(ReadMessages) { IsBackground = true }.Start();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && client != null)
            {
                client.Close();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (desktop != null)
            {
                lock (desktop)
                {
                    e.Graphics.DrawImageUnscaled(desktop, AutoScrollPosition.X, AutoScrollPosition.Y);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            buttons |= ButtonMask(e.Button);
            SendPointer(e);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            buttons &= ~ButtonMask(e.Button);
            SendPointer(e);
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            SendPointer(e);
            base.OnMouseMove(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Enter and Backspace have X keysyms of their own; other characters are their own keysym.
            int key = e.KeyChar == '\r' ? 0xff0d : e.KeyChar == '\b' ? 0xff08 : e.KeyChar;
            SendInput(4, 1, 0, 0, 0, (byte)(key >> 16), (byte)(key >> 8), (byte)key);
            SendInput(4, 0, 0, 0, 0, (byte)(key >> 16), (byte)(key >> 8), (byte)key);
            e.Handled = true;
            base.OnKeyPress(e);
        }

        private static int ButtonMask(MouseButtons button)
        {
            return button == MouseButtons.Left ? 1 : button == MouseButtons.Middle ? 2 : button == MouseButtons.Right ? 4 : 0;
        }

        private void SendPointer(MouseEventArgs e)
        {
            int x = e.X - AutoScrollPosition.X, y = e.Y - AutoScrollPosition.Y;
            SendInput(5, (byte)buttons, (byte)(x >> 8), (byte)x, (byte)(y >> 8), (byte)y);
        }

        /// <summary>
        /// Input goes out only while connected; a write that fails is left to the reading thread,
        /// which then sees the connection end.
        /// </summary>
        private void SendInput(params byte[] message)
        {
            if (connected)
            {
                try
                {
                    Write(message);
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// VNC authentication: the challenge encrypted with DES-ECB, keyed by the password cut or
        /// zero-padded to 8 bytes, the bit order of each key byte reversed.
        /// </summary>
        private static byte[] EncryptChallenge(byte[] challenge, string password)
        {
            byte[] key = new byte[8];
            Encoding.ASCII.GetBytes(password, 0, Math.Min(password.Length, 8), key, 0);
            for (int i = 0; i < 8; i++)
            {
                int b = key[i], reversed = 0;
                for (int bit = 0; bit < 8; bit++)
                {
                    reversed = reversed << 1 | (b >> bit & 1);
                }
                key[i] = (byte)reversed;
            }
            using (DES des = DES.Create())
            {
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.None;
                return des.CreateEncryptor(key, null).TransformFinalBlock(challenge, 0, challenge.Length);
            }
        }

        private void ReadMessages()
        {
            try
            {
                while (true)
                {
                    byte type = Read(1)[0];
                    if (type == 0)
                    {
                        // FramebufferUpdate: each rectangle is Raw, as SetEncodings asked.
                        Read(1);
                        for (int count = ReadUInt16(); count > 0; count--)
                        {
                            Rectangle area = new Rectangle(ReadUInt16(), ReadUInt16(), ReadUInt16(), ReadUInt16());
                            ReadInt32();
                            byte[] pixels = Read(area.Width * area.Height * 4);
                            lock (desktop)
                            {
                                // The whole bitmap is locked: Mono's libgdiplus misplaces a locked part.
                                BitmapData data = desktop.LockBits(new Rectangle(Point.Empty, desktop.Size), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
                                for (int row = 0; row < area.Height; row++)
                                {
                                    Marshal.Copy(pixels, row * area.Width * 4, data.Scan0 + (area.Y + row) * data.Stride + area.X * 4, area.Width * 4);
                                }
                                desktop.UnlockBits(data);
                            }
                        }
                        BeginInvoke(new MethodInvoker(Invalidate));
                        RequestUpdate(1);
                    }
                    else if (type == 1)
                    {
                        // SetColourMapEntries: not used with true colour, skipped.
                        Read(3);
                        Read(ReadUInt16() * 6);
                    }
                    else if (type == 3)
                    {
                        // ServerCutText: skipped.
                        Read(3);
                        Read(ReadInt32());
                    }
                    else if (type != 2)  // Bell has no body.
                    {
                        throw new IOException("Unknown server message " + type);
                    }
                }
            }
            catch (Exception)
            {
                connected = false;
                client.Close();
                try
                {
                    BeginInvoke(new MethodInvoker(() => ConnectionLost?.Invoke(this, EventArgs.Empty)));
                }
                catch (InvalidOperationException)
                {
                    // The control is disposed, and nobody waits for the event.
                }
            }
        }

        private void RequestUpdate(byte incremental)
        {
            Write(3, incremental, 0, 0, 0, 0, (byte)(desktop.Width >> 8), (byte)desktop.Width, (byte)(desktop.Height >> 8), (byte)desktop.Height);
        }

        private string ReadReason()
        {
            return Encoding.ASCII.GetString(Read(ReadInt32()));
        }

        private int ReadUInt16()
        {
            byte[] b = Read(2);
            return b[0] << 8 | b[1];
        }

        private int ReadInt32()
        {
            byte[] b = Read(4);
            return b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3];
        }

        private byte[] Read(int count)
        {
            byte[] buffer = new byte[count];
            for (int done = 0, n; done < count; done += n)
            {
                if ((n = stream.Read(buffer, done, count - done)) == 0)
                {
                    throw new EndOfStreamException("The server closed the connection");
                }
            }
            return buffer;
        }

        private void Write(params byte[] message)
        {
            lock (client)
            {
                stream.Write(message, 0, message.Length);
            }
        }
    }
}
