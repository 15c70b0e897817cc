using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using Dport_Lite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DportLite.Tests
{
    /// <summary>
    /// Starts the program as Program.Main does, on a UI thread of its own, and runs a test in it.
    /// </summary>
    static class TheProgram
    {
        public static void Run(Action<Form1, MiniTerminal> test)
        {
            // A new process starts with these unset; the tests share one.
            GlobalClass.hexMode = GlobalClass.logging = GlobalClass.LogAll = false;
            GlobalClass.LoggedItems = new string[0];
            Exception failure = null;
            Thread ui = new Thread(() =>
            {
                try
                {
                    using (Form1 form = new Form1())
                    {
                        form.Show();
                        test(form, MiniTerminal.globalRef);
                        form.Close();
                    }
                }
                catch (Exception e) { failure = e; }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ui.Join();
            if (failure != null) { ExceptionDispatchInfo.Capture(failure).Throw(); }
        }

        /// <summary>
        /// Starts the program, picks the device's port and connects, as a user does.
        /// </summary>
        public static void Connected(Action<MiniTerminal, Device> test)
        {
            using (Device device = new Device())
            {
                Run((form, terminal) =>
                {
                    Find<ComboBox>(terminal, "cbxCOMport").Text = device.Port;
                    Click(terminal, "btnConnect");
                    test(terminal, device);
                });
            }
        }

        /// <summary>
        /// Answers each dialog that opens while the action runs; returns their messages or titles.
        /// </summary>
        public static List<string> Answering(Action<Form> answer, Action action)
        {
            List<string> titles = new List<string>();
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += delegate
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        // Mono's message box keeps its text in this field; other dialogs give their title.
                        FieldInfo message = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        titles.Add(message != null ? (string)message.GetValue(dialog) : dialog.Text);
                        answer(dialog);
                    }
                };
                timer.Start();
                action();
            }
            return titles;
        }

        public static void Ok(Form dialog)
        {
            dialog.DialogResult = DialogResult.OK;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static void Click(Control parent, string name)
        {
            Find<Button>(parent, name).PerformClick();
        }

        /// <summary>
        /// Pumps messages until the condition holds, so calls that Invoke from the serial thread return.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.ElapsedMilliseconds < milliseconds, "Timed out waiting");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    }
}
