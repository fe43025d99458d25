namespace ElveRo.PG5.SRIO
{
	public partial class PG5Messaging
	{
		// The window messages that the main window passes to the docking client or handles.
		public const int WM_ACTIVATE = 0x0006;
		public const int WA_INACTIVE = 0;
		public const int WM_WINDOWPOSCHANGING = 0x0046;
		public const int WM_WINDOWPOSCHANGED = 0x0047;
		public const int WM_NCHITTEST = 0x0084;
		public const int WM_SYSCOMMAND = 0x0112;
		public const int WM_SIZING = 0x0214;
		public const int WM_MOVING = 0x0216;

		public const int SW_RESTORE = 9;
	}
}
