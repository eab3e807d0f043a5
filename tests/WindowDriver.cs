using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace WellaFen.Tests
{
    /// <summary>
    /// Drives the main window as a user does: its menu items and controls, and the modal dialogs
    /// it opens, which are answered from a timer on the window's thread while they are shown.
    /// </summary>
    class WindowDriver : IDisposable
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        private readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
        private readonly HashSet<Form> answered = new HashSet<Form>();
        private readonly Timer timer = new Timer();
        private readonly List<string> unexpected = new List<string>();

        public Form1 Window { get; private set; }

        private static readonly System.Collections.Concurrent.BlockingCollection<Action> uiWork = new System.Collections.Concurrent.BlockingCollection<Action>();
        private static System.Threading.Thread uiThread;

        /// <summary>
        /// Runs a test of the window on the one thread that all windows of the tests live on, as a
        /// program's windows live on its main thread.
        /// </summary>
        public static void Run(Action<WindowDriver> test)
        {
            if (uiThread == null)
            {
                uiThread = new System.Threading.Thread(() => { foreach (Action work in uiWork.GetConsumingEnumerable()) work(); });
                uiThread.IsBackground = true;
                uiThread.SetApartmentState(System.Threading.ApartmentState.STA);
                uiThread.Start();
            }
            Exception failure = null;
            using (System.Threading.ManualResetEventSlim done = new System.Threading.ManualResetEventSlim())
            {
                uiWork.Add(() =>
                {
                    try
                    {
                        using (WindowDriver driver = new WindowDriver())
                            test(driver);
                    }
                    catch (Exception e)
                    {
                        failure = e;
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (failure != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>Starts the window as Program does, in the tests' folder.</summary>
        public WindowDriver()
        {
            Environment.CurrentDirectory = System.IO.Path.GetDirectoryName(TestSongs.TempPath("x"));
            Window = new Form1();
            Window.Show();
            Application.DoEvents();
            Application.ThreadException += RecordException;
            timer.Interval = 50;
            timer.Tick += new EventHandler(AnswerDialog);
            timer.Start();
        }

        public T Get<T>(string name)
        {
            return Get<T>(Window, name);
        }

        public static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Members).GetValue(owner);
        }

        public Song Song { get { return Get<Song>("mySong"); } }

        /// <summary>Where the window keeps its configuration, which it writes when it quits.</summary>
        public static string ConfigurationFile { get { return System.IO.Path.Combine(Application.StartupPath, "WellaFen.ini"); } }

        public object Call(string method, params object[] args)
        {
            return Window.GetType().GetMethods(Members).First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(Window, args);
        }

        public void Click(string item)
        {
            Get<ToolStripItem>(item).PerformClick();
            Application.DoEvents();
        }

        /// <summary>A key pressed while the control has the focus.</summary>
        public static void Key(Control control, Keys key)
        {
            typeof(Control).GetMethod("OnKeyDown", Members).Invoke(control, new object[] { new KeyEventArgs(key) });
            Application.DoEvents();
        }

        /// <summary>A mouse button pressed ("OnMouseDown") or released ("OnMouseUp") at a point of the control.</summary>
        public static void Mouse(Control control, string handler, MouseButtons button, int x, int y)
        {
            typeof(Control).GetMethod(handler, Members).Invoke(control, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        /// <summary>Lets the window work for a while, as it does between a user's actions.</summary>
        public static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
        }

        /// <summary>The next modal dialog shown gets this answer.</summary>
        public void WhenDialog(Action<Form> answer)
        {
            answers.Enqueue(answer);
        }

        private void AnswerDialog(object sender, EventArgs e)
        {
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && !answered.Contains(f));
            if (dialog != null)
            {
                // A dialog kept by the program is shown again later: it is answered once each time.
                answered.Add(dialog);
                dialog.VisibleChanged += (s, a) => { if (!dialog.Visible) answered.Remove(dialog); };
                // A dialog the test did not expect is closed, and fails the test. The answer runs
                // after this tick, so that a dialog it opens in turn is answered too.
                Action<Form> answer = (answers.Count > 0) ? answers.Dequeue() : Message(DialogResult.Cancel, unexpected);
                dialog.BeginInvoke(new Action(() => answer(dialog)));
            }
        }

        private void RecordException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            unexpected.Add(e.Exception.ToString());
        }

        private static IEnumerable<Control> AllControls(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }

        /// <summary>Types the path in a file dialog and presses its Open or Save button.</summary>
        public static Action<Form> File(string path)
        {
            return dialog =>
            {
                AllControls(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                AllControls(dialog).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            };
        }

        /// <summary>Answers a message box, keeping its caption and text in the list given.</summary>
        public static Action<Form> Message(DialogResult result, List<string> seen = null)
        {
            return dialog =>
            {
                FieldInfo text = dialog.GetType().GetField("msgbox_text", Members);
                if (seen != null)
                    seen.Add(dialog.Text + ": " + (text != null ? text.GetValue(dialog) : dialog.GetType().Name));
                dialog.DialogResult = result;
            };
        }

        /// <summary>Presses a button of one of the program's own dialogs.</summary>
        public static void Press(Form dialog, string button)
        {
            Get<Button>(dialog, button).PerformClick();
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
            Application.ThreadException -= RecordException;
            if (!Window.IsDisposed)
            {
                // What the window does when it closes: the player stops, the devices close.
                Call("Quit_Prepare");
                Window.Dispose();
            }
            Application.DoEvents();
            // The program has one window for its whole run: its handlers stay on the player's static
            // events, and are taken off here for the next window and tests.
            foreach (string playerEvent in new[] { "EventPlayerLineSpeedChanged", "EventPlayerVolumesAndNoisesChanged" })
                typeof(Player).GetField(playerEvent, Members).SetValue(null, null);
            typeof(MidiIn.MidiInDevice).GetField("EventMidiInNoteReceived", Members).SetValue(null, null);
            Assert.Empty(unexpected);
        }
    }
}
