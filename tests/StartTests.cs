/*
 * xUnit tests for startup and exit. They check that the main form hosts the terminal and that
 * startup switches logging to a dated folder under SavedConfigPath. They check that Quick Help
 * reopens after it is closed. They also check that the program can exit while the help and console
 * windows are open, even though closing either one by itself only hides it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Dport_Lite;
using Xunit;
using static DportLite.Tests.TheProgram;

namespace DportLite.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowHostsTheTerminalAndMakesTodaysLogFolder()
        {
            // Points logging elsewhere first, so the assertions show that startup replaces it with
            // the dated folder.
            LogObject.SetDefaultLogFolder(Path.Combine(Path.GetTempPath(), "dport-elsewhere"));
            Run((form, terminal) =>
            {
                Assert.Same(form, terminal.ParentForm);
                Assert.True(Find<Button>(terminal, "btnConnect").Visible);
                Assert.StartsWith(GlobalClass.SavedConfigPath, LogObject.LogFolder);
                // "ddMMMyyyy" uses the current culture's abbreviated month name, so it must match
                // the folder name the program built the same way.
                Assert.EndsWith(DateTime.Now.ToString("ddMMMyyyy"), LogObject.LogFolder);
                Assert.True(Directory.Exists(LogObject.LogFolder));
            });
        }

        [Fact]
        public void HelpShowsQuickHelpAgainAfterItIsClosed()
        {
            Run((form, terminal) =>
            {
                Click(terminal, "btnHelp");
                QuickHelp help = QuickHelp.globalRef;
                Assert.True(help.Visible);
                Assert.Contains("Connect", Find<RichTextBox>(help, "richTextBox1").Text);

                // Closing only hides the form, so the same globalRef can be shown again.
                help.Close();
                Assert.False(help.Visible);
                Assert.False(help.IsDisposed);
                Click(terminal, "btnHelp");
                Assert.True(help.Visible);
            });
        }

        [Fact]
        public void TheProgramCanExitWhileHelpAndTheConsoleAreOpen()
        {
            Run((form, terminal) =>
            {
                Click(terminal, "btnHelp");
                Find<CheckBox>(terminal, "cbxConsole").Checked = true;
                CancelEventArgs exit = new CancelEventArgs();
                // Application.Exit sets Cancel if any open form refuses to close, so the help and
                // console windows must allow closing when the application exits.
                Application.Exit(exit);
                Assert.False(exit.Cancel);
            });
        }
    }
}
