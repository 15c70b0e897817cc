/*
 * Simulates the device on the serial port for the tests. A socat process creates a pseudo-terminal
 * at Port that the program opens. Text written to socat's standard input arrives at the program,
 * and a background thread collects whatever the program writes into a locked buffer. The
 * constructor returns only once the link exists, and Dispose kills socat and removes the link.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace DportLite.Tests
{
    /// <summary>
    /// The device on the port: socat makes a pseudo-terminal at Port and links it to this test.
    /// </summary>
    sealed class Device : IDisposable
    {
        /// <summary>
        /// A new GUID per device, with 32 hex digits and no hyphens, keeps concurrent tests on
        /// separate paths.
        /// </summary>
        public readonly string Port = "/tmp/dport-test-" + Guid.NewGuid().ToString("N");
        readonly Process socat;
        readonly StringBuilder received = new StringBuilder();

        public Device()
        {
            // raw and echo=0 pass bytes unchanged and keep the program's writes from being echoed
            // back.
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Port + " STDIO")
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            new Thread(() =>
            {
                int c;
                // Read returns -1 when socat's output ends, which stops the thread; IsBackground
                // keeps it from holding the test process open.
                while ((c = socat.StandardOutput.Read()) >= 0) { lock (received) { received.Append((char)c); } }
            }) { IsBackground = true }.Start();
            // Waits for the link so the program cannot try to open the port before it exists.
            TheProgram.WaitFor(() => File.Exists(Port));
        }

        public void Send(string text)
        {
            socat.StandardInput.Write(text);
            // Flush hands the text to socat immediately instead of leaving it buffered.
            socat.StandardInput.Flush();
        }

        /// <summary>What the program sent to the device.</summary>
        public string Received { get { lock (received) { return received.ToString(); } } }

        public void Dispose()
        {
            socat.Kill();
            socat.WaitForExit();
            File.Delete(Port);
        }
    }
}
