/*
 * Shows timestamped log entries in a console window and can email the console text to a fixed
 * support address, with an optional config file and screenshot attached. Error, Warning and Info
 * build a comma-separated line in WriteEntry and pass it to UpdateTextBox. When file logging is
 * unchecked, UpdateTextBox hands the line to updateConsole, which moves the call onto the UI
 * thread if needed; when it is checked, UpdateTextBox writes to the chosen log file. A 5-second
 * timer feeds the whole box text back through UpdateTextBox while logging is on. The email panel
 * is revealed by growing the window height, and a successful send clears the console and toggles
 * the panel again.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net;
using System.Net.Mail;

namespace Dport_Lite
{
	public class extConsole : Form
	{
        /// <summary>
        /// Set by each constructor, so it refers to the most recently created console.
        /// </summary>
        public static extConsole globalRef;

        /// <summary>
        /// Set only when the user confirms the save dialog in SaveConsoleLogStart; UpdateTextBox
        /// writes to this path once the box reaches 100000 characters.
        /// </summary>
        string consoleSavePath;
        string loggedFile;
        string queryInfo;
        Form1 _console;

        public extConsole()
		{
			InitializeComponent();
            globalRef = this;

            // The designer client height is 532, but 227 crops the window above the email panel at
            // y 206, so the panel starts hidden until btnEmail_Click grows the window.
            this.Size = new Size(473, 227);
        }

        public Form1 SHOWconsole
        {
            get { return _console; }
            set { _console = value; }
        }
		
		/// <summary>
		/// Cancelling the user's close and hiding keeps this instance reusable, so Close() on this
		/// form only hides it; application exit and shutdown still close it.
		/// </summary>
		void extConsole_FormClosing(object sender, FormClosingEventArgs e)
		{
            if (e.CloseReason != CloseReason.UserClosing) { return; }
            // Called before hiding, so the other window is updated even though this form stays
            // alive.
            MiniTerminal.globalRef.EnableConsoleButton(false);
            this.Hide();
            e.Cancel = true;
		}

        private void cbxSaveConsole_CheckedChanged(object sender, EventArgs e)
        {
            // The log file and its header are created before the timer starts, so the first tick
            // already has a target path; the designer interval is 5000 ms.
            if (cbxSaveConsole.CheckState == CheckState.Checked)
            {
                SaveConsoleLogStart();
                timer1.Enabled = true;
                timer1.Start();
            }
            else
            {
                timer1.Stop();
                timer1.Enabled = false;
            }
        }
        /// <summary>
        /// Opens a save dialog and, on OK, creates the file and writes a header with the start
        /// time, a dashed line and a blank line. Closing the first writer also closes the dialog's
        /// stream, which releases the file before it is reopened by path in append mode for the
        /// header.
        /// </summary>
        private void SaveConsoleLogStart()
        {
            Stream myStream;
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();

            saveFileDialog1.InitialDirectory = System.IO.Directory.GetCurrentDirectory();
            saveFileDialog1.FileName = "ConsoleLog.txt";
            saveFileDialog1.Filter = "Config files (*.txt)|*.txt";
            saveFileDialog1.Title = "Save Console Log";

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                consoleSavePath = saveFileDialog1.FileName;

                if ((myStream = saveFileDialog1.OpenFile()) != null)
                {
                    StreamWriter tw = new StreamWriter(myStream, Encoding.ASCII);
                    DateTime datetime = DateTime.Now;
                    // Produces "Log Start Time: " followed by the short date, " - " and the short
                    // time in the current culture.
                    string tme = string.Format("Log Start Time: {0} - {1}", datetime.ToShortDateString(), datetime.ToShortTimeString());

                    tw.Close();

                    tw = new StreamWriter(consoleSavePath, true, Encoding.ASCII);
                    tw.AutoFlush = false;
                    tw.WriteLine(tme);
                    tw.WriteLine("--------------");
                    tw.WriteLine("  ");
                    tw.Flush();
                    tw.Close();
                    myStream.Close();
                }
            }
        }
        /// <summary>
        /// Routes one piece of text either to the box or, when logging is checked, to the box and
        /// the log file. Only IOException is caught and shown; other exceptions reach the caller.
        /// </summary>
        private void UpdateTextBox(string text)
        {
            try
            {
                if (cbxSaveConsole.CheckState == CheckState.Checked)
                {
                    // At 100000 characters or more, the log file is overwritten (append is false)
                    // with the passed text and the box is emptied. Below that size, the text is
                    // appended with a newline.
                    if (rtfConsole.Text.Length >= 100000)
                    {
                        StreamWriter tw = new StreamWriter(consoleSavePath, false, Encoding.ASCII);
                        tw.AutoFlush = false;
                        tw.Write(text);
                        tw.Flush();
                        tw.Close();
                        rtfConsole.Text = "";
                        rtfConsole.Refresh();
                    }
                    else
                    {
                        rtfConsole.AppendText(text + "\n");
                        rtfConsole.Focus();
                    }
                }
                else
                {
                    updateConsole(text);
                }
            }
            catch (IOException fnfe)
            {
                MessageBox.Show(fnfe.Message);
            }
        }

        private delegate void updateConsoleDisplay(string newText);
        /// <summary>
        /// Invoke runs this same method synchronously on the control's thread through the delegate.
        /// Once there, it assigns the text to an empty box and appends it otherwise, adding "\n" in
        /// both cases.
        /// </summary>
        private void updateConsole(string newText)
        {
            if (this.rtfConsole.InvokeRequired)
            {
                updateConsoleDisplay d = updateConsole;
                this.rtfConsole.Invoke(d, new object[] { newText });
            }
            else
            {
                if (this.rtfConsole.Text.Length <= 0)
                {
                    rtfConsole.Text = newText + "\n";
                }
                else
                {
                    this.rtfConsole.AppendText(newText + "\n");
                }
            }
        }

        /// <summary>
        /// The timer is stopped for the duration of the tick. A message box from UpdateTextBox
        /// pumps messages, and a running timer could start another tick before this one ends.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Stop();

            // SelectAll followed by SelectedText captures the whole box text, which is then passed
            // to UpdateTextBox.
            rtfConsole.SelectAll();
            string data = rtfConsole.SelectedText;
            UpdateTextBox(data);

            timer1.Enabled = true;
            timer1.Start();
        }

        /// <summary>
        /// Sends a message from the address the user typed to the fixed support address over port
        /// 587. The body is the user's comment, a separator line and the full console text. Any
        /// failure is reported in a message box, and the finally block disposes the message, its
        /// attachments and the client whether or not the send succeeded.
        /// </summary>
        private void btnSendEmail_Click(object sender, EventArgs e)
        {
            SmtpClient client = null;
            MailMessage mailMsg = null;
            try
            {
                client = new SmtpClient("mail.support-desk.example");
                mailMsg = new MailMessage(tbxEmailAddress.Text, "support@support-desk.example");
                mailMsg.Subject = tbxSubj.Text;

                // Attach the config file if one was selected, otherwise note that none was attached.
                if (string.IsNullOrEmpty(lblConfigFile.Text))
                {
                    // This note is appended before the body is built, so it becomes part of the
                    // emailed console text.
                    rtfConsole.AppendText("Config File:  No Config File Attached!\r\n\r\n");
                }
                else
                {
                    Attachment attach = new Attachment(lblConfigFile.Text);
                    mailMsg.Attachments.Add(attach);
                }

                // Attach the screenshot if one was taken, otherwise note that none was attached.
                if (string.IsNullOrEmpty(lblScreenshot.Text))
                {
                    rtfConsole.AppendText("Screenshot: No Screenshot File Attached!\r\n\r\n");
                }
                else
                {
                    Attachment attachPic = new Attachment(lblScreenshot.Text);
                    mailMsg.Attachments.Add(attachPic);
                }

                mailMsg.Body = "User's Comment: " + rtfComment.Text + "\r\n ==================================== \r\n" + rtfConsole.Text;
                client.Credentials = new NetworkCredential("sender@support-desk.example", "<SMTP_PASSWORD>");
                client.Port = 587;
                client.Send(mailMsg);

                MessageBox.Show("Email Sent Successfully!!");
                // Clearing uses btnClearConsole_Click so the clear button is also disabled;
                // btnEmail_Click then flips the panel state, which closes it when it was open.
                btnClearConsole_Click(this, new EventArgs());
                btnEmail_Click(this, new EventArgs());
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cannot send message: " + ex.Message);
            }
            finally
            {
                // Disposing the attachments closes their files.
                if (mailMsg != null) { mailMsg.Attachments.Dispose(); mailMsg.Dispose(); }
                if (client != null) { client.Dispose(); }
            }
        }

        /// <summary>
        /// Grows or shrinks the window by one pixel per loop until it reaches the target height. At
        /// 96 DPI the targets are 556 (open) and 225 (closed); at any other DPI they are 590 and
        /// 285. The do-while always takes at least one step, so opening from the initial height of
        /// 227 at 96 DPI takes 329 steps.
        /// </summary>
        private void btnEmail_Click(object sender, EventArgs e)
        {
            int Epanel;
            int Ezero;

            Epanel = GlobalClass.CurrentDPI == 96 ? 556 : 590;
            Ezero = GlobalClass.CurrentDPI == 96 ? 225 : 285;

            // The open or closed state is read from the button text, so that text must stay
            // exactly "Open Email Utility" or "Close Email Utility".
            if (btnEmail.Text == "Open Email Utility")
            {
                do
                {
                    this.Height = Height + 1;
                } while (this.Height < Epanel);

                btnEmail.Text = "Close Email Utility";
            }
            else
            {
                do
                {
                    this.Height = Height - 1;
                } while (this.Height > Ezero);

                btnEmail.Text = "Open Email Utility";
            }
        }

        /// <summary>
        /// Clear raises TextChanged, which re-enables the button, so disabling must come after
        /// clearing to leave the button disabled.
        /// </summary>
        private void btnClearConsole_Click(object sender, EventArgs e)
        {
            rtfConsole.Clear();
            btnClearConsole.Enabled = false;
        }

        private void rtfConsole_TextChanged(object sender, EventArgs e)
        {
            btnClearConsole.Enabled = true;
        }

        public void Error(string message, string module)
        {
            WriteEntry(message, "error", module);
        }

        /// <summary>
        /// Only the exception message is logged; the type and stack trace are dropped.
        /// </summary>
        public void Error(Exception ex, string module)
        {
            WriteEntry(ex.Message, "error", module);
        }

        public void Warning(string message, string module)
        {
            WriteEntry(message, "warning", module);
        }

        public void Info(string message, string module)
        {
            WriteEntry(message, "info", module);
        }

        /// <summary>
        /// Builds "timestamp,type,module,message" with a "yyyy-MM-dd HH:mm:ss" timestamp. For
        /// example, Warning("busy", "Port") gives "&lt;timestamp&gt;,warning,Port,busy". Commas
        /// inside the message are not escaped.
        /// </summary>
        private void WriteEntry(string message, string type, string module)
        {
            string format = "{0},{1},{2},{3}";
            string[] parameters = { DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), type, module, message };
            string final = string.Format(format, parameters);
            UpdateTextBox(final);
        }

        private void btnHide_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.InitialDirectory = GlobalClass.SavedConfigPath;
            openFileDialog1.Filter = "Config Files (*.cfg)|*.cfg";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.Multiselect = false;
            openFileDialog1.RestoreDirectory = true;
            DialogResult result = openFileDialog1.ShowDialog();

            if (result == DialogResult.OK)
            {
                // The label text, not loggedFile, is what btnSendEmail_Click attaches.
                loggedFile = openFileDialog1.FileName;
                lblConfigFile.Text = loggedFile;
            }
        }

        private void extConsole_Load_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The designer wires the clear button to this handler. Unlike btnClearConsole_Click, it
        /// leaves the button enabled.
        /// </summary>
        private void btnClearConsole_Click_1(object sender, EventArgs e)
        {
            rtfConsole.Clear();
        }

        /// <summary>
        /// Captures the screen containing point (0,0) and saves it as HH_mm_ss.jpg. The file name
        /// is joined to SavedConfigPath without a separator, so that path needs a trailing one. Two
        /// shots in the same second overwrite the same file. The image is saved before the
        /// overwrite prompt, so answering No keeps the file on disk while the label keeps the
        /// earlier path.
        /// </summary>
        private void btnGetShot_Click(object sender, EventArgs e)
        {
            DateTime date = DateTime.Now;
            Rectangle bounds = Screen.GetBounds(Point.Empty);

            using (Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.CopyFromScreen(Point.Empty, Point.Empty, bounds.Size);
                }

                string filename = string.Format("{0:D2}_{1:D2}_{2:D2}", date.Hour, date.Minute, date.Second) + ".jpg";
                string pathFile = GlobalClass.SavedConfigPath + filename;

                bitmap.Save(pathFile, ImageFormat.Jpeg);          

                if (string.IsNullOrEmpty(lblScreenshot.Text))
                {
                    lblScreenshot.Text = pathFile;
                }
                else
                {
                    DialogResult confirmClear = MessageBox.Show("Continuing will overwrite the current attached screenshot.  Do you wish to continue?", "Confirm Overwrite Current Screenshot", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    if (confirmClear == DialogResult.Yes)
                    {
                       lblScreenshot.Text = pathFile;
                    }
                }


            }
        }

        /// <summary>
        /// Public route to the clearing that also disables the clear button.
        /// </summary>
        public void ClearConsole()
        {
            btnClearConsole_Click(this, new EventArgs());
        }

        private void CloseConsole()
        {
            this.Close();
        }

        private string GetQueryInfo
        {
            set { queryInfo = value; }
            get { return queryInfo; }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// cbxSaveConsole is created invisible. timer1 belongs to components, so Dispose releases
        /// it.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.cbxSaveConsole = new System.Windows.Forms.CheckBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.rtfConsole = new System.Windows.Forms.RichTextBox();
            this.btnEmail = new System.Windows.Forms.Button();
            this.pnlEmailInfo = new System.Windows.Forms.Panel();
            this.btnGetShot = new System.Windows.Forms.Button();
            this.lblScreenshot = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lblConfigFile = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.rtfComment = new System.Windows.Forms.RichTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnSendEmail = new System.Windows.Forms.Button();
            this.tbxSubj = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbxEmailAddress = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbxName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnClearConsole = new System.Windows.Forms.Button();
            this.btnHide = new System.Windows.Forms.Button();
            this.pnlEmailInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbxSaveConsole
            // 
            this.cbxSaveConsole.AutoSize = true;
            this.cbxSaveConsole.Location = new System.Drawing.Point(27, 167);
            this.cbxSaveConsole.Name = "cbxSaveConsole";
            this.cbxSaveConsole.Size = new System.Drawing.Size(85, 17);
            this.cbxSaveConsole.TabIndex = 1;
            this.cbxSaveConsole.Text = "Log Console";
            this.cbxSaveConsole.UseVisualStyleBackColor = true;
            this.cbxSaveConsole.Visible = false;
            this.cbxSaveConsole.CheckedChanged += new System.EventHandler(this.cbxSaveConsole_CheckedChanged);
            // 
            // timer1
            // 
            this.timer1.Interval = 5000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // rtfConsole
            // 
            this.rtfConsole.Location = new System.Drawing.Point(12, 12);
            this.rtfConsole.Name = "rtfConsole";
            this.rtfConsole.Size = new System.Drawing.Size(440, 139);
            this.rtfConsole.TabIndex = 2;
            this.rtfConsole.Text = "";
            this.rtfConsole.TextChanged += new System.EventHandler(this.rtfConsole_TextChanged);
            // 
            // btnEmail
            // 
            this.btnEmail.Location = new System.Drawing.Point(377, 157);
            this.btnEmail.Name = "btnEmail";
            this.btnEmail.Size = new System.Drawing.Size(75, 35);
            this.btnEmail.TabIndex = 3;
            this.btnEmail.Text = "Open Email Utility";
            this.btnEmail.UseVisualStyleBackColor = true;
            this.btnEmail.Click += new System.EventHandler(this.btnEmail_Click);
            // 
            // pnlEmailInfo
            // 
            this.pnlEmailInfo.Controls.Add(this.btnGetShot);
            this.pnlEmailInfo.Controls.Add(this.lblScreenshot);
            this.pnlEmailInfo.Controls.Add(this.label7);
            this.pnlEmailInfo.Controls.Add(this.btnBrowse);
            this.pnlEmailInfo.Controls.Add(this.lblConfigFile);
            this.pnlEmailInfo.Controls.Add(this.label5);
            this.pnlEmailInfo.Controls.Add(this.rtfComment);
            this.pnlEmailInfo.Controls.Add(this.label4);
            this.pnlEmailInfo.Controls.Add(this.btnSendEmail);
            this.pnlEmailInfo.Controls.Add(this.tbxSubj);
            this.pnlEmailInfo.Controls.Add(this.label3);
            this.pnlEmailInfo.Controls.Add(this.tbxEmailAddress);
            this.pnlEmailInfo.Controls.Add(this.label2);
            this.pnlEmailInfo.Controls.Add(this.tbxName);
            this.pnlEmailInfo.Controls.Add(this.label1);
            this.pnlEmailInfo.Location = new System.Drawing.Point(12, 206);
            this.pnlEmailInfo.Name = "pnlEmailInfo";
            this.pnlEmailInfo.Size = new System.Drawing.Size(440, 314);
            this.pnlEmailInfo.TabIndex = 4;
            // 
            // btnGetShot
            // 
            this.btnGetShot.Location = new System.Drawing.Point(311, 216);
            this.btnGetShot.Name = "btnGetShot";
            this.btnGetShot.Size = new System.Drawing.Size(74, 22);
            this.btnGetShot.TabIndex = 14;
            this.btnGetShot.Text = "Screenshot";
            this.btnGetShot.UseVisualStyleBackColor = true;
            this.btnGetShot.Click += new System.EventHandler(this.btnGetShot_Click);
            // 
            // lblScreenshot
            // 
            this.lblScreenshot.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblScreenshot.Location = new System.Drawing.Point(95, 216);
            this.lblScreenshot.Name = "lblScreenshot";
            this.lblScreenshot.Size = new System.Drawing.Size(192, 45);
            this.lblScreenshot.TabIndex = 13;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 216);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(83, 13);
            this.label7.TabIndex = 12;
            this.label7.Text = "Screenshot File:";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(375, 158);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(60, 22);
            this.btnBrowse.TabIndex = 11;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lblConfigFile
            // 
            this.lblConfigFile.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblConfigFile.Location = new System.Drawing.Point(92, 158);
            this.lblConfigFile.Name = "lblConfigFile";
            this.lblConfigFile.Size = new System.Drawing.Size(279, 45);
            this.lblConfigFile.TabIndex = 10;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 158);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(59, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Config File:";
            // 
            // rtfComment
            // 
            this.rtfComment.Location = new System.Drawing.Point(92, 90);
            this.rtfComment.Name = "rtfComment";
            this.rtfComment.Size = new System.Drawing.Size(330, 59);
            this.rtfComment.TabIndex = 8;
            this.rtfComment.Text = "";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 93);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(54, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Comment:";
            // 
            // btnSendEmail
            // 
            this.btnSendEmail.Location = new System.Drawing.Point(9, 279);
            this.btnSendEmail.Name = "btnSendEmail";
            this.btnSendEmail.Size = new System.Drawing.Size(75, 22);
            this.btnSendEmail.TabIndex = 6;
            this.btnSendEmail.Text = "Send Email";
            this.btnSendEmail.UseVisualStyleBackColor = true;
            this.btnSendEmail.Click += new System.EventHandler(this.btnSendEmail_Click);
            // 
            // tbxSubj
            // 
            this.tbxSubj.Location = new System.Drawing.Point(89, 64);
            this.tbxSubj.Name = "tbxSubj";
            this.tbxSubj.Size = new System.Drawing.Size(336, 20);
            this.tbxSubj.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(19, 71);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(31, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Subj:";
            // 
            // tbxEmailAddress
            // 
            this.tbxEmailAddress.Location = new System.Drawing.Point(89, 38);
            this.tbxEmailAddress.Name = "tbxEmailAddress";
            this.tbxEmailAddress.Size = new System.Drawing.Size(336, 20);
            this.tbxEmailAddress.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 38);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Your Email:";
            // 
            // tbxName
            // 
            this.tbxName.Location = new System.Drawing.Point(89, 12);
            this.tbxName.Name = "tbxName";
            this.tbxName.Size = new System.Drawing.Size(336, 20);
            this.tbxName.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Name:";
            // 
            // btnClearConsole
            // 
            this.btnClearConsole.Location = new System.Drawing.Point(141, 157);
            this.btnClearConsole.Name = "btnClearConsole";
            this.btnClearConsole.Size = new System.Drawing.Size(80, 35);
            this.btnClearConsole.TabIndex = 5;
            this.btnClearConsole.Text = "Clear Console Data";
            this.btnClearConsole.UseVisualStyleBackColor = true;
            this.btnClearConsole.Click += new System.EventHandler(this.btnClearConsole_Click_1);
            // 
            // btnHide
            // 
            this.btnHide.Location = new System.Drawing.Point(262, 157);
            this.btnHide.Name = "btnHide";
            this.btnHide.Size = new System.Drawing.Size(75, 35);
            this.btnHide.TabIndex = 6;
            this.btnHide.Text = "Hide Console";
            this.btnHide.UseVisualStyleBackColor = true;
            this.btnHide.Click += new System.EventHandler(this.btnHide_Click);
            // 
            // extConsole
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(467, 532);
            this.Controls.Add(this.btnHide);
            this.Controls.Add(this.btnClearConsole);
            this.Controls.Add(this.pnlEmailInfo);
            this.Controls.Add(this.btnEmail);
            this.Controls.Add(this.rtfConsole);
            this.Controls.Add(this.cbxSaveConsole);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "extConsole";
            this.Text = "Console Display";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.extConsole_FormClosing);
            this.Load += new System.EventHandler(this.extConsole_Load_1);
            this.pnlEmailInfo.ResumeLayout(false);
            this.pnlEmailInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox cbxSaveConsole;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Button btnEmail;
        public System.Windows.Forms.RichTextBox rtfConsole;
        private System.Windows.Forms.Panel pnlEmailInfo;
        private System.Windows.Forms.Button btnSendEmail;
        private System.Windows.Forms.TextBox tbxSubj;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbxEmailAddress;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbxName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnClearConsole;
        public System.Windows.Forms.RichTextBox rtfComment;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnHide;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label lblConfigFile;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnGetShot;
        private System.Windows.Forms.Label lblScreenshot;
        private System.Windows.Forms.Label label7;
    }
}
