/*
 * Shows a fixed help text in a tool window, reading the rich text box's content from the form's
 * resources. The constructor publishes the instance through the static globalRef. A user's close
 * is turned into a hide, so the same instance can be shown again later. HelpForm only stores and
 * returns a Form1 reference.
 */
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Dport_Lite
{
    public class QuickHelp : Form
    {
        private Form1 _helpForm;
        public static QuickHelp globalRef;

        public QuickHelp()
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so globalRef never points at a form whose
            // controls are not yet built; each new instance replaces the previous one.
            globalRef = this;
        }

        public Form1 HelpForm
        {
            get { return _helpForm; }
            set { _helpForm = value; }
        }

        /// <summary>
        /// Hiding instead of closing keeps the instance behind globalRef valid. Only the user's
        /// close is turned into a hide, so application exit and shutdown are not held up.
        /// </summary>
        void QuickHelp_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.UserClosing) { return; }
            this.Hide();
            e.Cancel = true;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// The help text comes from the resource key "richTextBox1.Text" rather than from a literal
        /// in code.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuickHelp));
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.Location = new System.Drawing.Point(3, 3);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(405, 220);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = resources.GetString("richTextBox1.Text");
            // 
            // QuickHelp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 229);
            this.Controls.Add(this.richTextBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "QuickHelp";
            this.Text = "Quick Help";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.QuickHelp_FormClosing);
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RichTextBox richTextBox1;

    }
}
