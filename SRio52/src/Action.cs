namespace ElveRo.PG5.SRIO
{
	/// <summary>
	/// An edit that can be undone and redone: its command, its parameters and what the undo
	/// needs (the data before, and the row and cell to select again).
	/// </summary>
	public class Action
	{
		public enum Commands
		{
			ChangeTransferRate, ChangeTransferRates, DeleteBaseAddress, DeleteDataTransferArray, DeleteStations,
			DeleteSymbols, EditBaseAddress, EditComment, EditDataTransferArray, EditDiagFlagAddress, EditSymbol,
			EditTagNames, FindAndReplace, FindAndReplaceAll, ModifyStation, ModifyTransferRates, NewDataTransferArray,
			NewStation, PasteBaseAddress, PasteComments, PasteDataTransferArray, PasteStation, PasteSymbols,
			RenameMasterSymbols, RenameSlaveSymbols, RenumberIDs, RenumberIPAddresses, RenumberMasterAddresses,
			RenumberSlaveAddresses, TransferDisable
		}

		public Commands Command;
		public object Param1, Param2, Param3, Param4, Param5;
		public object UndoData;
		public MediaMappingView2.TagData UndoNodeTagData;
		public int UndoCellIndex;
	}
}
