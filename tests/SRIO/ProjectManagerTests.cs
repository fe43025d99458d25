/*
 * Tests how the main window and its messaging window handle messages and command lines, and how
 * the status bar reports commands. Send builds a Message and passes it to the protected WndProc by
 * reflection, returning the Result the handler set. CommandLine turns a command string into the
 * value passed as wParam. Answering runs a job while a timer confirms each message box it shows
 * and records the box texts. The tests open a copy of the sample project with CopyProject and
 * WithMainWindow. They read the program's static fields by reflection, then check replies, dialog
 * texts, station counts and the files on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ElveRo.PG5.CommunicationWithSPM;
using ElveRo.PG5.SRIO;
using Xunit;
using static Suite.Tests.SRIO.SRIOTests;

namespace Suite.Tests.SRIO
{
    public class ProjectManagerTests
    {
        /// <summary>
        /// Static is included because msgCommandLine is a static field read with these flags.
        /// </summary>
        const BindingFlags Members = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Sends the message to the window's WndProc as the project manager does; gives the reply.</summary>
        static long Send(Form window, uint msg, IntPtr wParam)
        {
            // Message is a struct and WndProc takes it by ref; reflection writes the changed
            // argument back into the array, so args[0] holds the Result the handler set.
            object[] args = { Message.Create(window.Handle, (int)msg, wParam, IntPtr.Zero) };
            window.GetType().GetMethod("WndProc", Members).Invoke(window, args);
            return (long)((Message)args[0]).Result;
        }

        static IntPtr CommandLine(string s)
        {
            // The command text travels as the value GlobalAddMolecule returns for it; callers pass
            // it as wParam.
            return (IntPtr)PG5Messaging.GlobalAddMolecule(s);
        }

        /// <summary>Runs the job, answering with OK each message box that it shows; gives their texts.</summary>
        static List<string> Answering(System.Action job)
        {
            List<string> texts = new List<string>();
            // A Windows Forms timer ticks through the UI thread's message loop, so it keeps firing
            // while a modal box runs its own loop inside job.
            Timer timer = new Timer { Interval = 20 };
            timer.Tick += (s, e) =>
            {
                // OpenForms is copied first because closing a form during enumeration would change
                // the collection being walked.
                List<Form> forms = new List<Form>();
                foreach (Form form in Application.OpenForms)
                    forms.Add(form);
                foreach (Form form in forms)
                {
                    // Only forms declaring a msgbox_text field count as message boxes; the Visible
                    // check skips a box not yet shown, and each distinct text is recorded once.
                    FieldInfo text = form.GetType().GetField("msgbox_text", Members);
                    if (text != null && form.Visible && !texts.Contains((string)text.GetValue(form)))
                    {
                        texts.Add((string)text.GetValue(form));
                        // Setting DialogResult on a modal form closes it and ends its ShowDialog
                        // with OK.
                        form.DialogResult = DialogResult.OK;
                    }
                }
            };
            timer.Start();
            try
            {
                job();
            }
            finally
            {
                // The timer is disposed in finally so it stops ticking even when the job throws.
                timer.Dispose();
            }
            return texts;
        }

        [Fact]
        public void TheStatusBarShowsReadyAndTheErrorsOfACommand()
        {
            string sDir;
            string sMaster = CopyProject(out sDir);
            WithMainWindow(sMaster, (mainForm, program) =>
            {
                StatusBar statusBar = FindControl<StatusBar>(mainForm.Controls, "statusStrip1");
                Assert.Equal(" Ready", statusBar.Panels[0].Text);
                Assert.Null(statusBar.Panels[0].Icon);

                MediaMappingView2 view = ((MainForm)mainForm).MediaMappingView;
                // With no node selected, Cut has nothing to act on; the idCut item is clicked as
                // the menu would click it.
                FindControl<TreeListView>(view.Controls, "treeListView1").ClearSelectedNodes();
                ((ToolStripItem)typeof(MediaMappingView2).GetField("idCut", Members).GetValue(view)).PerformClick();
                // A failed command replaces " Ready" with its error text and puts an icon in the
                // first panel.
                Assert.Equal(" Error: Nothing selected to Cut", statusBar.Panels[0].Text);
                Assert.NotNull(statusBar.Panels[0].Icon);
            });
        }

        [Fact]
        public void CopiedNeedsTheProjectManagerAndRenameSymbolsRunsWithoutAWindow()
        {
            string sDir, sOut;
            string sMaster = CopyProject(out sDir);
            // The network file is read first so the run below can be shown to leave it unchanged.
            string sNet = File.ReadAllText(NetworkFile(sDir));
            string sRename = Path.Combine(sDir, "rename.txt");
            File.WriteAllText(sRename, "[Symbols]\nRIO.RIO1.Out01=Hall.Fan\n");
            // The program runs as a separate process with /device and /renamesymbols and must exit
            // with 0 without touching the network file.
            Assert.Equal(0, Programs.Run("SRio52.exe", sDir, out sOut, "/device=" + sMaster, "/renamesymbols=" + sRename));
            Assert.Equal(sNet, File.ReadAllText(NetworkFile(sDir)));

            WithMainWindow(sMaster, (mainForm, program) =>
            {
                Form messaging = (Form)program.GetField("PG5Messaging").GetValue(null);
                uint msgCommandLine = (uint)messaging.GetType().GetField("msgCommandLine", Members).GetValue(null);
                string sRIO1 = Path.Combine(sDir, "Proj", "RIO1", "RIO1.lanverex5pc");
                long reply = 0;
                // /device and /copied form one command line separated by a newline; the reply is
                // kept in a captured local because Answering returns only the box texts.
                List<string> texts = Answering(() => reply = Send(messaging, msgCommandLine, CommandLine("/device=" + sMaster + "\n/copied=" + sRIO1)));
                Assert.Equal(0x3030, reply);
                Assert.Equal(new[] { "Cannot execute command.\nThe project is not open in Project Manager." }, texts);
                // The refused command leaves both stations in the network; the check after the
                // window closes shows that no RIO1_01 folder was made.
                Assert.Equal(2, ((ElveRo.PG5.SRIO.Network)program.GetField("Network").GetValue(null)).Stations.Count);
            });
            Assert.False(Directory.Exists(Path.Combine(sDir, "Proj", "RIO1_01")));
        }

        [Fact]
        public void TheProjectManagersSaveIfModifiedAndShutdownRequests()
        {
            string sDir;
            string sMaster = CopyProject(out sDir);
            WithMainWindow(sMaster, (mainForm, program) =>
            {
                Form messaging = (Form)program.GetField("PG5Messaging").GetValue(null);
                ElveRo.PG5.SRIO.Network network = (ElveRo.PG5.SRIO.Network)program.GetField("Network").GetValue(null);
                // Deleting the file first means its presence after the save message proves that
                // the save wrote it.
                File.Delete(NetworkFile(sDir));
                network.IsModified = true;
                try
                {
                    // The message id comes from RegisterWindowMessage with the shared name, as a
                    // sender would get it; the reply must be 0, the file is written and IsModified
                    // is cleared.
                    Assert.Equal(0, Send(messaging, PG5Messaging.RegisterWindowMessage(CW_Global.sMESSAGE_SAVE), IntPtr.Zero));
                    Assert.True(File.Exists(NetworkFile(sDir)));
                    Assert.False(network.IsModified);

                    // A station is deleted only under the project manager's lock, which nobody gives here.
                    uint msgCommandLine = (uint)messaging.GetType().GetField("msgCommandLine", Members).GetValue(null);
                    string sRIO2 = Path.Combine(sDir, "Proj", "RIO2", "RIO2.lanverex5pc");
                    List<string> texts = Answering(() => Send(messaging, msgCommandLine, CommandLine("/device=" + sMaster + "\n/delete=" + sRIO2)));
                    Assert.Equal(new[] { "Cannot execute command.\nThe project is not open in Project Manager." }, texts);
                    Assert.Equal(2, network.Stations.Count);

                    // Shutdown is sent to the main window itself, not to the messaging window; the
                    // assertion after finally expects it disposed.
                    Send(mainForm, PG5Messaging.RegisterWindowMessage(CW_Global.sMESSAGE_SHUTDOWN), IntPtr.Zero);
                }
                finally
                {
                    // IsModified is reset in finally so the window is left unmodified even if an
                    // assertion fails before the save clears it.
                    network.IsModified = false;
                }
                Assert.True(mainForm.IsDisposed);
            });
        }

        [Fact]
        public void BugDoesNotFailAgainWhenPG5MessagingDidNotStart()
        {
            string sDir;
            string sMaster = CopyProject(out sDir);
            // Program state is built by hand here, without WithMainWindow, so that PG5Messaging
            // can be left null while Bug runs.
            Type program = typeof(MainForm).Assembly.GetType("ElveRo.PG5.SRIO.Program");
            program.GetField("sMasterPath").SetValue(null, null);
            program.GetField("Network").SetValue(null, new ElveRo.PG5.SRIO.Network());
            MainForm mainForm = new MainForm(new[] { "/device=" + sMaster });
            program.GetField("MainForm").SetValue(null, mainForm);
            program.GetField("PG5Messaging").SetValue(null, null);
            try
            {
                // Bug is picked by its one string parameter; its single box must start with the
                // given text, a blank line and "Reference: ".
                List<string> texts = Answering(() => program.GetMethod("Bug", new[] { typeof(string) }).Invoke(null, new object[] { "Unhandled exception: no window" }));
                Assert.Single(texts);
                Assert.StartsWith("Unhandled exception: no window\n\nReference: ", texts[0]);
            }
            finally
            {
                // Disposing and clearing the static MainForm stops this window from reaching later
                // tests.
                mainForm.Dispose();
                program.GetField("MainForm").SetValue(null, null);
            }
        }
    }
}
