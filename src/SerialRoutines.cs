/*
 * Wraps one SerialPort for a terminal window. OpenPort builds a new port from saved settings,
 * opens it and attaches the data and error handlers. In text mode, incoming data is read line by
 * line and raised as SerialDataEventArgs, whose constructor passes each line to ProcessIncoming
 * for display and filtered logging. In hex mode, raw bytes go to ProcessIncomingHexData instead.
 * GlobalClass.BTerminal switches that processing off while the baud rate changes or the port
 * closes. Closing discards the buffers and finishes on another thread after a 3 second wait.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;

namespace Dport_Lite
{
    public class SerialRoutines : IDisposable
    {
        /// <summary>
        /// Set by the constructor to the newest instance; SerialDataEventArgs and the open-error
        /// messages reach the port through it.
        /// </summary>
        public static SerialRoutines globalRef;
        /// <summary>
        /// PortSettingUP replaces this with a new SerialPort, so the constructor's settings last
        /// only until the first OpenPort.
        /// </summary>
        public SerialPort comPort = new SerialPort();

        /// <summary>
        /// Holds only the latest error type from ErrorReceived; each new error overwrites the last
        /// and nothing here resets it.
        /// </summary>
        public SerialError spErr;
        public event EventHandler<SerialDataEventArgs> NewSerialDataRecieved;
        /// <summary>
        /// When true, CloseSerialPortInWorkerThread uses AppCloseProc on the thread pool instead of
        /// a dedicated thread.
        /// </summary>
        private bool applicationClosing;

        public SerialRoutines()
        {
            globalRef = this;

            comPort = new SerialPort();
            comPort.DataBits = 8;
            comPort.Parity = Parity.None;
            comPort.StopBits = StopBits.One;
            comPort.Handshake = Handshake.None;
            comPort.ReceivedBytesThreshold = 1;
            comPort.ReadTimeout = 3000;
            comPort.NewLine = "\r\n";
        }

        public bool ClosingApp { get { return applicationClosing; } set { applicationClosing = value; } }

        #region -------------------- Port Event Handlers ------------------------

        /// <summary>
        /// Runs on the SerialPort's event thread, not the UI thread; GlobalClass.hexMode, checked
        /// on each event, chooses line reading or raw byte reading.
        /// </summary>
        private void comPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            string dareceived = string.Empty;

            // Read all the data waiting in the buffer
            SerialPort myComPort = (SerialPort)sender;

            if (!GlobalClass.hexMode)
            {
                try
                {
                    if (myComPort.IsOpen == true)
                    {
                        // One event can follow several lines, so lines are read while bytes wait.
                        while (myComPort.IsOpen && myComPort.BytesToRead > 0)
                        {
                            // ReadLine waits for "\r\n"; if only part of a line has arrived, it
                            // blocks for up to the 3000 ms ReadTimeout and then throws
                            // TimeoutException. That exception is reported below and ends this
                            // event's loop.
                            dareceived = myComPort.ReadLine();
                            // Blank lines raise no event, which also keeps empty strings away from
                            // the Substring(0, 1) in ProcessIncoming.
                            if (string.IsNullOrWhiteSpace(dareceived))
                            { continue; }

                            // The event args are built only when there is a subscriber, and
                            // building them is what calls ProcessIncoming; with no subscriber, a
                            // line is neither shown nor logged.
                            if (NewSerialDataRecieved != null)
                            {
                                NewSerialDataRecieved(this, new SerialDataEventArgs(dareceived));
                            }
                        }
                    }
                    else
                    {
                        string strErrorMsg = "Failed to read from " + myComPort.PortName + " because it is not open.";
                        extConsole.globalRef.Error(strErrorMsg, ": DataReceived not Opened Error  :");
                    }
                }
                catch (TimeoutException)
                {
                    if (GlobalClass.DevelopMode) { Console.WriteLine("Timeout Exception Thrown"); }
                    string xMsg = string.Format("\r\n ***Timeout Exception Thrown in DataReceive Routine*** \r\n");
                    extConsole.globalRef.Error(xMsg, ": Send Data Error  :");
                }
                catch (IOException)
                {
                    if (GlobalClass.DevelopMode) { Console.WriteLine("IO Exception Thrown"); }
                    string xMsg = string.Format("\r\n ***IO Exception Thrown in DataReceive Routine*** \r\n");
                    extConsole.globalRef.Error(xMsg, ": Send Data Error  :");
                }
                catch (OverflowException)
                {
                    if (GlobalClass.DevelopMode) { Console.WriteLine("Overflow Exception Thrown"); }
                    string xMsg = string.Format("\r\n ***Overflow Exception Thrown in DataReceive Routine*** \r\n");
                    extConsole.globalRef.Error(xMsg, ": Send Data Error  :");
                }
                catch (IndexOutOfRangeException)
                {
                    if (GlobalClass.DevelopMode) { Console.WriteLine("Index Out of Range Exception Thrown"); }
                    string xMsg = string.Format("\r\n ***Index Out of Range Exception Thrown in DataReceive Routine*** \r\n");
                    extConsole.globalRef.Error(xMsg, ": Send Data Error  :");
                }
                catch (InvalidOperationException)
                {
                    if (GlobalClass.DevelopMode) { Console.WriteLine("Invalid Operation Exception Thrown"); }
                    string xMsg = string.Format("\r\n ***Invalid Operation Exception Thrown in DataReceive Routine*** \r\n");
                    extConsole.globalRef.Error(xMsg, ": Send Data Error  :");
                    // ReadLine on a port that closed during the loop throws
                    // InvalidOperationException; the port is then shut through the normal close
                    // path, which also disables the terminal controls.
                    ClosePort();
                }
            }
            else //hexmode is TRUE
            {
                // The count is taken once and Read may return fewer bytes, so the buffer is
                // trimmed to the number actually read before conversion.
                int bytesToRead = comPort.BytesToRead;
                Byte[] buffer = new Byte[bytesToRead];
                int bytesRead = comPort.Read(buffer, 0, bytesToRead);   //  this gets everything as a byte array
                Array.Resize(ref buffer, bytesRead);

                // The bytes are already taken from the port, so while BTerminal is false they are
                // dropped rather than left for a later event.
                if (GlobalClass.BTerminal == false) { return; }

                ProcessIncomingHexData(GlobalClass.ByteArrayToHexString(buffer));
            }
        }

        private void comPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            spErr = e.EventType;
        }

        #endregion   ------------------------  End of Port Event Handlers ------------------------

        /// <summary>
        /// Sends only in text mode and does nothing in hex mode. No terminator is added, so any
        /// line ending must already be in cmdData. Exceptions are reported here, not passed to the
        /// caller.
        /// </summary>
        public void SendData(string cmdData)
        {
            try
            {
                if (GlobalClass.hexMode == false)
                {
                    comPort.Write(cmdData);

                    // Echoes the sent text into the terminal view.
                    MiniTerminal.globalRef.updateTerminal(cmdData);
                    if (GlobalClass.DevelopMode) { Console.WriteLine("{0}\r\n", cmdData); }
                }
            }
            catch (Exception error)
            {
                if (GlobalClass.DevelopMode) { Console.WriteLine(error); }
                string gMsg = string.Format("  --> Exception Occurred.  Data stopped. <--   \r\n");
                extConsole.globalRef.Error(gMsg, ": Send Data Error  :");
                MiniTerminal.globalRef.updateTerminal(gMsg);
            }
        }

        /// <summary>
        /// Does nothing while the port is closed; the next PortSettingUP reads the saved rate
        /// anyway.
        /// </summary>
        public void UpdateBaudRate()
        {
            if (comPort.IsOpen)
            {
                // Turning BTerminal off first means lines that arrive during the switch are not
                // shown or logged, and hex bytes are dropped.
                GlobalClass.BTerminal = false;
                comPort.DiscardInBuffer();
                comPort.BaudRate = Convert.ToInt32(GlobalClass.GetCOMportSettings("BaudRate"));

                // The 200 ms pause keeps processing off while the port settles at the new rate.
                System.Threading.Thread.Sleep(200);
                GlobalClass.BTerminal = true;
            }
        }

        /// <summary>
        /// Controls are enabled before the open is attempted; if it fails, OpeningPortRtn sets the
        /// button back to "Connect" and re-enables the COM port selector.
        /// </summary>
        public void OpenPort()
        {
            //this one is called when an Open event occurs
            MiniTerminal.globalRef.EnableControls(true);

            PortSettingUP();
        }

        private void OpeningPortRtn()
        {
            try
            {
                comPort.Open();
                // Both buffers are emptied right after opening, so bytes left from before the open
                // are never shown.
                comPort.DiscardOutBuffer();
                comPort.DiscardInBuffer();
            }
            catch (IOException error)
            {
                if (GlobalClass.DevelopMode) { Console.WriteLine("Error opening my port: {0}", error.Message); }
                MessageBox.Show(string.Format("{0} cannot be opened", globalRef.comPort.PortName), "SerialPort.Open()",
                                                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                MessageBox.Show("Ensure that no other devices are using selected comPort(ie Hyperterminal).", "Tips for correction...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                
                MiniTerminal.globalRef.SetConnectButtonText("Connect");
                MiniTerminal.globalRef.SetcbxCOMportEnable(true);

                string myMsg = string.Format("Error opening my port: {0}", error.Message);
                extConsole.globalRef.Error(myMsg, ": Open Port Error  :");
            }
            catch (Exception error)
            {
                // Any other failure gets the same user feedback as the IOException branch; only
                // the development-mode text differs.
                if (GlobalClass.DevelopMode) { Console.WriteLine("Error initializing my port: {0}", error.Message); }
                MessageBox.Show(string.Format("{0} cannot be opened", globalRef.comPort.PortName), "SerialPort.Open()",
                                                MessageBoxButtons.OK, MessageBoxIcon.Hand);
                MessageBox.Show("Ensure that no other devices are using selected comPort(ie Hyperterminal).", "Tips for correction...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                MiniTerminal.globalRef.SetConnectButtonText("Connect");
                MiniTerminal.globalRef.SetcbxCOMportEnable(true);

                string myMsg = string.Format("Error opening my port: {0}", error.Message);
                extConsole.globalRef.Error(myMsg, ": Open Port Error  :");
            }
            finally
            {
                // These are attached in finally, so the handlers are wired whether or not Open
                // succeeded. Each call works on a SerialPort just created by PortSettingUP, so
                // each port object is subscribed once.
                comPort.DataReceived += new SerialDataReceivedEventHandler(comPort_DataReceived);
                comPort.ErrorReceived += new SerialErrorReceivedEventHandler(comPort_ErrorReceived);
            }
        }

        /// <summary>
        /// Builds a fresh port on every call, with the port name and baud rate from saved settings
        /// and the same 8N1, no-handshake, CRLF framing as the constructor; int.Parse throws if the
        /// saved rate is not a number.
        /// </summary>
        public void PortSettingUP()
        {
            comPort = new SerialPort();
            if (comPort != null)
            {
                comPort.PortName = GlobalClass.GetCOMportSettings("COMport");
                comPort.BaudRate = int.Parse(GlobalClass.GetCOMportSettings("BaudRate"));
                comPort.DataBits = 8;
                comPort.Parity = Parity.None;
                comPort.StopBits = StopBits.One;
                comPort.Handshake = Handshake.None;
                comPort.ReadTimeout = 3000;
                comPort.ReceivedBytesThreshold = 1;
                comPort.NewLine = "\r\n";

                OpeningPortRtn();
            }
        }

        /// <summary>
        /// BTerminal is cleared first so in-flight data stops being processed. The Connect button
        /// then stays disabled for 3000 ms on the calling thread, the same wait the worker uses
        /// before Close, so Connect cannot be pressed before the close has had its time.
        /// </summary>
        public void ClosePort()
        {
            try
            {
                GlobalClass.BTerminal = false;
                MiniTerminal.globalRef.EnableControls(false);

                ClosingPortRtn();

                MiniTerminal.globalRef.SetConnectButtonEnable(false);
                System.Threading.Thread.Sleep(3000);    //  this gives time for the Port to close before changes take place that we want to make..
                MiniTerminal.globalRef.SetConnectButtonEnable(true);
            }
            catch (Exception error)
            {
                // On failure, a "Data stopped" banner with the current time goes to the terminal
                // and the error console.
                string gMsg = string.Format("  ========== Data stopped {0} ================ \r\n\r\n ", DateTime.Now.ToString());
                MiniTerminal.globalRef.updateTerminal(gMsg);
                MiniTerminal.globalRef.EnableControls(false);
                string eMsg = string.Format("  ========== Data stopped {0} ================ \r\n Error opening my port: {1}", DateTime.Now.ToString(), error.Message);
                extConsole.globalRef.Error(eMsg, ": Close Port Error  :");
            }
        }

        private void ClosingPortRtn()
        {
            //this will close port // called by Disconnect button
            comPort.DiscardOutBuffer();
            // Pending output and input are thrown away before the close is queued, so unsent data
            // is lost.
            comPort.DiscardInBuffer();

            MiniTerminal.globalRef.SetConnectButtonEnable(false);

            CloseSerialPortInWorkerThread();
        }

        #region Close Port Work Threads

        /// <summary>
        /// ClosingApp picks the route: a thread-pool work item during application exit, otherwise a
        /// new dedicated thread.
        /// </summary>
        void CloseSerialPortInWorkerThread()
        {
            if (applicationClosing == true)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(AppCloseProc));
            }
            else
            {
                System.Threading.Thread closeSerialPortThread = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadProc));

                closeSerialPortThread.Start();
            }
        }

        private void ThreadProc()
        {
            try

            { 
                if (GlobalClass.DevelopMode) { Console.WriteLine("Made it to Threaded Close part..."); }
                // If the port is already closed, it is neither closed again nor disposed. The port
                // is taken first, so a reconnect during the wait keeps its new port.
                SerialPort closingPort = comPort;
                if (closingPort.IsOpen) 
                { System.Threading.Thread.Sleep(3000); closingPort.Close(); closingPort.Dispose(); } 
            }
            catch (Exception x)
            {
                // Errors from Close or Dispose are shown in a message box raised from this worker
                // thread.
                MessageBox.Show(x.Message);
            }
        }

        private void AppCloseProc(object stateInfo)
        {
            if (GlobalClass.DevelopMode) { Console.WriteLine("Made it to Threaded App Close part..."); }
            // stateInfo is unused; the comPort field is read again at each step, so it acts on
            // whatever port the field holds at that moment.
            if (comPort.IsOpen) { System.Threading.Thread.Sleep(3000); comPort.Close(); comPort.Dispose(); }  
        }

        #endregion

        /// <summary>
        /// ReadLine strips the "\r\n", so it is added back for display. When logging is on, LogAll
        /// saves every line; otherwise only lines whose header is in LoggedItems are saved.
        /// </summary>
        public void ProcessIncoming(string recData)
        {
            MiniTerminal.globalRef.updateTerminal(recData + "\r\n");

            // this is the actual Data Logging routine... it starts the trap, gets the header and checks for OK to log...
            if (GlobalClass.logging == true)
            {
                if (GlobalClass.LogAll == true)
                {
                    MiniTerminal.globalRef.DoSaving(recData);
                }
                else
                {
                    string hdr;
                    // The Substring(0, 1) check needs at least one character, which DataReceived
                    // ensures by skipping blank lines.
                    if (recData.Substring(0, 1) == "$")
                    {
                        int x = recData.IndexOf(",");
                        // The header is the text between "$" and the first comma: "$GPGGA,123"
                        // gives x = 6 and Substring(1, 5) = "GPGGA", while "$GPGGA" with no comma
                        // also gives "GPGGA".
                        hdr = x > 0 ? recData.Substring(1, x - 1) : recData.Substring(1);  //  this is the talker/GPS header item...
                    }
                    else
                    {
                        // Other lines use their first five characters, for example "ABCDEFG" gives
                        // "ABCDE"; a line shorter than five characters is used whole.
                        hdr = recData.Length >= 5 ? recData.Substring(0, 5) : recData;  //  this is the MLRS header item...
                        // else it's verbose and all the rest of the info is there for the MLRS...
                    }
                    // Each match saves the line again, so a header listed twice in LoggedItems is
                    // saved twice.
                    foreach (string item in GlobalClass.LoggedItems)
                    {
                        if (hdr == item) { MiniTerminal.globalRef.DoSaving(recData); }
                    }
                }
            }
        }

        /// <summary>
        /// Hex data is saved only under LogAll; the LoggedItems header filter does not apply.
        /// Saving happens before the data is displayed.
        /// </summary>
        public void ProcessIncomingHexData(string hexData)
        {
            if (GlobalClass.LogAll == true) { MiniTerminal.globalRef.DoSaving(hexData); }

            MiniTerminal.globalRef.updateTerminal(hexData);
        }

        /// <summary>
        /// Disposes only the port currently held in comPort.
        /// </summary>
        public void Dispose()
        {
            if (comPort != null) { comPort.Dispose(); }
        }


    }

    /// <summary>
    /// Building one of these is what processes a received line, so it has a side effect beyond
    /// carrying the data.
    /// </summary>
    public class SerialDataEventArgs : EventArgs
    {
        public string DataIN;

        public SerialDataEventArgs(string data)
        {
            DataIN = data;
            
            // Processing runs inside the constructor, on the serial event thread, before any
            // subscriber receives the event, and is skipped whenever BTerminal is false.
            if (GlobalClass.BTerminal == true)
            { SerialRoutines.globalRef.ProcessIncoming(DataIN); }
        }
    }
}
