// Stand-in for System.IO.Ports.SerialPort, compiled into the program off Windows only: Mono's own
// cannot serve it (setting ReceivedBytesThreshold throws, Open fails on a pseudo-terminal).
// It opens PortName as a device file (a pseudo-terminal made by socat), reads it on a background
// thread and raises DataReceived from an event thread. Only the members the program calls; the
// line settings (baud rate, parity, ...) are kept but a device file has none to apply.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace System.IO.Ports
{
    public delegate void SerialDataReceivedEventHandler(object sender, SerialDataReceivedEventArgs e);

    public class SerialDataReceivedEventArgs : EventArgs { }

    public class SerialPort : IDisposable
    {
        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc")] static extern int close(int fd);
        [DllImport("libc")] static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] static extern int poll(ref PollFd fds, uint nfds, int timeout);
        struct PollFd { public int fd; public short events; public short revents; }
        const int O_RDWR = 2, O_NOCTTY = 0x100;
        const short POLLIN = 1;

        readonly List<byte> received = new List<byte>();
        readonly AutoResetEvent arrived = new AutoResetEvent(false);
        readonly ManualResetEvent readerStopped = new ManualResetEvent(true);
        volatile bool isOpen, stopping;
        int fd = -1;

        public string PortName { get; set; }
        public int BaudRate { get; set; } = 9600;
        public int DataBits { get; set; } = 8;
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; } = StopBits.One;
        public Handshake Handshake { get; set; }
        public int ReceivedBytesThreshold { get; set; } = 1;
        public int ReadTimeout { get; set; } = -1;
        public string NewLine { get; set; } = "\n";
        public bool IsOpen { get { return isOpen; } }

        public event SerialDataReceivedEventHandler DataReceived;
        /// <summary>A device file reports no line errors, so this is never raised.</summary>
        public event SerialErrorReceivedEventHandler ErrorReceived { add { } remove { } }

        public static string[] GetPortNames()
        {
            return new[] { "ttyS*", "ttyUSB*", "ttyACM*" }.SelectMany(p => Directory.GetFiles("/dev", p)).ToArray();
        }

        public void Open()
        {
            fd = open(PortName, O_RDWR | O_NOCTTY);
            if (fd < 0) { throw new IOException(string.Format("The port '{0}' cannot be opened (errno {1}).", PortName, Marshal.GetLastWin32Error())); }
            isOpen = true;
            stopping = false;
            readerStopped.Reset();
            new Thread(ReadDevice) { IsBackground = true }.Start();
            new Thread(RaiseDataReceived) { IsBackground = true }.Start();
        }

        public void Close()
        {
            lock (readerStopped)
            {
                if (!isOpen) { return; }
                // The reader stops before the device is closed, so no later port of the same
                // device loses data to it.
                stopping = true;
                readerStopped.WaitOne();
                close(fd);
                fd = -1;
                isOpen = false;
            }
        }

        public void Dispose() { Close(); }

        public int BytesToRead { get { CheckOpen(); lock (received) { return received.Count; } } }

        public string ReadLine()
        {
            CheckOpen();
            Stopwatch clock = Stopwatch.StartNew();
            lock (received)
            {
                while (true)
                {
                    string text = Encoding.ASCII.GetString(received.ToArray());
                    int end = text.IndexOf(NewLine, StringComparison.Ordinal);
                    if (end >= 0)
                    {
                        Take(end + NewLine.Length);
                        return text.Substring(0, end);
                    }
                    int left = ReadTimeout < 0 ? Timeout.Infinite : ReadTimeout - (int)clock.ElapsedMilliseconds;
                    if (ReadTimeout >= 0 && left <= 0) { throw new TimeoutException("The operation has timed out."); }
                    Monitor.Wait(received, left);
                }
            }
        }

        /// <summary>Takes up to count bytes of those already received.</summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            CheckOpen();
            lock (received)
            {
                int n = Math.Min(count, received.Count);
                received.CopyTo(0, buffer, offset, n);
                Take(n);
                return n;
            }
        }

        public void Write(string text)
        {
            CheckOpen();
            byte[] data = Encoding.ASCII.GetBytes(text);
            for (int done = 0; done < data.Length; )
            {
                byte[] rest = data.Skip(done).ToArray();
                long n = (long)write(fd, rest, (IntPtr)rest.Length);
                if (n < 0) { throw new IOException("Write to " + PortName + " failed."); }
                done += (int)n;
            }
        }

        public void DiscardInBuffer()
        {
            CheckOpen();
            lock (received) { Take(received.Count); }
        }

        /// <summary>Write is unbuffered, so nothing waits to be discarded.</summary>
        public void DiscardOutBuffer() { CheckOpen(); }

        void CheckOpen()
        {
            if (!isOpen) { throw new InvalidOperationException("The port is closed."); }
        }

        void Take(int count)
        {
            received.RemoveRange(0, count);
        }

        void ReadDevice()
        {
            byte[] chunk = new byte[4096];
            PollFd pollFd = new PollFd { fd = fd, events = POLLIN };
            while (!stopping)
            {
                // The short wait lets Close stop this thread; read is only called with data ready.
                if (poll(ref pollFd, 1, 50) <= 0 || stopping) { continue; }
                int n = (int)read(fd, chunk, (IntPtr)chunk.Length);
                if (n <= 0) { Thread.Sleep(50); continue; }
                lock (received)
                {
                    received.AddRange(chunk.Take(n));
                    Monitor.PulseAll(received);
                }
                arrived.Set();
            }
            readerStopped.Set();
        }

        void RaiseDataReceived()
        {
            while (!stopping)
            {
                // Raised once for each arrival, as a real port does; bytes the handler leaves wait
                // for the next arrival.
                if (!arrived.WaitOne(100)) { continue; }
                SerialDataReceivedEventHandler handler = DataReceived;
                int waiting;
                lock (received) { waiting = received.Count; }
                if (!stopping && handler != null && waiting >= ReceivedBytesThreshold) { handler(this, new SerialDataReceivedEventArgs()); }
            }
        }
    }
}
