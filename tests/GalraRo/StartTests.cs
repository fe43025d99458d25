using System;
using System.IO;
using System.Windows.Forms;
using ElveRo.PG5;
using GalraRo;
using Xunit;

namespace Suite.Tests.GalraRo
{
    /// <summary>Issue 12: GalraRo starts (the jobs of frmPCD3Main_Load and of closing).</summary>
    public class StartTests
    {
        [Fact]
        public void WithoutTheSetupFileItSaysSoAndCloses()
        {
            // Main's start in this process: the runner's folder holds no setup file
            using (Window w = new Window())
            {
                frmPCD3Main form = new frmPCD3Main(new string[0]);
                form.Show();
                w.Until(() => form.IsDisposed);
                Assert.True(form.IsDisposed);
                Assert.Contains("GalraRo_PG5_2_0.bnp", string.Join("|", w.Messages));
            }
        }

        [Fact]
        public void TheUserKeyCheckRefuses()
        {
            using (Window w = new Window())
            {
                Assert.False((bool)Window.Call(w.Form, "CheckUserKey"));
                w.Until(() => w.Messages.Count > 0);
                Assert.Equal(new[] { "No user key was found. The program closes." }, w.Messages.ToArray());
            }
        }

        [Fact]
        public void AProjectArgumentOpensItsTreeAndTheErrorSelectsItsObject()
        {
            string sPrj = Window.NewProject();
            using (Window w = new Window(sPrj, "cpu.xml", "/LOG", "/ERROR=\"Error:plant.bnt:12:[AI 1]:present-value - out of range\""))
            {
                TreeView tv = Window.Get<TreeView>(w.Form, "tv_Device");
                Assert.Equal("Plant [DEV 100]", tv.Nodes[0].Text);
                Assert.Equal(new[] { "Heating_Times [SC 1]", "Temp_Outside [AI 2]", "Temp_Room [AI 1]", "Valve [AO 1]" },
                    Texts(tv.Nodes[0].Nodes));
                Assert.False(Window.Get<MenuItem>(w.Form, "mi_Open").Visible);
                Assert.True(Window.Get<MenuItem>(w.Form, "mi_LogFile").Visible);
                Assert.False(frmPCD3Main.OutputLog.Disabled);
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
            File.Delete(sIni);
            using (Window w = new Window(f => DialogResult.No, sPrj))
            {
                string sUser = Path.Combine(Window.GetProperty<string>(w.Config, "LocalUserAppDataPath"), "SBACnet_UserConfig.ini");
                File.Delete(sUser);
                Window.Set(w.Form, "bPrjModified", true);
                w.Form.Close();
                Assert.True(w.Form.IsDisposed);
                Assert.Contains("Save the changes to the project?", w.Messages);
                Assert.True(File.Exists(sIni));
                Assert.True(File.Exists(sUser));
            }
        }

        static string[] Texts(System.Collections.IList items)
        {
            string[] texts = new string[items.Count];
            for (int i = 0; i < texts.Length; i++)
                texts[i] = items[i] is ListViewItem ? ((ListViewItem)items[i]).Text + "=" + ((ListViewItem)items[i]).SubItems[1].Text : ((TreeNode)items[i]).Text;
            return texts;
        }
    }
}
