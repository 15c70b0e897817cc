/*
 * xUnit tests for the shared extConsole window, reached through the terminal's Console toggle.
 * They cover showing, clearing, hiding and closing it, the email panel, choosing a config file,
 * screenshots and sending a support mail. Each test runs inside TheProgram's Run or Connected with
 * the main form and terminal, and finds and clicks controls by name. Modal dialogs are answered
 * through Answering, whose returned texts are compared with the expected message boxes. The
 * console is one instance, so its state carries from step to step within a test.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dport_Lite;
using Xunit;
using static DportLite.Tests.TheProgram;

namespace DportLite.Tests
{
    public class ConsoleTests
    {
        [Fact]
        public void ToggleShowsTheConsoleWhichClearsHidesAndClosesToHidden()
        {
            Run((form, terminal) =>
            {
                CheckBox toggle = Find<CheckBox>(terminal, "cbxConsole");
                extConsole console = extConsole.globalRef;
                // The CheckedChanged handler runs synchronously, so the console is visible as soon
                // as Checked is set.
                toggle.Checked = true;
                Assert.True(console.Visible);
                // An entry reads timestamp, "error", header, text, e.g. ",error,: Test :,port
                // gone" in the mail test below.
                console.Error("entry", ": Test :");
                Click(console, "btnClearConsole");
                Assert.Equal("", console.rtfConsole.Text);
                toggle.Checked = false;
                Assert.False(console.Visible);

                toggle.Checked = true;
                // Closing must only hide the form and clear the toggle, so the same globalRef can
                // be shown again afterwards.
                console.Close();
                Assert.False(console.Visible);
                Assert.False(console.IsDisposed);
                Assert.False(toggle.Checked);

                toggle.Checked = true;
                Assert.True(console.Visible);
                Click(console, "btnHide");
                Assert.False(console.Visible);
            });
        }

        [Fact]
        public void AnErrorOnTheSerialThreadIsEnteredBeforeTheConsoleWasShown()
        {
            Connected((terminal, device) =>
            {
                // Text arriving with no CRLF is expected to raise a "Send Data Error" entry from
                // the serial thread within 8000 ms, while the console has never been shown.
                device.Send("no line end");
                WaitFor(() => extConsole.globalRef.rtfConsole.Text.Contains(",error,: Send Data Error  :,"), 8000);
                Find<CheckBox>(terminal, "cbxConsole").Checked = true;
                // The ^ anchor requires that error to be the console's first entry, behind a
                // "yyyy-MM-dd HH:mm:ss" timestamp.
                Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d,error,: Send Data Error  :,", extConsole.globalRef.rtfConsole.Text);
            });
        }

        /// <summary>
        /// Shows the console through the toggle and returns the shared instance.
        /// </summary>
        static extConsole ShownConsole(MiniTerminal terminal)
        {
            Find<CheckBox>(terminal, "cbxConsole").Checked = true;
            return extConsole.globalRef;
        }

        [Fact]
        public void EmailUtilityGrowsTheWindowToShowThePanelAndShrinksIt()
        {
            Run((form, terminal) =>
            {
                extConsole console = ShownConsole(terminal);
                Panel panel = Find<Panel>(console, "pnlEmailInfo");
                Click(console, "btnEmail");
                // When open, the whole panel must fit in the client area. When closed, the client
                // height must stop at or above the panel's top, hiding it entirely.
                Assert.True(console.ClientSize.Height >= panel.Bottom);
                Assert.Equal("Close Email Utility", Find<Button>(console, "btnEmail").Text);
                Click(console, "btnEmail");
                Assert.True(console.ClientSize.Height <= panel.Top);
                Assert.Equal("Open Email Utility", Find<Button>(console, "btnEmail").Text);
            });
        }

        [Fact]
        public void BrowsePicksAConfigFileAndScreenshotSavesAJpeg()
        {
            Run((form, terminal) =>
            {
                extConsole console = ShownConsole(terminal);
                // The path is built by concatenation, so SavedConfigPath must end with a
                // separator; the check on the screenshot's folder relies on the same.
                string config = GlobalClass.SavedConfigPath + "dport-test.cfg";
                File.WriteAllText(config, "BaudRate=4800");
                Answering(dialog =>
                {
                    // Types the name into the first combo box that is exactly a ComboBox and still
                    // empty, then presses Open.
                    dialog.Controls.OfType<ComboBox>().First(box => box.GetType() == typeof(ComboBox) && box.Text == "").Text = "dport-test.cfg";
                    dialog.Controls.OfType<Button>().First(button => button.Text == "Open").PerformClick();
                }, () => Click(console, "btnBrowse"));
                // Deleted before the assertion, so a failing assertion leaves no file behind.
                File.Delete(config);
                Assert.Equal(config, Find<Label>(console, "lblConfigFile").Text);

                Click(console, "btnGetShot");
                string shot = Find<Label>(console, "lblScreenshot").Text;
                byte[] jpeg = File.ReadAllBytes(shot);
                File.Delete(shot);
                Assert.Equal(GlobalClass.SavedConfigPath, Path.GetDirectoryName(shot) + Path.DirectorySeparatorChar);
                // FF D8 is the start-of-image marker every JPEG file begins with.
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
            });
        }

        [Fact]
        public void SendEmailDeliversCommentConsoleAndAttachmentsOrNotesTheirAbsence()
        {
            using (MailServer mail = new MailServer())
            {
                Run((form, terminal) =>
                {
                    extConsole console = ShownConsole(terminal);
                    Click(console, "btnEmail");
                    Find<TextBox>(console, "tbxEmailAddress").Text = "user@example.org";
                    Find<TextBox>(console, "tbxSubj").Text = "GPS problem";
                    console.rtfComment.Text = "It stopped.";
                    console.Error("port gone", ": Test :");
                    // Exactly one message box, the success notice, must appear.
                    Assert.Equal(new[] { "Email Sent Successfully!!" }, Answering(Ok, () => Click(console, "btnSendEmail")));
                    string plain = mail.Take();
                    Assert.Contains("From: user@example.org", plain);
                    // The recipient is fixed by the program; only the sender is typed.
                    Assert.Contains("To: support@support-desk.example", plain);
                    Assert.Contains("Subject: GPS problem", plain);
                    Assert.Contains("User's Comment: It stopped.", plain);
                    Assert.Contains(",error,: Test :,port gone", plain);
                    Assert.Contains("Config File:  No Config File Attached!", plain);
                    Assert.Contains("Screenshot: No Screenshot File Attached!", plain);
                    // A successful send clears the console.
                    Assert.Equal("", console.rtfConsole.Text);

                    string config = Path.Combine(Path.GetTempPath(), "dport-test.cfg");
                    File.WriteAllText(config, "BaudRate=4800");
                    // Setting the label is enough to choose the attachment; no dialog is involved.
                    Find<Label>(console, "lblConfigFile").Text = config;
                    Click(console, "btnGetShot");
                    string shot = Find<Label>(console, "lblScreenshot").Text;
                    Answering(Ok, () => Click(console, "btnSendEmail"));
                    File.Delete(shot);
                    string attached = mail.Take();
                    Assert.Contains("filename=dport-test.cfg", attached);
                    Assert.Contains("filename=" + Path.GetFileName(shot), attached);
                    // No "No ... Attached!" note may remain once both files are attached.
                    Assert.DoesNotContain("Attached!", attached);
                });
            }
        }

        [Fact]
        public void ASendThatFailsIsReported()
        {
            Run((form, terminal) =>
            {
                extConsole console = ShownConsole(terminal);
                Find<TextBox>(console, "tbxEmailAddress").Text = "user@example.org";
                // No MailServer is started here, so the send is expected to fail with exactly one
                // message box.
                string message = Answering(Ok, () => Click(console, "btnSendEmail")).Single();
                Assert.StartsWith("Cannot send message: ", message);
            });
        }
    }
}
