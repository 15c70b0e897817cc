/*
 * Stands in for the support mail server in the mail tests. It starts aiosmtpd with a Mailbox
 * handler that stores every delivered message as a file in a fresh maildir. Take reads and removes
 * one message at a time. Dispose kills the server, which leaves port 587 free for the next test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;

namespace DportLite.Tests
{
    /// <summary>
    /// The support mail server: aiosmtpd on 127.0.0.1:587, storing each message in a maildir.
    /// </summary>
    sealed class MailServer : IDisposable
    {
        /// <summary>
        /// A fresh folder per server keeps messages from earlier runs out of Take.
        /// </summary>
        readonly string maildir = Path.Combine(Path.GetTempPath(), "dport-mail-" + Guid.NewGuid().ToString("N"));
        readonly Process smtpd;

        public MailServer()
        {
            smtpd = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:587 -c aiosmtpd.handlers.Mailbox " + maildir) { UseShellExecute = false });
            // Polls until port 587 accepts a TCP connection, so the program's first send finds the
            // server listening.
            TheProgram.WaitFor(() =>
            {
                try { using (new TcpClient("127.0.0.1", 587)) { return true; } }
                catch (SocketException) { return false; }
            });
        }

        /// <summary>The one message stored since the last call.</summary>
        public string Take()
        {
            // Single throws on zero or several files, so each Take requires exactly one new
            // message since the previous one. Deleting it afterwards leaves the folder empty for
            // the next send.
            string file = Directory.GetFiles(Path.Combine(maildir, "new")).Single();
            string message = File.ReadAllText(file);
            File.Delete(file);
            return message;
        }

        public void Dispose()
        {
            smtpd.Kill();
            smtpd.WaitForExit();
        }
    }
}
