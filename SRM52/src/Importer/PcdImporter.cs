using ElveRo.PG5.SymbolDB;

namespace ElveRo.PG5.Importer
{
	/// <summary>
	/// Reads the data of the DB and TEXT symbols of a compiled program (.pcd) through the assembler
	/// library. Its stand-in keeps no DB or TEXT contents in a .pcd, so there is nothing to read.
	/// </summary>
	public class PcdImporter
	{
		public bool GetTextDBData(string p_sFile, Symbols p_Symbols, int p_iSymbol)
		{
			return false;
		}
	}
}
