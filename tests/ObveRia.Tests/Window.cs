using BrateLor;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ObveRia.Tests
{
    /// <summary>
    /// FormMain joined as Program joins it, on a UI thread of its own, with its message boxes
    /// answered in turn.
    /// </summary>
    sealed class Window
    {
        public const string Sensors = "USB::SENSOR1|USB::SENSOR2";

        public readonly FormMain Form;
        readonly Queue<DialogResult> answers = new Queue<DialogResult>();
        readonly System.Windows.Forms.Timer answerTimer = new System.Windows.Forms.Timer { Interval = 50 };

        Window()
        {
            Form = new FormMain();
            answerTimer.Tick += (sender, e) =>
            {
                // A box that the test did not expect is cancelled, so that it cannot hang the run.
                foreach (var box in Application.OpenForms.Cast<Form>().ToList())
                    if (box != Form && box.Visible)
                        box.DialogResult = answers.Count > 0 ? answers.Dequeue() : DialogResult.Cancel;
            };
            answerTimer.Start();
            Form.Show();
        }

        /// <summary>
        /// One UI thread for all the tests, as Mono's WinForms posts the background worker's events
        /// to the thread that first used it.
        /// </summary>
        static readonly BlockingCollection<Action> uiWork = new BlockingCollection<Action>();

        static Window()
        {
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (var work in uiWork.GetConsumingEnumerable())
                    work();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>Runs test against a new window on the analyzer vna, with the sensors attached.</summary>
        public static void Run(Vna vna, Action<Window, dynamic> test, string sensors = Sensors)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                uiWork.Add(() =>
                {
                    Environment.SetEnvironmentVariable("PWRSNSR_RESOURCES", sensors);
                    Program.vna = vna;
                    Window window = null;
                    try
                    {
                        window = new Window();
                        test(window, vna.app.SCPI);
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    window?.answerTimer.Dispose();
                    window?.Form.Dispose();
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        public void Answer(params DialogResult[] results)
        {
            foreach (var result in results)
                answers.Enqueue(result);
        }

        public int Unanswered => answers.Count;

        public T Find<T>(string name) where T : Control => (T)Form.Controls.Find(name, true).Single();

        public string VnaInfo => Find<StatusStrip>("statusStrip").Items["toolStripStatusLabelVnaInfo"].Text;

        public string Progress => Find<Label>("progressBarLabel").Text;

        public Button Calibrate => Find<Button>("buttonCalibrateOrCancel");

        public BackgroundWorker Worker => (BackgroundWorker)typeof(FormMain)
            .GetField("calibrateBackgroundWorker", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);

        public void WaitFor(Func<bool> condition, int seconds = 10)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("The window did not get there: " + VnaInfo + " / " + Progress);
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public void WaitUntilReady() => WaitFor(() => VnaInfo.Contains("SN:"));

        /// <summary>
        /// Sets the analyzer up for a run from 1 to 2 GHz at -10 dBm, then clicks Calibrate with
        /// its two prompts answered OK.
        /// </summary>
        public void StartCalibration(dynamic scpi, long points = 3)
        {
            scpi.SENSe[1].FREQuency.STARt = 1e9;
            scpi.SENSe[1].FREQuency.STOP = 2e9;
            scpi.SENSe[1].SWEep.POINts = points;
            scpi.SOURce[1].POWer.LEVel.IMMediate.AMPLitude = -10.0;
            Answer(DialogResult.OK, DialogResult.OK);
            Calibrate.PerformClick();
        }
    }
}
