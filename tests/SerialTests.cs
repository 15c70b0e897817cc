/*
 * xUnit tests for the serial path: opening the port, showing received lines, logging with header
 * filters, hex mode, sending, changing the baud rate, reconnecting and choosing the log folder.
 * Most run inside Connected with a socat-backed Device. They feed lines to the program and wait
 * until the terminal shows the last one before checking the display or the log file. HeaderRules
 * skips the port and passes lines straight to ProcessIncoming.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Dport_Lite;
using Xunit;
using static DportLite.Tests.TheProgram;

namespace DportLite.Tests
{
    public class SerialTests
    {
        static string Terminal(MiniTerminal terminal)
        {
            return Find<RichTextBox>(terminal, "rtbTerminal").Text;
        }

        static string LogFile()
        {
            return Path.Combine(LogObject.LogFolder, "DportLiteLog.txt");
        }

        static string Logged()
        {
            // A missing log counts as empty, so "before" has length 0 on a first run.
            return File.Exists(LogFile()) ? File.ReadAllText(LogFile()) : "";
        }

        static void ReceiveAndShow(MiniTerminal terminal, Device device, string lines, string last)
        {
            device.Send(lines);
            // Waits only for the last line, since lines are shown in the order they arrive.
            WaitFor(() => Terminal(terminal).Contains(last));
        }

        static int Count(string text, string part)
        {
            // Regex.Escape makes "$" and "." in NMEA lines match literally; without it "$GPGGA"
            // would match nothing.
            return Regex.Matches(text, Regex.Escape(part)).Count;
        }

        [Fact]
        public void ConnectOpensThePortChosenAtTheChosenBaudRate()
        {
            Connected((terminal, device) =>
            {
                // comPort is read directly from the shared SerialRoutines instance.
                Assert.True(SerialRoutines.globalRef.comPort.IsOpen);
                Assert.Equal(device.Port, SerialRoutines.globalRef.comPort.PortName);
                Assert.Equal(9600, SerialRoutines.globalRef.comPort.BaudRate);
                Assert.Equal("Disconnect", Find<Button>(terminal, "btnConnect").Text);
                Assert.False(Find<ComboBox>(terminal, "cbxCOMport").Enabled);
            });
        }

        [Fact]
        public void APortThatCannotBeOpenedIsReportedAndAnotherCanBeChosen()
        {
            Run((form, terminal) =>
            {
                Find<ComboBox>(terminal, "cbxCOMport").Text = "/tmp/dport-no-such-port";
                var messages = Answering(Ok, () => Click(terminal, "btnConnect"));

                // Both message boxes must appear, in this order, and the program must then be
                // ready to connect again.
                Assert.Equal(new[] { "/tmp/dport-no-such-port cannot be opened", "Ensure that no other devices are using selected comPort(ie Hyperterminal)." }, messages);
                Assert.Contains("error,: Open Port Error  :", extConsole.globalRef.rtfConsole.Text);
                Assert.Equal("Connect", Find<Button>(terminal, "btnConnect").Text);
                Assert.True(Find<ComboBox>(terminal, "cbxCOMport").Enabled);
            });
        }

        [Fact]
        public void EachReceivedLineShowsOnceInTheTerminal()
        {
            Connected((terminal, device) =>
            {
                ReceiveAndShow(terminal, device, "$GPGGA,123519,4807.038,N\r\nABCDE123\r\n", "ABCDE123");
                // Runs pending UI work, so any late duplicate append would appear before the
                // counts are taken.
                Application.DoEvents();
                Assert.Equal(1, Count(Terminal(terminal), "$GPGGA,123519,4807.038,N"));
                Assert.Equal(1, Count(Terminal(terminal), "ABCDE123"));
            });
        }
    
        [Fact]
        public void LogSavesAllLinesOrThoseWithAListedHeaderAndNoneWhenOff()
        {
            Connected((terminal, device) =>
            {
                string before = Logged();
                Find<CheckBox>(terminal, "cbxLog").Checked = true;
                Find<CheckBox>(terminal, "cbxLogAll").Checked = true;
                ReceiveAndShow(terminal, device, "ALL1\r\n", "ALL1");
                Find<CheckBox>(terminal, "cbxLogAll").Checked = false;
                Find<TextBox>(terminal, "tbxLogItems").Text = "GPGGA, ABCDE";
                ReceiveAndShow(terminal, device, "$GPGGA,2\r\n$GPRMC,3\r\nABCDE4\r\n", "ABCDE4");
                Find<CheckBox>(terminal, "cbxLog").Checked = false;
                ReceiveAndShow(terminal, device, "ABCDE5\r\n", "ABCDE5");

                // Only text added by this test is compared. ALL1 is saved by LogAll, $GPGGA,2 and
                // ABCDE4 match listed headers, $GPRMC,3 is unlisted, and ABCDE5 arrives after
                // logging is turned off.
                Assert.Equal("ALL1\r\n$GPGGA,2\r\nABCDE4\r\n", Logged().Substring(before.Length));
            });
        }

        [Fact]
        public void HexModeShowsBytesSavesThemWithLogAllAndSendsNothing()
        {
            Connected((terminal, device) =>
            {
                string before = Logged();
                Find<CheckBox>(terminal, "cbxHexMode").Checked = true;
                Find<CheckBox>(terminal, "cbxLogAll").Checked = true;
                // Waits for "0A", the last of the four bytes shown.
                ReceiveAndShow(terminal, device, "AB\r\n", "0A");
                // "AB\r\n" becomes 41 42 0D 0A, each byte in two hex digits followed by a space.
                Assert.EndsWith("41 42 0D 0A ", Terminal(terminal));
                // CRLFs are removed because DoSaving ends each saved entry with one.
                Assert.Equal("41 42 0D 0A ", Logged().Substring(before.Length).Replace("\r\n", ""));

                Find<TextBox>(terminal, "tbxSend").Text = "not sent";
                Click(terminal, "btnSend");
                // A fixed wait, because the check is that nothing arrives.
                System.Threading.Thread.Sleep(300);
                Assert.Equal("", device.Received);
            });
        }

        [Fact]
        public void SendWritesTheTextAndLineEndToTheDeviceAndEchoesIt()
        {
            Connected((terminal, device) =>
            {
                Find<TextBox>(terminal, "tbxSend").Text = "hello device";
                Click(terminal, "btnSend");
                WaitFor(() => device.Received == "hello device\r\n");
                Assert.Contains("hello device", Terminal(terminal));
            });
        }

        [Fact]
        public void ChangingTheBaudRateWhileConnectedAppliesItAndLinesKeepArriving()
        {
            Connected((terminal, device) =>
            {
                // Setting SelectedItem runs the handler synchronously, so the new rate can be
                // checked on the next line.
                Find<ComboBox>(terminal, "cbxBaudRate").SelectedItem = "115200";
                Assert.Equal(115200, SerialRoutines.globalRef.comPort.BaudRate);
                ReceiveAndShow(terminal, device, "AFTER\r\n", "AFTER");
            });
        }

        [Fact]
        public void DisconnectClosesThePortAndAReconnectLosesNoLine()
        {
            Connected((terminal, device) =>
            {
                // Keeps the first port object, since a reconnect may replace comPort.
                var first = SerialRoutines.globalRef.comPort;
                Click(terminal, "btnConnect");
                WaitFor(() => !first.IsOpen);
                System.Threading.Thread.Sleep(200);   // a moment later, as a user would
                Assert.Equal("Connect", Find<Button>(terminal, "btnConnect").Text);
                Assert.False(Find<Button>(terminal, "btnSend").Enabled);
                Assert.True(Find<ComboBox>(terminal, "cbxCOMport").Enabled);

                // The second click reconnects; a line sent afterwards must still reach the
                // terminal.
                Click(terminal, "btnConnect");
                ReceiveAndShow(terminal, device, "AGAIN\r\n", "AGAIN");
            });
        }

        [Fact]
        public void LinesAreSavedInTheChosenLogFolder()
        {
            Connected((terminal, device) =>
            {
                string chosen = Path.Combine(Path.GetTempPath(), "dport-" + Guid.NewGuid().ToString("N"));
                // Sets the folder directly, bypassing the folder dialog; the folder is new, so the
                // log holds exactly one line.
                LogObject.SetDefaultLogFolder(chosen);
                Find<CheckBox>(terminal, "cbxLog").Checked = true;
                Find<CheckBox>(terminal, "cbxLogAll").Checked = true;
                ReceiveAndShow(terminal, device, "CHOSEN\r\n", "CHOSEN");
                Assert.Equal("CHOSEN\r\n", File.ReadAllText(Path.Combine(chosen, "DportLiteLog.txt")));
            });
        }

        [Fact]
        public void HeaderRules()
        {
            Run((form, terminal) =>
            {
                // A fresh folder, so the log starts empty and ReadAllLines sees only this test's
                // lines.
                LogObject.SetDefaultLogFolder(Path.Combine(Path.GetTempPath(), "dport-" + Guid.NewGuid().ToString("N")));
                Find<CheckBox>(terminal, "cbxLog").Checked = true;
                Find<TextBox>(terminal, "tbxLogItems").Text = "GPRMC GPGGA ABCDE AB GPGGA";
                foreach (string line in new[] { "$GPGGA,1", "$GPRMC", "$GPGSV,2", "ABCDE123", "AB", "abcde4", "XYZ" })
                {
                    // Lines are passed without CRLF and with no port open; Log is on and LogAll
                    // off, so only the header list decides what is saved.
                    SerialRoutines.globalRef.ProcessIncoming(line);
                }
                // Listed twice, logged twice; no comma; unlisted; first five; shorter; case; unlisted.
                Assert.Equal(new[] { "$GPGGA,1", "$GPGGA,1", "$GPRMC", "ABCDE123", "AB" }, File.ReadAllLines(LogFile()));
            });
        }
    }
}
