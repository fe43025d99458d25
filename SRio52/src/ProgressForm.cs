using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>The progress of a long command over several RIOs, with a Cancel button.</summary>
	public class ProgressForm : Form
	{
		readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Top };
		readonly Label label = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft };
		bool bCancelled;

		public ProgressForm(Form owner)
		{
			Owner = owner;
			Button cancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom };
			cancel.Click += (s, e) => bCancelled = true;
			Controls.Add(progressBar);
			Controls.Add(label);
			Controls.Add(cancel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 80);
		}

		public string Title
		{
			get { return Text; }
			set { Text = value; }
		}

		public int Maximum
		{
			get { return progressBar.Maximum; }
			set { progressBar.Maximum = value; }
		}

		/// <summary>The item being worked on.</summary>
		public string Text2
		{
			get { return label.Text; }
			set { label.Text = value; }
		}

		/// <summary>Shows the progress (the form on first use); false once Cancel was pressed.</summary>
		public bool DoProgress(int value)
		{
			if (!Visible)
				Show(Owner);
			progressBar.Value = Math.Min(value, progressBar.Maximum);
			Application.DoEvents();
			return !bCancelled;
		}

		/// <summary>Keeps the form up for the given time (ms), so that its last text can be read.</summary>
		public void Wait(int milliseconds)
		{
			progressBar.Value = progressBar.Maximum;
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			while (watch.ElapsedMilliseconds < milliseconds)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
		}
	}
}
