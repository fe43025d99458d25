/*
 * Runs the LonIP configurator's MainDialogue for tests. A Window opens it with the given
 * arguments, and a 50 ms Windows Forms timer answers each visible modal form through Answer,
 * recording message-box text read from a private msgbox_text field. Run sends each test body to
 * one shared STA thread, where the windows of all tests live, and rethrows its exception. Get,
 * Call and Send reach private fields, methods and the window procedure through reflection, and
 * Dispose closes the window and every form still open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ElveRo.PG5.LonIP_Configurator;

namespace Suite.Tests.LonIP_Configurator
{
    /// <summary>
    /// Opens the configurator's window as its Main does, answers the dialogs that it opens, and
    /// closes every window at the end.
    /// </summary>
    public sealed class Window : IDisposable
    {
        public MainDialogue Form;
        /// <summary>
        /// Answers a dialog (a form other than the main one), or leaves it open with None; the texts
        /// of message boxes are kept in Messages.
        /// </summary>
        public Func<Form, DialogResult> Answer;
        public List<string> Messages = new List<string>();
        /// <summary>
        /// A Windows Forms timer ticks on the thread that pumps messages, so it also fires inside a
        /// dialog's modal loop.
        /// </summary>
        readonly Timer timer = new Timer();

        public Window(params string[] args) : this(f => DialogResult.Cancel, args)
        {
        }

        /// <summary>Opens the window with the dialogs that its start opens answered by answer.</summary>
        public Window(Func<Form, DialogResult> answer, params string[] args)
        {
            Answer = answer;
            // The flag is static, so it is reset because it would otherwise carry over from an
            // earlier test.
            MainDialogue.bIsInError = false;
            timer.Interval = 50;
            timer.Tick += (s, e) => AnswerDialogs();
            // The timer starts before the form is built, so dialogs that the constructor or its
            // first messages open are answered too.
            timer.Start();
            Form = new MainDialogue(args);
            Form.Show();
            Application.DoEvents();
        }

        void AnswerDialogs()
        {
            // A copy is walked because answering closes forms and changes OpenForms.
            foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
            {
                if (f == Form || f.IsDisposed || !f.Visible || !f.Modal)
                    continue;
                // Message boxes are recognised by this field on the form's own type.
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                if (text != null)
                    Messages.Add((string)text.GetValue(f));
                try
                {
                    DialogResult result = Answer(f);
                    // With None the dialog stays open and is seen again on the next tick, so
                    // Answer is called, and its text recorded, once per tick until it closes.
                    if (result != DialogResult.None)
                        f.DialogResult = result;
                }
                catch (Exception ex)
                {
                    Messages.Add(f.GetType().Name + " not answered: " + ex.Message);
                    // A failing Answer is recorded and the dialog is cancelled, so the test does
                    // not hang on it.
                    f.DialogResult = DialogResult.Cancel;
                }
            }
        }

        /// <summary>Sends a window message to the form (or the window given) as the system would.</summary>
        public IntPtr Send(Control target, int msg, IntPtr wParam, IntPtr lParam)
        {
            object[] m = { Message.Create(target.Handle, msg, wParam, lParam) };
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, m);
            // WndProc takes the message by reference, and Invoke writes it back into the array, so
            // the result is read from m[0].
            return ((Message)m[0]).Result;
        }

        public static T Get<T>(object o, string sName)
        {
            // Walks base types, since GetField does not return private fields declared by a base
            // class; a missing name ends in MissingFieldException.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(sName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                    return (T)f.GetValue(o);
            }
            throw new MissingFieldException(sName);
        }

        public static object Call(object o, string sName, params object[] args)
        {
            // Only the object's own type is searched, so a private method of a base class yields
            // null and the call throws.
            return o.GetType().GetMethod(sName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
        }

        /// <summary>A new project folder holding the sample project of tests/data/LonIP.</summary>
        public static string NewProject()
        {
            string sDir = Programs.NewFolder();
            string sSample = Path.Combine(Programs.Bin, "data", "LonIP", "Project");
            foreach (string sFile in Directory.GetFiles(sSample, "*", SearchOption.AllDirectories))
            {
                // Keeps each file's path relative to the sample, e.g. Project/sub/a.x becomes
                // sDir/sub/a.x.
                string sTarget = Path.Combine(sDir, sFile.Substring(sSample.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(sTarget));
                File.Copy(sFile, sTarget);
            }
            return sDir;
        }

        static readonly System.Collections.Concurrent.BlockingCollection<Action> queue = new System.Collections.Concurrent.BlockingCollection<Action>();
        /// <summary>
        /// Initialising this field starts the UI thread once, when the class's statics are first
        /// set up.
        /// </summary>
        static readonly System.Threading.Thread ui = StartUiThread();

        static System.Threading.Thread StartUiThread()
        {
            // Runs the queued actions one at a time; STA is what Windows Forms needs, and a
            // background thread does not keep the process alive.
            System.Threading.Thread t = new System.Threading.Thread(() => { foreach (Action a in queue.GetConsumingEnumerable()) a(); });
            t.IsBackground = true;
            t.SetApartmentState(System.Threading.ApartmentState.STA);
            t.Start();
            // Completing the queue ends the thread's loop when the domain unloads.
            AppDomain.CurrentDomain.DomainUnload += (s, e) => queue.CompleteAdding();
            return t;
        }

        /// <summary>Runs a test's body on the one thread that holds the windows of all the tests, as Windows Forms keeps to its thread.</summary>
        public static void Run(Action body)
        {
            Exception error = null;
            using (System.Threading.ManualResetEvent done = new System.Threading.ManualResetEvent(false))
            {
                queue.Add(() =>
                {
                    try { body(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                done.WaitOne();
            }
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error is TargetInvocationException && error.InnerException != null ? error.InnerException : error).Throw();
        }

        public void Dispose()
        {
            // No declines any question that closing raises, such as saving.
            Answer = f => DialogResult.No;
            if (!Form.IsDisposed)
                Form.Close();
            Application.DoEvents();
            timer.Stop();
            timer.Dispose();
            // Disposes every form still open, from a copy because disposing changes OpenForms.
            foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
                f.Dispose();
            Application.DoEvents();
        }
    }

    static class FormCollectionExtension
    {
        public static IEnumerable<Form> Cast(this FormCollection forms)
        {
            foreach (Form f in forms)
                yield return f;
        }
    }
}
