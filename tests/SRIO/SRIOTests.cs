/*
 * Shared helpers for the SRIO tests, plus tests of the program's command-line modes and its main
 * window. CopyProject copies the sample data tree into a new folder and returns the manager's
 * device file. NetworkFile names the network file inside such a copy. WithMainWindow loads the
 * executable, resets and fills Program's static fields, creates the main and messaging windows,
 * and runs an action on the shown main window. It then closes both windows and clears the fields,
 * even after a failure. FindControl searches the control tree by name and type. The tests use
 * these helpers to check validation, file-saved handling, the opened views and saving.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Suite.Tests.SRIO
{
    public class SRIOTests
    {
        /// <summary>A copy of the sample project (a manager and two RIOs); gives the manager's device file.</summary>
        internal static string CopyProject(out string sDir)
        {
            sDir = Programs.NewFolder();
            string sData = Path.Combine(Programs.Bin, "data", "SRIO");
            foreach (string sFile in Directory.GetFiles(sData, "*", SearchOption.AllDirectories))
            {
                // Substring drops the data folder and its separator, keeping the relative path:
                // data/SRIO/Proj/RIO1/RIO1.5hw becomes Proj/RIO1/RIO1.5hw under sDir; the folder
                // is created first because File.Copy does not create directories.
                string sDest = Path.Combine(sDir, sFile.Substring(sData.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(sDest));
                File.Copy(sFile, sDest);
            }
            return Path.Combine(sDir, "Proj", "Master", "Master.lanverex5pc");
        }

        internal static string NetworkFile(string sDir)
        {
            return Path.Combine(sDir, "Proj", "Master", "RIO Network.saiario");
        }

        [Fact]
        public void ValidateReportsTheErrorsOfTheNetwork()
        {
            string sDir, sOut;
            string sMaster = CopyProject(out sDir);
            // The unchanged sample validates with exit code 0.
            Assert.Equal(0, Programs.Run("SRio52.exe", sDir, out sOut, "/device=" + sMaster, "/validate"));

            // Rewriting RIO2's hardware file gives it the same IP address as RIO1, so validation
            // now exits with 1 and reports the duplicate.
            File.WriteAllText(Path.Combine(sDir, "Proj", "RIO2", "RIO2.5hw"), "[IPModule]\nIPAddress=192.168.10.11\n");
            Assert.Equal(1, Programs.Run("SRio52.exe", sDir, out sOut, "/device=" + sMaster, "/validate"));
            Assert.Contains("RIO Error ER_0008: RIO2: Duplicate IP address: 192.168.10.11", sOut);
        }

        [Fact]
        public void FileSavedReadsTheNetworkWithoutAWindow()
        {
            string sDir, sOut;
            string sMaster = CopyProject(out sDir);
            string sRIO1 = Path.Combine(sDir, "Proj", "RIO1", "RIO1.lanverex5pc");
            // The network file is removed before /filesaved; the run must still succeed and print
            // nothing.
            File.Delete(NetworkFile(sDir));
            Assert.Equal(0, Programs.Run("SRio52.exe", sDir, out sOut, "/device=" + sMaster, "/filesaved=" + sRIO1));
            // The locale-modifiers warning line is removed first, so only other output makes the
            // check fail.
            Assert.Equal("", sOut.Replace("Could not set X locale modifiers\n", ""));
        }

        /// <summary>Opens the main window as Program.Main does, runs the action on it, then closes it.</summary>
        internal static void WithMainWindow(string sMaster, Action<Form, Type> action)
        {
            Assembly srio = Assembly.LoadFrom(Path.Combine(Programs.Bin, "SRio52.exe"));
            // Types are looked up by name in the loaded assembly, and their static fields are set
            // by reflection.
            Type program = srio.GetType("ElveRo.PG5.SRIO.Program");
            Type mainFormType = srio.GetType("ElveRo.PG5.SRIO.MainForm");
            // These statics outlive a test, so the master path is cleared and a fresh Network is
            // set before each window opens.
            program.GetField("sMasterPath").SetValue(null, null);
            program.GetField("Network").SetValue(null, Activator.CreateInstance(srio.GetType("ElveRo.PG5.SRIO.Network")));
            Form mainForm = (Form)Activator.CreateInstance(mainFormType, new object[] { new string[] { "/device=" + sMaster } });
            program.GetField("MainForm").SetValue(null, mainForm);
            // The messaging window gets the main form and a window name, and is stored in
            // Program.PG5Messaging where the tests and the program read it.
            Form messaging = (Form)Activator.CreateInstance(srio.GetType("ElveRo.PG5.SRIO.PG5Messaging"), mainForm, "Lanverex52:RioConfiguratorWnd");
            program.GetField("PG5Messaging").SetValue(null, messaging);
            try
            {
                mainForm.Show();
                // DoEvents processes the messages queued by Show, so the window's start-up work is
                // done before the action runs.
                Application.DoEvents();
                action(mainForm, program);
            }
            finally
            {
                // Cleanup runs in finally: both windows are closed or disposed and the static
                // references cleared, even if the action throws.
                mainForm.Close();
                mainForm.Dispose();
                messaging.Dispose();
                program.GetField("MainForm").SetValue(null, null);
                program.GetField("PG5Messaging").SetValue(null, null);
            }
        }

        [Fact]
        public void OpensOnTheDeviceAndShowsItsNetwork()
        {
            string sDir;
            string sMaster = CopyProject(out sDir);
            WithMainWindow(sMaster, (mainForm, program) =>
            {
                Assert.Contains("Master", mainForm.Text);
                ListView network = FindControl<ListView>(mainForm.Controls, "listView1");
                Assert.Equal(2, network.Items.Count);
                // Column 1 of the network list holds the station name and column 2 its IP address.
                Assert.Equal("RIO1", network.Items[0].SubItems[1].Text);
                Assert.Equal("192.168.10.12", network.Items[1].SubItems[2].Text);
                ListView mapping = FindControl<ListView>(mainForm.Controls, "treeListView1");
                string sRows = "";
                foreach (ListViewItem item in mapping.Items)
                    sRows += item.GetType().GetProperty("Text", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).GetValue(item) + "|";
                // A station row is followed by its slots, and then by the next station.
                Assert.Contains("RIO1, PCD3.T665, Hall inputs|Slot 0, 8 digital inputs|Slot 1, 4 analogue outputs|RIO2", sRows);
            });
        }

        [Fact]
        public void SaveWritesTheNetworkAsTheViewsShowIt()
        {
            string sDir;
            string sMaster = CopyProject(out sDir);
            WithMainWindow(sMaster, (mainForm, program) =>
            {
                object network = program.GetField("Network").GetValue(null);
                // IsModified is set so DoSave has changes to write; DoSave(true) must report
                // success.
                network.GetType().GetField("IsModified").SetValue(network, true);
                Assert.True((bool)mainForm.GetType().GetMethod("DoSave").Invoke(mainForm, new object[] { true }));
            });
            // Carriage returns are removed so the expected texts, written with \n, match whatever
            // line endings the file uses.
            string sNet = File.ReadAllText(NetworkFile(sDir)).Replace("\r", "");
            Assert.Contains("[Stn0:Module1]\nModuleDesc=4 analogue outputs\nModuleID=PCD3W400", sNet);
            Assert.Contains("[Stn1]\nName=RIO2", sNet);
        }

        internal static T FindControl<T>(Control.ControlCollection controls, string sName) where T : Control
        {
            foreach (Control c in controls)
            {
                // Each control is tested before its children, so the search is depth first and
                // returns the first match in tree order, or null when there is none.
                if (c.Name == sName && c is T)
                    return (T)c;
                T found = FindControl<T>(c.Controls, sName);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
