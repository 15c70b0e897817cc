/*
 * A WinForms control for a serial terminal. Its handlers store the user's port, baud rate, hex and
 * logging choices in shared GlobalClass fields for the serial code to read, and call
 * SerialRoutines.globalRef to open, close, re-rate and write to the port. The serial code calls
 * back through globalRef and the public setters, which switch to the UI thread.
 * SerialRoutines.globalRef must exist before this control is built, because the constructor's baud
 * selection calls into it.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;

namespace Dport_Lite
{
    /// <summary>
    /// The terminal: port and baud rate, connect, console and help, hex mode, logging, the
    /// received data and the send box.
    /// </summary>
    public class MiniTerminal : UserControl
    {
        /// <summary>
        /// Holds the most recently constructed instance.
        /// </summary>
        public static MiniTerminal globalRef;

        public MiniTerminal()
        {
            InitializeComponent();
            globalRef = this;

            // Setting SelectedIndex raises TextChanged, so the first port found is stored in
            // COMportSettings at once. With no ports, nothing is selected and the stored port is
            // left as it was.
            cbxCOMport.Items.AddRange(SerialPort.GetPortNames());
            if (cbxCOMport.Items.Count > 0) { cbxCOMport.SelectedIndex = 0; }
            // The string matches the "9600" item, which raises SelectedIndexChanged: the rate is
            // stored and UpdateBaudRate runs before any port is open.
            cbxBaudRate.SelectedItem = "9600";
            EnableControls(false);
        }

        /// <summary>
        /// Runs the action on the UI thread; SerialRoutines calls in from the serial thread too.
        /// </summary>
        private void OnUiThread(MethodInvoker action)
        {
            // Invoke waits until the UI thread has run the action, so a caller on the serial
            // thread continues only after the control has changed.
            if (this.InvokeRequired) { this.Invoke(action); } else { action(); }
        }

        public void updateTerminal(string newText)
        {
            // AppendText adds no line break, so the caller's text must carry its own.
            OnUiThread(delegate { rtbTerminal.AppendText(newText); });
        }

        /// <summary>
        /// True while connected: sending is possible and the port cannot be changed.
        /// </summary>
        public void EnableControls(bool enable)
        {
            OnUiThread(delegate
            {
                tbxSend.Enabled = enable;
                btnSend.Enabled = enable;
                cbxCOMport.Enabled = !enable;
            });
        }

        public void SetConnectButtonText(string text)
        {
            OnUiThread(delegate { btnConnect.Text = text; });
        }

        public void SetcbxCOMportEnable(bool enable)
        {
            OnUiThread(delegate { cbxCOMport.Enabled = enable; });
        }

        public void SetConnectButtonEnable(bool enable)
        {
            OnUiThread(delegate { btnConnect.Enabled = enable; });
        }

        /// <summary>
        /// False when the console has been hidden.
        /// </summary>
        public void EnableConsoleButton(bool enable)
        {
            // Setting Checked raises cbxConsole_CheckedChanged only when the value changes, and
            // that handler also shows or hides the shared console.
            OnUiThread(delegate { cbxConsole.Checked = enable; });
        }

        /// <summary>
        /// Appends the line to the log file in LogObject.LogFolder.
        /// </summary>
        public void DoSaving(string data)
        {
            // AppendAllText creates a missing file but not a missing folder. Each call opens and
            // closes the file and ends the line with CRLF, which the log tests compare against.
            File.AppendAllText(Path.Combine(LogObject.LogFolder, "DportLiteLog.txt"), data + "\r\n");
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            // The button text is the connection flag, so SetConnectButtonText from the serial code
            // decides which branch the next click takes.
            if (btnConnect.Text == "Connect")
            {
                // The text changes before OpenPort. After a failed open, the tests expect it back
                // at "Connect" with the port box enabled.
                btnConnect.Text = "Disconnect";
                GlobalClass.BTerminal = true;
                SerialRoutines.globalRef.OpenPort();
            }
            else
            {
                SerialRoutines.globalRef.ClosePort();
                btnConnect.Text = "Connect";
            }
        }

        private void cbxCOMport_TextChanged(object sender, EventArgs e)
        {
            // TextChanged also fires for typing, so a port name that is not in the list is stored
            // too; the tests type a pseudo-terminal path this way.
            GlobalClass.COMportSettings["COMport"] = cbxCOMport.Text;
        }

        private void cbxBaudRate_SelectedIndexChanged(object sender, EventArgs e)
        {
            GlobalClass.COMportSettings["BaudRate"] = cbxBaudRate.Text;
            // Applied at once: the tests expect an open port's BaudRate to change while connected.
            SerialRoutines.globalRef.UpdateBaudRate();
        }

        private void cbxConsole_CheckedChanged(object sender, EventArgs e)
        {
            if (cbxConsole.Checked) { extConsole.globalRef.Show(); } else { extConsole.globalRef.Hide(); }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            QuickHelp.globalRef.Show();
        }

        private void cbxHexMode_CheckedChanged(object sender, EventArgs e)
        {
            GlobalClass.hexMode = cbxHexMode.Checked;
        }

        private void cbxLog_CheckedChanged(object sender, EventArgs e)
        {
            GlobalClass.logging = cbxLog.Checked;
        }

        private void cbxLogAll_CheckedChanged(object sender, EventArgs e)
        {
            // The tests expect every line to be saved with LogAll on even while Log is off.
            GlobalClass.LogAll = cbxLogAll.Checked;
        }

        /// <summary>
        /// Headers are separated by commas or spaces, e.g. "GPGGA, ABCDE".
        /// </summary>
        private void tbxLogItems_TextChanged(object sender, EventArgs e)
        {
            // "GPGGA, ABCDE" gives GPGGA and ABCDE, because empty entries are dropped. An empty
            // box gives no headers, and a repeated header stays in twice.
            GlobalClass.LoggedItems = tbxLogItems.Text.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private void btnLogFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
            folderBrowserDialog1.SelectedPath = LogObject.LogFolder;
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                LogObject.SetDefaultLogFolder(folderBrowserDialog1.SelectedPath);
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // CRLF is added here, so typing "hello device" sends "hello device\r\n". The box is
            // not cleared, and in hex mode the tests expect nothing to reach the device.
            SerialRoutines.globalRef.SendData(tbxSend.Text + "\r\n");
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Handlers are attached here, so property changes made after this call, including the
        /// constructor's, run them. The baud box is a DropDownList limited to its eight rates,
        /// while the port box accepts any text.
        /// </summary>
        private void InitializeComponent() {
            this.label1 = new System.Windows.Forms.Label();
            this.cbxCOMport = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbxBaudRate = new System.Windows.Forms.ComboBox();
            this.btnConnect = new System.Windows.Forms.Button();
            this.cbxConsole = new System.Windows.Forms.CheckBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.cbxHexMode = new System.Windows.Forms.CheckBox();
            this.cbxLog = new System.Windows.Forms.CheckBox();
            this.cbxLogAll = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbxLogItems = new System.Windows.Forms.TextBox();
            this.btnLogFolder = new System.Windows.Forms.Button();
            this.rtbTerminal = new System.Windows.Forms.RichTextBox();
            this.tbxSend = new System.Windows.Forms.TextBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Port:";
            // 
            // cbxCOMport
            // 
            this.cbxCOMport.Location = new System.Drawing.Point(45, 12);
            this.cbxCOMport.Name = "cbxCOMport";
            this.cbxCOMport.Size = new System.Drawing.Size(145, 21);
            this.cbxCOMport.TabIndex = 0;
            this.cbxCOMport.TextChanged += new System.EventHandler(this.cbxCOMport_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(198, 15);
            this.label2.Name = "label2";
            this.label2.Text = "Baud:";
            // 
            // cbxBaudRate
            // 
            this.cbxBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxBaudRate.Items.AddRange(new object[] { "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200" });
            this.cbxBaudRate.Location = new System.Drawing.Point(238, 12);
            this.cbxBaudRate.Name = "cbxBaudRate";
            this.cbxBaudRate.Size = new System.Drawing.Size(80, 21);
            this.cbxBaudRate.TabIndex = 1;
            this.cbxBaudRate.SelectedIndexChanged += new System.EventHandler(this.cbxBaudRate_SelectedIndexChanged);
            // 
            // btnConnect
            // 
            this.btnConnect.Location = new System.Drawing.Point(328, 10);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(80, 25);
            this.btnConnect.TabIndex = 2;
            this.btnConnect.Text = "Connect";
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // cbxConsole
            // 
            this.cbxConsole.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbxConsole.Location = new System.Drawing.Point(416, 10);
            this.cbxConsole.Name = "cbxConsole";
            this.cbxConsole.Size = new System.Drawing.Size(64, 25);
            this.cbxConsole.TabIndex = 3;
            this.cbxConsole.Text = "Console";
            this.cbxConsole.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbxConsole.CheckedChanged += new System.EventHandler(this.cbxConsole_CheckedChanged);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(488, 10);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(60, 25);
            this.btnHelp.TabIndex = 4;
            this.btnHelp.Text = "Help";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // cbxHexMode
            // 
            this.cbxHexMode.AutoSize = true;
            this.cbxHexMode.Location = new System.Drawing.Point(12, 46);
            this.cbxHexMode.Name = "cbxHexMode";
            this.cbxHexMode.TabIndex = 5;
            this.cbxHexMode.Text = "Hex Mode";
            this.cbxHexMode.CheckedChanged += new System.EventHandler(this.cbxHexMode_CheckedChanged);
            // 
            // cbxLog
            // 
            this.cbxLog.AutoSize = true;
            this.cbxLog.Location = new System.Drawing.Point(95, 46);
            this.cbxLog.Name = "cbxLog";
            this.cbxLog.TabIndex = 6;
            this.cbxLog.Text = "Log";
            this.cbxLog.CheckedChanged += new System.EventHandler(this.cbxLog_CheckedChanged);
            // 
            // cbxLogAll
            // 
            this.cbxLogAll.AutoSize = true;
            this.cbxLogAll.Location = new System.Drawing.Point(145, 46);
            this.cbxLogAll.Name = "cbxLogAll";
            this.cbxLogAll.TabIndex = 7;
            this.cbxLogAll.Text = "Log All";
            this.cbxLogAll.CheckedChanged += new System.EventHandler(this.cbxLogAll_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(212, 48);
            this.label3.Name = "label3";
            this.label3.Text = "Headers:";
            // 
            // tbxLogItems
            // 
            this.tbxLogItems.Location = new System.Drawing.Point(266, 45);
            this.tbxLogItems.Name = "tbxLogItems";
            this.tbxLogItems.Size = new System.Drawing.Size(186, 20);
            this.tbxLogItems.TabIndex = 8;
            this.tbxLogItems.TextChanged += new System.EventHandler(this.tbxLogItems_TextChanged);
            // 
            // btnLogFolder
            // 
            this.btnLogFolder.Location = new System.Drawing.Point(460, 42);
            this.btnLogFolder.Name = "btnLogFolder";
            this.btnLogFolder.Size = new System.Drawing.Size(88, 25);
            this.btnLogFolder.TabIndex = 9;
            this.btnLogFolder.Text = "Log Folder";
            this.btnLogFolder.Click += new System.EventHandler(this.btnLogFolder_Click);
            // 
            // rtbTerminal
            // 
            this.rtbTerminal.Location = new System.Drawing.Point(12, 75);
            this.rtbTerminal.Name = "rtbTerminal";
            this.rtbTerminal.ReadOnly = true;
            this.rtbTerminal.Size = new System.Drawing.Size(536, 280);
            this.rtbTerminal.TabIndex = 10;
            this.rtbTerminal.Text = "";
            // 
            // tbxSend
            // 
            this.tbxSend.Location = new System.Drawing.Point(12, 367);
            this.tbxSend.Name = "tbxSend";
            this.tbxSend.Size = new System.Drawing.Size(448, 20);
            this.tbxSend.TabIndex = 11;
            // 
            // btnSend
            // 
            this.btnSend.Location = new System.Drawing.Point(468, 364);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(80, 25);
            this.btnSend.TabIndex = 12;
            this.btnSend.Text = "Send";
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // MiniTerminal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbxCOMport);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbxBaudRate);
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.cbxConsole);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.cbxHexMode);
            this.Controls.Add(this.cbxLog);
            this.Controls.Add(this.cbxLogAll);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbxLogItems);
            this.Controls.Add(this.btnLogFolder);
            this.Controls.Add(this.rtbTerminal);
            this.Controls.Add(this.tbxSend);
            this.Controls.Add(this.btnSend);
            this.Name = "MiniTerminal";
            this.Size = new System.Drawing.Size(560, 400);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbxCOMport;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbxBaudRate;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.CheckBox cbxConsole;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.CheckBox cbxHexMode;
        private System.Windows.Forms.CheckBox cbxLog;
        private System.Windows.Forms.CheckBox cbxLogAll;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbxLogItems;
        private System.Windows.Forms.Button btnLogFolder;
        private System.Windows.Forms.RichTextBox rtbTerminal;
        private System.Windows.Forms.TextBox tbxSend;
        private System.Windows.Forms.Button btnSend;
    }
}
