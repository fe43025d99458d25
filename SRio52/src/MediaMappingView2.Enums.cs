using System;

namespace ElveRo.PG5.SRIO
{
	public partial class MediaMappingView2
	{
		/// <summary>The cells of a row: the button cell, then one per column.</summary>
		public enum ColNum
		{
			Button = 0,
			MasterSymbol,
			MasterType,
			MasterAdds,
			MasterComment,
			TransferRate,
			Direction,
			SlaveSymbol,
			SlaveType,
			SlaveAdds,
			SlaveComment
		}

		/// <summary>How far a station's rows were expanded: not, its modules, or its symbols too.</summary>
		protected enum Expanded { None, Station, Module }

		/// <summary>The clipboard formats of marked symbols: tab-separated rows, names, or the internal format.</summary>
		protected enum ClipFormat { Tabbed, Names, PG5Internal }

		protected partial class SRIOClipboardData
		{
			public enum DataType { Unknown, MasterSymbols, SlaveSymbols, Comments, MasterAddress, SlaveAddress, DataTransferArrays }
		}
	}
}
