using System;
using System.Text;

namespace ElveRo.PG5.DBBuilder
{
	/// <summary>
	/// Builds the assembler source of a DBx, one value a line with its comment: BYTE, WORD and
	/// DWORD values, null-ended strings (STRING) and the 4-byte address of a symbol (SYMBOL).
	/// </summary>
	public class DBSourceBuilder
	{
		public enum DBRecordType
		{
			DBxHeader = 0,
			Version = 1,
			MasterConfig = 2,
			SlaveConfig = 3,
			DiagTransfert = 6
		}

		public enum DBxType
		{
			EtherMasterConfig = 0
		}

		public enum DBxReserved
		{
			DBxReserved = 0
		}

		public enum DBTransferType
		{
			IOWriteWord = 138
		}

		private readonly StringBuilder _sb = new StringBuilder();
		private readonly ushort _usDBNumber;
		private readonly bool _bDeclaration;

		/// <summary>The values only, to be put into a DBX declaration by the caller.</summary>
		public DBSourceBuilder()
		{
		}

		/// <summary>With bDeclaration, GetDb() gives the whole "DBX n" ... "EDBX" declaration.</summary>
		public DBSourceBuilder(ushort usDBNumber, bool bDeclaration)
		{
			_usDBNumber = usDBNumber;
			_bDeclaration = bDeclaration;
		}

		public void AddComment(string sComment)
		{
			_sb.Append(sComment.Length == 0 ? "\r\n" : "; " + sComment + "\r\n");
		}

		public void AddByte(byte byValue, string sComment)
		{
			AddLine("BYTE", byValue.ToString(), sComment);
		}

		public void AddWord(ushort usValue, string sComment)
		{
			AddLine("WORD", usValue.ToString(), sComment);
		}

		public void AddDWord(uint uiValue, string sComment)
		{
			AddLine("DWORD", uiValue.ToString(), sComment);
		}

		public void AddString(string sValue)
		{
			AddString(sValue, null);
		}

		public void AddString(string sValue, string sComment)
		{
			AddLine("STRING", "\"" + sValue + "\"", sComment);
		}

		public void AddSymbol(string sSymbol, string sComment)
		{
			AddLine("SYMBOL", sSymbol, sComment);
		}

		private void AddLine(string sKind, string sValue, string sComment)
		{
			_sb.Append('\t').Append(sKind).Append('\t').Append(sValue);
			if (!string.IsNullOrEmpty(sComment))
				_sb.Append("\t\t; ").Append(sComment);
			_sb.Append("\r\n");
		}

		public string GetDb()
		{
			if (!_bDeclaration)
				return _sb.ToString();
			return string.Format("DBX {0}\r\n\r\n{1}EDBX\r\n", _usDBNumber, _sb);
		}
	}
}
