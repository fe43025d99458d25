/*
 * Checks that the view menu items show and hide the network view, media mapping view and message
 * window, and that barItem28 changes the toolbar's style. It also checks that accepting the
 * network properties dialog with broadcast chosen sets the network's Broadcast flag and marks it
 * modified. Every member is reached by reflection through the local Field helper, and the dialog
 * is answered by a timer polling the open forms while the menu command shows it.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static Suite.Tests.SRIO.SRIOTests;

namespace Suite.Tests.SRIO
{
    public class ViewTests
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static object Field(object o, string sName)
        {
            // Looks up instance fields of any visibility on the runtime type; GetField returns
            // null for an unknown name, and GetValue then throws.
            return o.GetType().GetField(sName, Members).GetValue(o);
        }

        static void Click(Form mainForm, string sItem)
        {
            object item = Field(mainForm, sItem);
            item.GetType().GetMethod("PerformClick").Invoke(item, null);
        }

        static bool Visible(Form mainForm, string sView)
        {
            return ((Control)Field(mainForm, sView)).Visible;
        }

        [Fact]
        public void TheViewMenuTogglesTheViewsAndToolbarAndNetworkPropertiesSetBroadcast()
        {
            string sDir;
            string sMaster = CopyProject(out sDir);
            WithMainWindow(sMaster, (mainForm, program) =>
            {
                foreach (string[] item in new[] { new[] { "barItem26", "networkView1" }, new[] { "barItem27", "mediaMappingView2" }, new[] { "barItem29", "messageWindow1" } })
                {
                    // Each item is clicked twice, so every view ends in the state it started in.
                    bool bShown = Visible(mainForm, item[1]);
                    Click(mainForm, item[0]);
                    Assert.Equal(!bShown, Visible(mainForm, item[1]));
                    Click(mainForm, item[0]);
                    Assert.Equal(bShown, Visible(mainForm, item[1]));
                }
                object toolbar = Field(mainForm, "bar2");
                Click(mainForm, "barItem28");
                // After one click of barItem28 the text of BarStyle no longer contains Visible.
                Assert.DoesNotContain("Visible", toolbar.GetType().GetProperty("BarStyle").GetValue(toolbar).ToString());

                object network = program.GetField("Network").GetValue(null);
                Assert.False((bool)network.GetType().GetProperty("Broadcast").GetValue(network));
                // The timer ticks through the UI thread's message loop while barItem17's dialog is
                // up, picks broadcast and presses the accept button; it is disposed first so it
                // answers once.
                Timer timer = new Timer { Interval = 20 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms)
                        if (form.GetType().Name == "NetworkPropertiesForm" && form.Visible)
                        {
                            timer.Dispose();
                            ((RadioButton)Field(form, "radioBroadcast")).Checked = true;
                            form.AcceptButton.PerformClick();
                            return;
                        }
                };
                timer.Start();
                Click(mainForm, "barItem17");
                Assert.True((bool)network.GetType().GetProperty("Broadcast").GetValue(network));
                Assert.True((bool)network.GetType().GetField("IsModified").GetValue(network));
                // IsModified is cleared after the check, leaving the network unmodified.
                network.GetType().GetField("IsModified").SetValue(network, false);
            });
        }
    }
}
