using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalvoZo.Tests
{
    /// <summary>
    /// Runs a job on one UI thread and answers its dialogs as a user would: a Windows Forms
    /// timer looks at the newest open form and, when it is the next expected one, acts on its
    /// real controls. Wait dialogs are left to close by themselves.
    /// </summary>
    public static class Ui
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static string hostUrl;
        static long taxCount;

        static Ui()
        {
            Thread thread = new Thread(() => { foreach (Action action in queue.GetConsumingEnumerable()) action(); });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>The tax host stand-in, started once on a free port of this machine.</summary>
        public static string TaxUrl
        {
            get
            {
                if (hostUrl == null)
                {
                    TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                    new TaxHostStub.TaxHost().Start(port);
                    hostUrl = "http://127.0.0.1:" + port + "/tax";
                }
                return hostUrl;
            }
        }

        /// <summary>
        /// Sets what the page sets, in English, for a tax no other test pays on the host stand-in
        /// that this test run started.
        /// </summary>
        public static T NewTax<T>(T api, string taxAmount) where T : TVApiBase
        {
            api.PaymentType = "15001";
            api.CityID = "A";
            api.OrgID = "01";
            api.TownID = "02";
            api.IdnBan = "A123456789";
            api.TaxNo = Interlocked.Increment(ref taxCount).ToString("D9");
            api.TaxMonth = "202611";
            api.PaymentDeadline = "20261231";
            api.TaxAmount = taxAmount;
            api.PaymentDate = "20261214";
            api.IncomeAmount = "000000000000";
            api.Language = "1";
            api.TaxUrl = TaxUrl;
            return api;
        }

        /// <summary>
        /// Runs job with the steps answering its dialogs in order; each step names a form (or
        /// "MessageBox") and acts on it. Fails when a step is left or the job hangs.
        /// </summary>
        public static T Run<T>(Func<T> job, params Step[] steps)
        {
            T result = default(T);
            Exception error = null;
            Queue<Step> pending = new Queue<Step>(steps);
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                queue.Add(() =>
                {
                    DateTime start = DateTime.Now;
                    Form shown = null;
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                    timer.Tick += (s, e) =>
                    {
                        Form top = Application.OpenForms.Cast<Form>().ToList().LastOrDefault(f => f.Visible);
                        if (DateTime.Now - start > TimeSpan.FromSeconds(60))
                        {
                            error = error ?? new TimeoutException("stuck at " + (top == null ? "no form" : Name(top)));
                            top?.Close();
                            return;
                        }
                        // A form is answered on the tick after it showed, once its Load is done.
                        Form seen = shown;
                        shown = top;
                        if (top == null || top != seen || pending.Count == 0 || pending.Peek().Form != Name(top) || !pending.Peek().Ready(top))
                        {
                            return;
                        }
                        // Acting after the tick returns lets the timer tick again while a message
                        // box that the action opens waits for its answer.
                        Step step = pending.Dequeue();
                        top.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                step.Act(top);
                            }
                            catch (Exception ex)
                            {
                                error = error ?? ex;
                            }
                        }));
                    };
                    timer.Start();
                    try
                    {
                        result = job();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    timer.Dispose();
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
            {
                throw new Exception("job failed", error);
            }
            Assert.True(pending.Count == 0, "dialog never shown: " + (pending.Count > 0 ? pending.Peek().Form : ""));
            return result;
        }

        static string Name(Form form)
        {
            return form.GetType().Name == "MessageBoxForm" ? "MessageBox" : form.Name;
        }

        /// <summary>Clicks a form's button, found by Name.</summary>
        public static Step Click(string form, string button)
        {
            return new Step(form, f => Find<Button>(f, button).PerformClick());
        }

        /// <summary>Types text into a control, then clicks a button, on one form.</summary>
        public static Step Enter(string form, string control, string text, string button)
        {
            return new Step(form, f =>
            {
                Find<Control>(f, control).Text = text;
                Find<Button>(f, button).PerformClick();
            });
        }

        /// <summary>Answers a message box with the given result, keeping its text in shown.</summary>
        public static Step Answer(DialogResult answer, List<string> shown = null)
        {
            return new Step("MessageBox", f =>
            {
                if (shown != null)
                {
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    shown.Add((string)text.GetValue(f));
                }
                f.Controls.OfType<Button>().First(b => b.Text == answer.ToString()).PerformClick();
            });
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).First();
        }
    }

    public class Step
    {
        public readonly string Form;
        public readonly Action<Form> Act;
        public readonly Func<Form, bool> Ready;

        /// <summary>Acts on the form once it shows, or once ready says it may.</summary>
        public Step(string form, Action<Form> act, Func<Form, bool> ready = null)
        {
            Form = form;
            Act = act;
            Ready = ready ?? (f => true);
        }
    }
}
