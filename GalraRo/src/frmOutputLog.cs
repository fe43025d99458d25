/*
 * Keeps a read-only, monospaced rich text log that callers append to in chosen colours; its
 * content survives the user closing the window, because that close is turned into hiding.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace GalraRo
{
    /// <summary>
    /// The output log: the program's messages in colour, kept while logging is on (/LOG). Closing
    /// the window only hides it.
    /// </summary>
    public class frmOutputLog : Form
    {
        private RichTextBox rtb_Log;

        /// <summary>While set (the default), messages are not kept.</summary>
        public bool Disabled = true;

        public frmOutputLog()
        {
            rtb_Log = new RichTextBox();
            rtb_Log.Dock = DockStyle.Fill;
            rtb_Log.ReadOnly = true;
            rtb_Log.Font = new Font(FontFamily.GenericMonospace, 9);
            Controls.Add(rtb_Log);
            Text = "Output log";
            Size = new Size(600, 300);
            ShowInTaskbar = false;
            FormClosing += delegate(object sender, FormClosingEventArgs e)
            {
                // Only a close by the user is cancelled; other close reasons, such as the
                // application exiting, let the form close normally.
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    Hide();
                }
            };
        }

        public string LogText
        {
            get { return rtb_Log.Text; }
        }

        public void Add(string sText)
        {
            Add(sText, SystemColors.WindowText);
        }

        public void Add(string sText, Color color)
        {
            if (Disabled)
                return;
            // The caret moves to the end and the colour is set before appending, so the new text
            // takes that colour without recolouring earlier text.
            rtb_Log.SelectionStart = rtb_Log.TextLength;
            rtb_Log.SelectionColor = color;
            rtb_Log.AppendText(sText);
        }

        public void AddLines(IEnumerable lines, Color color)
        {
            // Each item gets a trailing "\n", and a null item adds an empty line.
            foreach (object line in lines)
                Add(line + "\n", color);
        }
    }
}
