/*
 * Tests S-RIO's replies to project manager requests by handing a built Message directly to the
 * WndProc of the PG5Messaging form through reflection and reading the Result it leaves. The
 * message ids come from that form's uint fields, named per request. Strings travel as global atoms
 * or molecules made by its static helpers. The project is a copy made by CopyProject, and the test
 * runs inside WithMainWindow.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static Suite.Tests.SRIO.SRIOTests;

namespace Suite.Tests.SRIO
{
    public class CommandLineTests
    {
        /// <summary>
        /// Non-public members are included because WndProc is protected on Form.
        /// </summary>
        const BindingFlags Members = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Sends a registered message to the window of PG5Messaging as the project manager does; gives the reply.</summary>
        static long Send(Form messaging, string sMessage, IntPtr wParam, IntPtr lParam)
        {
            uint msg = (uint)messaging.GetType().GetField(sMessage, Members).GetValue(messaging);
            // Reflection passes the Message through the object array, and WndProc's updated copy
            // is written back into args[0]. So Result has to be read from the array, not from the
            // Message built here.
            object[] args = { Message.Create(messaging.Handle, (int)msg, wParam, lParam) };
            messaging.GetType().GetMethod("WndProc", Members).Invoke(messaging, args);
            return (long)((Message)args[0]).Result;
        }

        /// <summary>
        /// Calls a static helper by name with one string, keeps its ushort result, and widens it to
        /// an IntPtr for use as a message parameter.
        /// </summary>
        static IntPtr Name(Form messaging, string sMethod, string s)
        {
            return (IntPtr)(ushort)messaging.GetType().GetMethod(sMethod, Members).Invoke(null, new object[] { s });
        }

        [Fact]
        public void TheProjectManagersCommandLineRereadsAModifiedStation()
        {
            string sDir;
            string sMaster = CopyProject(out sDir);
            string sRIO1 = Path.Combine(sDir, "Proj", "RIO1", "RIO1.lanverex5pc");
            WithMainWindow(sMaster, (mainForm, program) =>
            {
                Form messaging = (Form)program.GetField("PG5Messaging").GetValue(null);
                // A .5hw file beside RIO1 gives the station a new IP address. The CommandLine
                // request then names the master with /device= and the changed station with
                // /modified=, on separate lines.
                File.WriteAllText(Path.ChangeExtension(sRIO1, ".5hw"), "[IPModule]\nIPAddress=192.168.10.21\n");
                Assert.Equal(0x3030, Send(messaging, "msgCommandLine", Name(messaging, "GlobalAddMolecule", "/device=" + sMaster + "\n/modified=" + sRIO1), IntPtr.Zero));

                ListView network = FindControl<ListView>(mainForm.Controls, "listView1");
                Assert.Equal("192.168.10.21", network.Items[0].SubItems[2].Text);
                Assert.Contains("Adds=192.168.10.21", File.ReadAllText(NetworkFile(sDir)));
                // The network file already holds the new address and nothing reports changes, so
                // handling the request wrote the file. Once IsModified is forced on, the same two
                // requests answer 1 and 2.
                Assert.Equal(0, Send(messaging, "msgAnyChangedFiles", IntPtr.Zero, IntPtr.Zero));
                Assert.Equal(1, Send(messaging, "msgIsFileEdited", IntPtr.Zero, Name(messaging, "GlobalAddAtom", NetworkFile(sDir))));
                object net = program.GetField("Network").GetValue(null);
                net.GetType().GetField("IsModified").SetValue(net, true);
                Assert.Equal(1, Send(messaging, "msgAnyChangedFiles", IntPtr.Zero, IntPtr.Zero));
                Assert.Equal(2, Send(messaging, "msgIsFileEdited", IntPtr.Zero, Name(messaging, "GlobalAddAtom", NetworkFile(sDir))));
                // Cleared so the session ends unmodified.
                net.GetType().GetField("IsModified").SetValue(net, false);
                // Only the window of the device asked about answers 1.
                Assert.Equal(1, Send(messaging, "msgIsDeviceWnd", IntPtr.Zero, Name(messaging, "GlobalAddAtom", sMaster)));
                Assert.Equal(0, Send(messaging, "msgIsDeviceWnd", IntPtr.Zero, Name(messaging, "GlobalAddAtom", sRIO1)));

                // /sym= selects the symbol in the media mapping.
                Assert.Equal(0x3030, Send(messaging, "msgCommandLine", Name(messaging, "GlobalAddMolecule", "/device=" + sMaster + "\n/sym=S.RIO.RIO1.Slot1.AnalogueOutput"), IntPtr.Zero));
                ElveRo.PG5.SRIO.TreeListView tree = FindControl<ElveRo.PG5.SRIO.TreeListView>(mainForm.Controls, "treeListView1");
                Assert.Equal("S.RIO.RIO1.Slot1.AnalogueOutput", ((ElveRo.PG5.SRIO.TreeListView.Node)tree.SelectedItems[0]).Cells[1].Text);
            });
        }
    }
}
