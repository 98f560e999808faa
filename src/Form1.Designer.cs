namespace ARC2
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.labelHost = new System.Windows.Forms.Label();
            this.textBoxHost = new System.Windows.Forms.TextBox();
            this.labelPort = new System.Windows.Forms.Label();
            this.numericUpDownPort = new System.Windows.Forms.NumericUpDown();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.labelSessionID = new System.Windows.Forms.Label();
            this.numericUpDownSessionID = new System.Windows.Forms.NumericUpDown();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.remoteDesktop1 = new VncSharpCore.RemoteDesktop();
            this.retryTimer = new System.Windows.Forms.Timer(this.components);
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSessionID)).BeginInit();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.labelHost);
            this.flowLayoutPanel1.Controls.Add(this.textBoxHost);
            this.flowLayoutPanel1.Controls.Add(this.labelPort);
            this.flowLayoutPanel1.Controls.Add(this.numericUpDownPort);
            this.flowLayoutPanel1.Controls.Add(this.labelPassword);
            this.flowLayoutPanel1.Controls.Add(this.textBoxPassword);
            this.flowLayoutPanel1.Controls.Add(this.labelSessionID);
            this.flowLayoutPanel1.Controls.Add(this.numericUpDownSessionID);
            this.flowLayoutPanel1.Controls.Add(this.buttonConnect);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // labelHost
            // 
            this.labelHost.AutoSize = true;
            this.labelHost.Name = "labelHost";
            this.labelHost.Text = "Host";
            // 
            // textBoxHost
            // 
            this.textBoxHost.Name = "textBoxHost";
            // 
            // labelPort
            // 
            this.labelPort.AutoSize = true;
            this.labelPort.Name = "labelPort";
            this.labelPort.Text = "Port";
            // 
            // numericUpDownPort
            // 
            this.numericUpDownPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numericUpDownPort.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownPort.Name = "numericUpDownPort";
            this.numericUpDownPort.Value = new decimal(new int[] { 5500, 0, 0, 0 });
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Text = "Password";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.MaxLength = 7;
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            // 
            // labelSessionID
            // 
            this.labelSessionID.AutoSize = true;
            this.labelSessionID.Name = "labelSessionID";
            this.labelSessionID.Text = "Session ID";
            // 
            // numericUpDownSessionID
            // 
            this.numericUpDownSessionID.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            this.numericUpDownSessionID.Name = "numericUpDownSessionID";
            // 
            // buttonConnect
            // 
            this.buttonConnect.AutoSize = true;
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Text = "Connect";
            this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
            // 
            // remoteDesktop1
            // 
            this.remoteDesktop1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.remoteDesktop1.Name = "remoteDesktop1";
            this.remoteDesktop1.ConnectionLost += new System.EventHandler(this.remoteDesktop1_ConnectionLost);
            // 
            // retryTimer
            // 
            this.retryTimer.Interval = 2000;
            this.retryTimer.Tick += new System.EventHandler(this.retryTimer_Tick);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.remoteDesktop1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "Form1";
            this.Text = "ARC2";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSessionID)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label labelHost;
        private System.Windows.Forms.TextBox textBoxHost;
        private System.Windows.Forms.Label labelPort;
        private System.Windows.Forms.NumericUpDown numericUpDownPort;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Label labelSessionID;
        private System.Windows.Forms.NumericUpDown numericUpDownSessionID;
        private System.Windows.Forms.Button buttonConnect;
        private VncSharpCore.RemoteDesktop remoteDesktop1;
        private System.Windows.Forms.Timer retryTimer;
    }
}
