/*
 * Tests how GalraRo starts and closes. One test runs the exe under Mono as a separate process and
 * looks for its error window with xwininfo. The others build frmPCD3Main in this process through
 * Window and check what happens with no setup file, with a project argument, with no project and
 * on closing. The last hands a command line to the hidden message form as a copy-data message.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ElveRo.PG5;
using GalraRo;
using Xunit;

namespace Suite.Tests.GalraRo
{
    /// <summary>GalraRo starts (the jobs of frmPCD3Main_Load and of closing).</summary>
    public class StartTests
    {
        [Fact]
        public void TheReadmeStartCopiesThePresetsAndShowsTheUserKeyRefusal()
        {
            // the program's shared folder of presets (CommonAppDataPath), filled from its Preset folder when missing
            string sPresets = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GalraRo", "GalraRo", "Preset");
            // The folder is deleted so that the start has to copy the presets again.
            if (Directory.Exists(sPresets))
                Directory.Delete(sPresets, true);
            // the exe under Mono, as the README starts it; its message box ("Error") is looked for on the display
            System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("mono", "\"" + Path.Combine(Programs.Bin, "GalraRo.exe") + "\"");
            psi.UseShellExecute = false;
            // A fresh working folder, so no files from other runs are present.
            psi.WorkingDirectory = Programs.NewFolder();
            // MONO_IOMAP=all lets Mono match Windows-style paths regardless of case and
            // separators.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(psi))
            {
                try
                {
                    string sWindows = "";
                    // Polls up to 100 times every 200 ms, about 20 seconds, listing the display's
                    // windows until one titled "Error" shows.
                    for (int i = 0; i < 100 && !sWindows.Contains("\"Error\""); i++)
                    {
                        System.Threading.Thread.Sleep(200);
                        System.Diagnostics.ProcessStartInfo x = new System.Diagnostics.ProcessStartInfo("xwininfo", "-root -tree");
                        x.UseShellExecute = false;
                        x.RedirectStandardOutput = true;
                        using (System.Diagnostics.Process xw = System.Diagnostics.Process.Start(x))
                            sWindows = xw.StandardOutput.ReadToEnd();
                    }
                    Assert.Contains("\"Error\"", sWindows);
                    Assert.False(p.HasExited);   // waiting on the refusal's OK
                    Assert.True(File.Exists(Path.Combine(sPresets, "AI_Temperature.bnv")));
                }
                finally
                {
                    // Kills the process in finally, so a failed check leaves nothing running.
                    if (!p.HasExited)
                        p.Kill();
                }
            }
        }

        [Fact]
        public void WithoutTheSetupFileItSaysSoAndCloses()
        {
            // Main's start in this process: the runner's folder holds no setup file
            using (Window w = new Window())
            {
                // No arguments; without a setup file the form shows a message and disposes itself,
                // which Until waits for.
                frmPCD3Main form = new frmPCD3Main(new string[0]);
                form.Show();
                w.Until(() => form.IsDisposed);
                Assert.True(form.IsDisposed);
                // The message names the setup file it expected.
                Assert.Contains("GalraRo_PG5_2_0.bnp", string.Join("|", w.Messages));
            }
        }

        [Fact]
        public void AProjectArgumentOpensItsTreeAndTheErrorSelectsItsObject()
        {
            string sPrj = Window.NewProject();
            // The error argument keeps its own quotes, as it would on a command line.
            using (Window w = new Window(sPrj, "cpu.xml", "/LOG", "/ERROR=\"Error:plant.bnt:12:[AI 1]:present-value - out of range\""))
            {
                TreeView tv = Window.Get<TreeView>(w.Form, "tv_Device");
                Assert.Equal("Plant [DEV 100]", tv.Nodes[0].Text);
                Assert.Equal(new[] { "Heating_Times [SC 1]", "Temp_Outside [AI 2]", "Temp_Room [AI 1]", "Valve [AO 1]" },
                    Texts(tv.Nodes[0].Nodes));
                // With a project argument the Open menu is hidden, the log menu is shown and the
                // log is enabled.
                Assert.False(Window.Get<MenuItem>(w.Form, "mi_Open").Visible);
                Assert.True(Window.Get<MenuItem>(w.Form, "mi_LogFile").Visible);
                Assert.False(frmPCD3Main.OutputLog.Disabled);
                // The error's [AI 1] selects Temp_Room, and its properties are listed.
                Assert.Equal("Temp_Room [AI 1]", tv.SelectedNode.Text);
                Assert.StartsWith("Error", Window.Get<StatusBarPanel>(w.Form, "sb_Info").Text);
                ListView props = Window.Get<ListView>(w.Form, "lv_Properties");
                Assert.Contains(Texts(props.Items), s => s.StartsWith("present-value=21.5"));
            }
        }

        [Fact]
        public void WithoutAProjectTheNewDeviceDialogOpens()
        {
            string sDialog = null;
            // Records only the first dialog's type and cancels every dialog.
            using (Window w = new Window(f => { sDialog = sDialog ?? f.GetType().Name; return DialogResult.Cancel; }))
            {
                w.Until(() => sDialog != null);
                Assert.Equal("frmNewDevice", sDialog);
                Assert.True(Window.Get<MenuItem>(w.Form, "mi_Open").Visible);
            }
        }

        [Fact]
        public void ClosingAsksToSaveAndWritesTheSettings()
        {
            string sPrj = Window.NewProject();
            string sIni = Path.Combine(LanverexLib.GetLanverexPG5LocalDirectory(), "GalraRo.ini");
            // The settings file is deleted so that its existence after closing proves that closing
            // wrote it.
            File.Delete(sIni);
            // No answers the save question, so the project is not written.
            using (Window w = new Window(f => DialogResult.No, sPrj))
            {
                string sUser = Path.Combine(Window.GetProperty<string>(w.Config, "LocalUserAppDataPath"), "SBACnet_UserConfig.ini");
                File.Delete(sUser);
                // The modified flag is set so that closing asks to save.
                Window.Set(w.Form, "bPrjModified", true);
                w.Form.Close();
                Assert.True(w.Form.IsDisposed);
                Assert.Contains("Save the changes to the project?", w.Messages);
                Assert.True(File.Exists(sIni));
                Assert.True(File.Exists(sUser));
            }
        }

        [Fact]
        public void ACommandLineHandedToTheMessageWindowOpensItsProject()
        {
            string sPrj = Window.NewProject();
            // The project folder is moved to a name with a space, so the quoted path in the
            // command line is tested.
            string sDir = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(sPrj)), "My Plant");
            Directory.Move(Path.GetDirectoryName(sPrj), sDir);
            sPrj = Path.Combine(sDir, "plant.bnt");
            using (Window w = new Window(f => DialogResult.None, Window.NewProject()))
            {
                // as the project manager hands on a second start: WM_COPYDATA, kind 1, the command line
                string sLine = "\"" + sPrj + "\" \"cpu.xml\" /ERROR=\"Error:plant.bnt:9:[AO 1]:present-value - too big\"";
                // The line is sent as UTF-16 with a terminating NUL, and cbData counts its bytes,
                // the NUL included.
                byte[] data = System.Text.Encoding.Unicode.GetBytes(sLine + '\0');
                // Pinned so that the address put into lpData stays valid while the message is
                // handled.
                var h = System.Runtime.InteropServices.GCHandle.Alloc(data, System.Runtime.InteropServices.GCHandleType.Pinned);
                var cds = new ElveRo.PG5.CommunicationWithSPM.COPYDATASTRUCT { dwData = (UIntPtr)1, cbData = (uint)data.Length, lpData = h.AddrOfPinnedObject() };
                IntPtr p = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(cds));
                System.Runtime.InteropServices.Marshal.StructureToPtr(cds, p, false);
                Form mess = Window.Get<Form>(w.Form, "_mess");
                // lParam points at the unmanaged copy of the structure; WndProc is protected, so
                // it is invoked through reflection.
                object[] m = { Message.Create(mess.Handle, 0x4a, IntPtr.Zero, p) };
                typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(mess, m);
                // The memory can be freed here because WndProc handled the message before
                // returning.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(p);
                h.Free();
                Assert.Equal(sPrj, Window.GetProperty<string>(w.Config, "sPrjFile"));
                Assert.Equal("cpu.xml", Window.GetProperty<string>(w.Config, "sCPUPath"));
                Assert.Equal("Valve [AO 1]", Window.Get<TreeView>(w.Form, "tv_Device").SelectedNode.Text);
            }
        }

        /// <summary>
        /// A ListViewItem gives "text=first sub-item"; any other item is cast to TreeNode, so other
        /// types throw.
        /// </summary>
        static string[] Texts(System.Collections.IList items)
        {
            string[] texts = new string[items.Count];
            for (int i = 0; i < texts.Length; i++)
                texts[i] = items[i] is ListViewItem ? ((ListViewItem)items[i]).Text + "=" + ((ListViewItem)items[i]).SubItems[1].Text : ((TreeNode)items[i]).Text;
            return texts;
        }
    }
}
