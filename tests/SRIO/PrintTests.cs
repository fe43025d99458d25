/*
 * Tests the main window's printing by driving its print engine through reflection and drawing the
 * pages onto bitmaps. Field reads private fields anywhere in an object's class chain, and Invoke
 * calls non-public methods by name. Preview uses both to set up the body text, raise the
 * document's begin-print and print-page handlers, and collect the texts of the body's tabbed-text
 * primitives. One test checks the network rows, the symbols and the page count of a full print.
 * The other turns sections off in the specific print settings and picks a single RIO. Both dispose
 * the page bitmaps they get back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;
using ElveRo.PG5.Printing;
using ElveRo.PG5.SRIO.Printing;
using Xunit;
using static Suite.Tests.SRIO.SRIOTests;

namespace Suite.Tests.SRIO
{
    public class PrintTests
    {
        /// <summary>
        /// NonPublic lets the lookups reach private fields and protected handlers such as
        /// OnPrintPage; with Instance and no Static, static members are never searched.
        /// </summary>
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static object Field(object o, string sName)
        {
            // GetField does not return private fields that a base class declares, so the loop
            // climbs BaseType until null and the most derived declaration wins; if no type in the
            // chain has the name, MissingFieldException is thrown.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(sName, Members);
                if (field != null)
                    return field.GetValue(o);
            }
            throw new MissingFieldException(sName);
        }

        /// <summary>
        /// Builds the main window's print body and prints it page by page onto letter-sized images with the
        /// settings' margins, as a preview does (Mono's preview and page settings want an installed
        /// printer, which a test machine has not); gives the pages and the texts that they drew.
        /// </summary>
        static List<Bitmap> Preview(Form mainForm, List<string> drawn)
        {
            object manager = Field(mainForm, "PrintManager");
            // SetupBodyText runs before the engine is read so the body holds primitives built from
            // the current settings; the second test depends on this when it changes settings
            // between previews.
            manager.GetType().GetMethod("SetupBodyText").Invoke(manager, null);
            PrintEngine engine = (PrintEngine)Field(manager, "printEngine");
            // Begin-print is raised once, before any page, as a print controller would do.
            Invoke(engine.Document, "OnBeginPrint", new PrintEventArgs());
            List<Bitmap> pages = new List<Bitmap>();
            PrintPageEventArgs e;
            do
            {
                Bitmap page = new Bitmap(850, 1100);
                pages.Add(page);
                using (Graphics g = Graphics.FromImage(page))
                {
                    g.Clear(Color.White);
                    // The margin rectangle leaves 40 pixels on every side: 40 + 770 = 810 of 850
                    // wide, and 40 + 1020 = 1060 of 1100 high.
                    e = new PrintPageEventArgs(g, new Rectangle(40, 40, 770, 1020), new Rectangle(0, 0, 850, 1100), null);
                    Invoke(engine.Document, "OnPrintPage", e);
                }
            } while (e.HasMorePages && pages.Count < 100);
            // Texts come from the body's primitives after all pages are printed, not from the
            // bitmaps; only tabbed-text primitives add their private sPrintText, in the body's
            // order, appended to the caller's list.
            foreach (IPrintPrimitive primitive in engine.Body.Primitives)
                if (primitive is PrintPrimitiveTabbedText)
                    drawn.Add((string)Field(primitive, "sPrintText"));
            return pages;
        }

        static void Invoke(object o, string sMethod, params object[] args)
        {
            // GetMethod matches by name alone, so the name must denote a single method under these
            // flags, or AmbiguousMatchException is thrown.
            o.GetType().GetMethod(sMethod, Members).Invoke(o, args);
        }

        [Fact]
        public void PreviewDrawsTheNetworkOnItsPages()
        {
            string sDir;
            WithMainWindow(CopyProject(out sDir), (mainForm, program) =>
            {
                List<string> drawn = new List<string>();
                List<Bitmap> pages = Preview(mainForm, drawn);
                try
                {
                    // Station rows of the network summary end with a newline and symbol lines do
                    // not, so each is matched as a primitive's whole text.
                    Assert.Contains("RIO1\t192.168.10.11\tPCD3.T665\tYes\tYes\t0\t2\t1024\n", drawn);
                    Assert.Contains("RIO2\t192.168.10.12\tPCD3.T665\tNo\tYes\t1\t3\t1028\n", drawn);
                    Assert.Contains("RIO.RIO2.Lamp07\tF\t2031\t;Output 7", drawn);
                    // RIO1's own symbols end the document, on the second page.
                    Assert.Equal("Out3\tR\t3\t;Output 3", drawn[drawn.Count - 1]);
                    Assert.Equal(2, pages.Count);
                }
                finally
                {
                    // Disposing in finally frees the bitmaps even when an assertion fails.
                    foreach (Bitmap page in pages)
                        page.Dispose();
                }
            });
        }

        [Fact]
        public void PrintSettingsChooseTheSectionsAndTheRIO()
        {
            string sDir;
            WithMainWindow(CopyProject(out sDir), (mainForm, program) =>
            {
                SpecificPrintSettings settings = (SpecificPrintSettings)Field(Field(mainForm, "PrintManager"), "SpecificPrintSettings");
                // With these four sections off, the first text printed is a symbol of RIO1 and 14
                // texts are printed in all.
                settings.NetworkSummary = settings.MasterDiagnosticFlags = settings.MasterSymbols = settings.DataTransferSummary = false;
                settings.sRIOName = "RIO1";
                List<string> drawn = new List<string>();
                foreach (Bitmap page in Preview(mainForm, drawn))
                    page.Dispose();
                Assert.Equal("S.IO.Slot0.DigitalInput\tF [8]\t0\t;Base address", drawn[0]);
                Assert.Equal(14, drawn.Count);

                // RIO2 has no program: nothing of it is printed.
                settings.sRIOName = "RIO2";
                // Preview appends to the list, so it is cleared before the second run.
                drawn.Clear();
                foreach (Bitmap page in Preview(mainForm, drawn))
                    page.Dispose();
                Assert.Empty(drawn);
            });
        }
    }
}
