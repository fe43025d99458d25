using System.Drawing.Printing;
using System.Windows.Forms;
using ElveRo.PG5.HelpManagement;

namespace ElveRo.PG5.Printing
{
	/// <summary>The printing of a program: print, preview and setup, through its print engine.</summary>
	public class PrintManager
	{
		protected PrintEngine printEngine = new PrintEngine();
		public HelpManager HelpManager;

		protected PrintInfo PrintInfo
		{
			get { return printEngine.PrintInfo; }
		}

		public virtual void PrintSetup()
		{
		}

		/// <summary>Puts the program's document into the body of the print engine.</summary>
		public virtual void SetupBodyText()
		{
		}

		public virtual void ShowPrintPreview(Form parentForm)
		{
			PrintPreview(parentForm, new PrintPreviewFormSettings());
		}

		/// <summary>Builds the body and sends it to the printer chosen in the print dialog.</summary>
		public virtual void Print()
		{
			if (!printEngine.PrinterInstalled(true))
				return;
			SetupBodyText();
			PrintDialog dlg = new PrintDialog();
			dlg.Document = printEngine.Document;
			dlg.UseEXDialog = true;
			if (dlg.ShowDialog() == DialogResult.OK)
				printEngine.Document.Print();
		}

		/// <summary>Shows the pages in a print preview window placed as the settings say, and keeps its place in them.</summary>
		protected void PrintPreview(Form parentForm, PrintPreviewFormSettings settings)
		{
			// Mono's preview leaves its own print controller on the document: the next preview or print would go to it.
			PrintController printController = printEngine.Document.PrintController;
			using (PrintPreviewDialog dlg = new PrintPreviewDialog())
			{
				dlg.Document = printEngine.Document;
				dlg.StartPosition = FormStartPosition.Manual;
				dlg.Bounds = settings.Bounds;
				if (settings.Maximized)
					dlg.WindowState = FormWindowState.Maximized;
				dlg.ShowDialog(parentForm);
				settings.Maximized = dlg.WindowState == FormWindowState.Maximized;
				if (!settings.Maximized)
					settings.Bounds = dlg.Bounds;
			}
			printEngine.Document.PrintController = printController;
		}
	}
}
