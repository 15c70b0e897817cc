using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Dport_Lite
{
    /// <summary>
    /// Main window: hosts MiniTerminal and owns the serial routines, the console and Quick Help.
    /// </summary>
    public class Form1 : Form
    {
        SerialRoutines serialRoutines;
        extConsole console;
        QuickHelp quickHelp;

        public Form1()
        {
            // Created first: MiniTerminal's controls call SerialRoutines.globalRef.
            serialRoutines = new SerialRoutines();
            serialRoutines.NewSerialDataRecieved += new EventHandler<SerialDataEventArgs>(serialRoutines_NewSerialDataRecieved);
            InitializeComponent();

            GlobalClass.SavedConfigPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Dport Lite") + Path.DirectorySeparatorChar;
            using (Graphics g = this.CreateGraphics()) { GlobalClass.CurrentDPI = (int)g.DpiX; }
            LogObject.SetDefaultLogFolder();

            console = new extConsole();
            console.SHOWconsole = this;
            // Its window is made now, on this thread, so entries written from the serial thread
            // before the console is first shown are marshalled here.
            _ = console.Handle;
            quickHelp = new QuickHelp();
            quickHelp.HelpForm = this;
        }

        /// <summary>
        /// SerialDataEventArgs has already shown and logged the line while it was built.
        /// </summary>
        void serialRoutines_NewSerialDataRecieved(object sender, SerialDataEventArgs e)
        {
            if (GlobalClass.DevelopMode) { Console.WriteLine(e.DataIN); }
        }

        void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            serialRoutines.ClosingApp = true;
            if (serialRoutines.comPort.IsOpen) { serialRoutines.ClosePort(); }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent() {
            this.miniTerminal1 = new Dport_Lite.MiniTerminal();
            this.SuspendLayout();
            // 
            // miniTerminal1
            // 
            this.miniTerminal1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.miniTerminal1.Location = new System.Drawing.Point(0, 0);
            this.miniTerminal1.Name = "miniTerminal1";
            this.miniTerminal1.TabIndex = 0;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 400);
            this.Controls.Add(this.miniTerminal1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "Dport Lite";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private MiniTerminal miniTerminal1;

    }
}
