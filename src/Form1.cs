using System;
using System.Windows.Forms;
using VncSharpCore;

namespace ARC2
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Retries made since the start or the last Connect click. A successful retry does not reset
        /// it, so a server that keeps closing the connection is not retried for ever.
        /// </summary>
        private int retriesMade = 0;

        /// <summary>
        /// Program.sessionID as a number, 0 when it is empty.
        /// </summary>
        private static int SessionNumber => String.IsNullOrEmpty(Program.sessionID) ? 0 : int.Parse(Program.sessionID);

        public Form1()
        {
            InitializeComponent();
            remoteDesktop1.GetPassword = () => Program.sessionPassword;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            textBoxHost.Text = Program.targetHost;
            numericUpDownPort.Value = Program.targetPort;
            textBoxPassword.Text = Program.sessionPassword;
            numericUpDownSessionID.Value = SessionNumber;
            if (Program.beginConnectionImmediately)
            {
                ConnectToHost();
            }
        }

        private void buttonConnect_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(textBoxHost.Text))
            {
                MessageBox.Show("No target host specified");
                return;
            }
            Program.targetHost = textBoxHost.Text;
            Program.targetPort = (int)numericUpDownPort.Value;
            Program.sessionPassword = textBoxPassword.Text;
            // A session ID of 0 means none.
            Program.sessionID = numericUpDownSessionID.Value == 0 ? "" : numericUpDownSessionID.Value.ToString();
            retriesMade = 0;
            ConnectToHost();
        }

        /// <summary>
        /// Connects to Program.targetHost on Program.targetPort plus the session ID. The fields stay
        /// disabled while connected or waiting for a retry.
        /// </summary>
        private void ConnectToHost()
        {
            flowLayoutPanel1.Enabled = false;
            int display = SessionNumber;
            remoteDesktop1.VncPort = Program.targetPort;
            try
            {
                remoteDesktop1.Connect(Program.targetHost, display);
            }
            catch (Exception Ex)
            {
                LogClass.LogErrorToDisk("Could not connect to " + Program.targetHost + " on port " + (Program.targetPort + display) + "\nException Message :" + Ex.Message);
                RetryOrStop();
            }
        }

        private void remoteDesktop1_ConnectionLost(object sender, EventArgs e)
        {
            RetryOrStop();
        }

        /// <summary>
        /// After a failed connect or a lost connection: retry after the timer's interval while retries
        /// are left (-1: without end), else close the program, or with -dontautoshutdown wait for a
        /// new Connect.
        /// </summary>
        private void RetryOrStop()
        {
            if (Program.retries == -1 || retriesMade < Program.retries)
            {
                retriesMade++;
                retryTimer.Start();
            }
            else if (Program.autoShutdown)
            {
                Close();
            }
            else
            {
                flowLayoutPanel1.Enabled = true;
            }
        }

        private void retryTimer_Tick(object sender, EventArgs e)
        {
            retryTimer.Stop();
            ConnectToHost();
        }
    }
}
