/*
 * Tests the LonIP configurator's main dialogue, each inside Window.Run with a fresh project folder
 * from Window.NewProject. A Window is opened either with the three Node1 paths as a command line
 * or, with no paths, with a function that answers the folder dialog. Later steps steer it by
 * sending WM_SYSCOMMAND or registered messages through Send, and set Answer to reply to the
 * dialogs this opens. They then check the form's fields, its trees, the texts collected in
 * Messages, and the files written in the folder.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ElveRo.PG5;
using ElveRo.PG5.AddOnTool;
using ElveRo.PG5.CommunicationWithSPM;
using ElveRo.PG5.LonIP_Configurator;
using Xunit;

namespace Suite.Tests.LonIP_Configurator
{
    /// <summary>The configurator starts and opens a project.</summary>
    public class StartTests
    {
        /// <summary>
        /// Builds the command line in the order the form reads it: the .lip path first, then .pcd
        /// and .5pc, all named Node1 in the project folder.
        /// </summary>
        static string[] Args(string sDir)
        {
            return new[] { Path.Combine(sDir, "Node1.lip"), Path.Combine(sDir, "Node1.pcd"), Path.Combine(sDir, "Node1.5pc") };
        }

        /// <summary>
        /// Opening from the command line must set the title and sLipFile, create
        /// LON/Settings.econf, and fill the PCD tree starting with NodeObject.
        /// </summary>
        [Fact]
        public void CommandLineOpensTheProjectAndCopiesTheTemplate()
        {
            Window.Run(() =>
            {
                string sDir = Window.NewProject();
                using (Window w = new Window(Args(sDir)))
                {
                    Assert.Contains("Node1.lip", w.Form.Text);
                    Assert.Equal(Path.Combine(sDir, "Node1.lip"), w.Form.sLipFile);
                    Assert.True(File.Exists(Path.Combine(sDir, "LON", "Settings.econf")));
                    Assert.Equal("NodeObject", Window.Get<TreeView>(w.Form, "treeViewPCD").Nodes[0].Text);
                }
            });
        }

        /// <summary>
        /// With no command line the folder dialog is answered; the first opening must still resolve
        /// to Node1.lip even though __LonIP_config.lip sits beside it.
        /// </summary>
        [Fact]
        public void WithoutAProjectItAsksForTheFolderAndKeepsTheChoice()
        {
            Window.Run(() =>
            {
                string sDir = Window.NewProject();
                File.Copy(Path.Combine(sDir, "Node1.lip"), Path.Combine(sDir, "__LonIP_config.lip")); // as Generate leaves it
                // Set only when the answer runs, so it records the folder that the second opening
                // offers first.
                string sInitDir = null;
                Func<Form, DialogResult> answer = f =>
                {
                    wdDefForm wd = (wdDefForm)f;
                    sInitDir = wd.InitDir;
                    wd.workDirName_textBox.Text = sDir;
                    return DialogResult.OK;
                };
                using (Window w = new Window(answer))
                    Assert.Equal(Path.Combine(sDir, "Node1.lip"), w.Form.sLipFile);
                // The second opening must offer, as its starting folder, the folder typed in the
                // first one.
                using (Window w = new Window(answer))
                    Assert.Equal(sDir, sInitDir);
            });
        }

        /// <summary>
        /// The first session generates a sample node and records a resource file as the last format
        /// source; disposing it ends the session, so the second session has to restore both from
        /// what was stored.
        /// </summary>
        [Fact]
        public void RestartReopensTheLastResourceProfileAndNode()
        {
            Window.Run(() =>
            {
                string sDir = Window.NewProject();
                using (Window w = new Window(Args(sDir)))
                {
                    ProfileTests.GenerateSampleNode(w, sDir);
                    // as the Load Resource button keeps the file chosen
                    Window.Get<EditorSettings>(w.Form, "Settings").LastFormatSource = "Resource/0000000000000000-0/fpt.xml";
                }
                using (Window w = new Window(Args(sDir)))
                {
                    Assert.Equal("SFPTtempSensor", Window.Get<TreeView>(w.Form, "treeViewInXML").Nodes[0].Text);
                    Assert.Equal("SFPTtempSensor", w.Form.treeViewWork.Nodes[0].Text);
                    Assert.Equal("tempSensor [2]", Window.Get<TreeView>(w.Form, "treeViewPCD").Nodes[1].Text);
                }
            });
        }

        /// <summary>
        /// Hiding the input pane narrows the form to 550 and moves pnlRight to the left edge, where
        /// it covers the point (100, 200). Hiding the target then gives 530 with pnlRight at 250,
        /// and a second hide-target command brings the width to 800.
        /// </summary>
        [Fact]
        public void SystemMenuCommandsHideThePanesAndEditTheNetSettings()
        {
            Window.Run(() =>
            {
                string sDir = Window.NewProject();
                using (Window w = new Window(Args(sDir)))
                {
                    Panel pnlRight = Window.Get<Panel>(w.Form, "pnlRight");
                    w.Send(w.Form, MainDialogue.WM_SYSCOMMAND, (IntPtr)MainDialogue.IDM_EDITHIDEINPUT, IntPtr.Zero);
                    Assert.Equal(550, w.Form.Width);
                    Assert.Equal(0, pnlRight.Left);
                    Assert.Same(pnlRight, w.Form.GetChildAtPoint(new System.Drawing.Point(100, 200)));
                    w.Send(w.Form, MainDialogue.WM_SYSCOMMAND, (IntPtr)MainDialogue.IDM_EDITHIDETARGET, IntPtr.Zero);
                    Assert.Equal(530, w.Form.Width);
                    Assert.Equal(250, pnlRight.Left);
                    w.Send(w.Form, MainDialogue.WM_SYSCOMMAND, (IntPtr)MainDialogue.IDM_EDITHIDETARGET, IntPtr.Zero);
                    Assert.Equal(800, w.Form.Width);

                    // Calls the OK handler directly and returns the DialogResult it set, so the
                    // settings are written as an OK click would write them.
                    w.Answer = f =>
                    {
                        Window.Get<TextBox>(f, "textCSIP").Text = "127.0.0.1";
                        Window.Call(f, "OK_button_Click", null, EventArgs.Empty);
                        return f.DialogResult;
                    };
                    w.Send(w.Form, MainDialogue.WM_SYSCOMMAND, (IntPtr)MainDialogue.IDM_EDITSETTINGS, IntPtr.Zero);
                    Assert.Contains("CSIP = 127.0.0.1", File.ReadAllText(Path.Combine(sDir, "LonIP_NetSettings.txt")));

                    string sAbout = null;
                    w.Answer = f => { sAbout = f.GetType().Name; return DialogResult.OK; };
                    w.Send(w.Form, MainDialogue.WM_SYSCOMMAND, (IntPtr)MainDialogue.IDM_EDITABOUT, IntPtr.Zero);
                    Assert.Equal("AboutForm", sAbout);
                    // Nothing is asserted for Help; the step only has to complete without an
                    // exception.
                    w.Send(w.Form, MainDialogue.WM_SYSCOMMAND, (IntPtr)MainDialogue.IDM_EDITHELP, IntPtr.Zero);
                }
            });
        }

        /// <summary>
        /// Both addresses must be refused with the same message, once each, and the settings file
        /// must keep its exact earlier content.
        /// </summary>
        [Fact]
        public void NetSettingsRefuseAnAddressThatIsNotOneAndKeepTheFile()
        {
            Window.Run(() =>
            {
                string sDir = Window.NewProject();
                string sFile = Path.Combine(sDir, "LonIP_NetSettings.txt"), sBefore = File.ReadAllText(sFile);
                using (Window w = new Window(Args(sDir)))
                {
                    foreach (string sAddress in new[] { "10.0.0.300", "1700" })
                    {
                        // Declared inside the loop, so every address starts again from step 0.
                        int iStep = 0;
                        w.Answer = f =>
                        {
                            // Dialogs other than NetSettings, such as the error message box, are
                            // answered OK.
                            if (!(f is NetSettings))
                                return DialogResult.OK;
                            if (iStep == 0)
                            {
                                // clicked from the message loop, so that the timer answers the message box
                                iStep = 1;
                                Window.Get<TextBox>(f, "textCSIP").Text = sAddress;
                                f.BeginInvoke((Action)(() => { iStep = 2; Window.Get<Button>(f, "OK_button").PerformClick(); }));
                            }
                            // None keeps the dialog open while the queued click runs. Once that
                            // click has set step 2, later calls return Cancel, so the dialog
                            // closes without saving.
                            return iStep == 2 ? DialogResult.Cancel : DialogResult.None;
                        };
                        w.Send(w.Form, MainDialogue.WM_SYSCOMMAND, (IntPtr)MainDialogue.IDM_EDITSETTINGS, IntPtr.Zero);
                    }
                    Assert.Equal(new[] { "CSIP is not valid.", "CSIP is not valid." }, w.Messages);
                    Assert.Equal(sBefore, File.ReadAllText(sFile));
                }
            });
        }

        /// <summary>
        /// Each request is a message registered under its name and sent to messagingForm, the form
        /// that handles project manager requests; the replies are handles, flags, or global atoms.
        /// </summary>
        [Fact]
        public void ProjectManagerRequestsAreAnsweredAndShutdownCloses()
        {
            Window.Run(() =>
            {
                string sDir = Window.NewProject();
                using (Window w = new Window(Args(sDir)))
                {
                    PG5Messaging messaging = Window.Get<PG5Messaging>(w.Form, "messagingForm");
                    Func<string, int> msg = s => (int)Win32Class.RegisterWindowMessage(s);

                    Assert.Equal(w.Form.Handle, w.Send(messaging, msg("Lanverex52.GetWindowHandle"), IntPtr.Zero, IntPtr.Zero));
                    ushort atom = Win32Class.GlobalAddAtom(w.Form.sLipFile);
                    // The request names the file by a global atom of its path; the reply 1 is
                    // given for the open .lip file.
                    Assert.Equal((IntPtr)1, w.Send(messaging, msg("Lanverex52.IsFileEdited"), IntPtr.Zero, (IntPtr)atom));
                    Assert.Equal(IntPtr.Zero, w.Send(messaging, msg("Lanverex52.AnyChangedFiles"), IntPtr.Zero, IntPtr.Zero));
                    w.Form.NodeModified = true;
                    Assert.Equal((IntPtr)1, w.Send(messaging, msg("Lanverex52.AnyChangedFiles"), IntPtr.Zero, IntPtr.Zero));
                    // Cleared again so that the later requests find the node unmodified.
                    w.Form.NodeModified = false;

                    // The reply is an atom, and its name is read back into a 256-character buffer
                    // to compare with s5pcFile.
                    ushort device = (ushort)w.Send(messaging, msg("Lanverex52.GetDevicePath"), IntPtr.Zero, IntPtr.Zero);
                    StringBuilder sb = new StringBuilder(256);
                    Win32Class.GlobalGetAtomName(device, sb, 256);
                    Assert.Equal(w.Form.s5pcFile, sb.ToString());

                    ushort molecule = PG5Messaging.GlobalAddMolecule(w.Form.sLipFile);
                    Assert.Equal((IntPtr)12336, w.Send(messaging, msg("Lanverex52.CommandLine"), (IntPtr)molecule, IntPtr.Zero));

                    w.Answer = f => DialogResult.OK;
                    // Any dialog is answered OK; the .lip file must then hold a ConfigFile
                    // element.
                    w.Send(messaging, msg("Lanverex52.SaveIfModified"), IntPtr.Zero, IntPtr.Zero);
                    Assert.Contains("<ConfigFile", File.ReadAllText(w.Form.sLipFile));

                    // The shutdown message must leave the form hidden.
                    w.Send(w.Form, msg(CW_Global.sMESSAGE_SHUTDOWN), IntPtr.Zero, IntPtr.Zero);
                    Assert.False(w.Form.Visible);
                }
            });
        }

        [Fact]
        public void ClosingAsksToSaveAndStoresSettingsAndPlacement()
        {
            Window.Run(() =>
            {
                string sDir = Window.NewProject();
                // The ini file is named after the assembly's display name plus .ini. It is deleted
                // first, so the final assertion sees only what this closing writes.
                string sIni = Path.Combine(LanverexLib.GetLanverexPG5LocalDirectory(), typeof(MainDialogue).Assembly.GetName() + ".ini");
                File.Delete(sIni);
                using (Window w = new Window(Args(sDir)))
                {
                    // Removing Settings.econf and marking the node modified makes closing ask
                    // about generating. Answering No to every dialog must still end with the file
                    // written again and the window placement stored as a MainForm= entry.
                    File.Delete(Path.Combine(sDir, "LON", "Settings.econf"));
                    w.Form.NodeModified = true;
                    w.Answer = f => DialogResult.No;
                    w.Form.Close();
                    Assert.Contains("Generate it before closing?", string.Join("\n", w.Messages));
                }
                Assert.True(File.Exists(Path.Combine(sDir, "LON", "Settings.econf")));
                Assert.Contains("MainForm=", File.ReadAllText(sIni));
            });
        }
    }
}
