using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using ElveRo.PG5.SymbolDB;
using ElveRo.PG5.DBInterface;

namespace ElveRo.PG5.Importer
{

	/// <summary>
	/// Handle export and import visi+ RXP file.
	/// </summary>
	public class RxpImporter:ISymbolDBHandler
	{
		private const string sHeader = "SYMBOL;MEDIA;ADDRESS;COMMENT;SCOPE;TAGS";
		private const string sField = "{FullName};{Type};{Expression};{Comment};{ScopeID};{Tags}";

		private const string sOldHeader = "SYMBOL;MEDIA;ADDRESS;COMMENT;SCOPE";

		private ArrayList FErrors = new ArrayList();
		private int m_optionFlag = 0;

		#region ISymbolDBHandler Members

		/// <summary>
		/// Extension of imported/exported files
		/// </summary>
		public string Extension
		{
			// Returned with the wildcard, in the form a file dialog filter expects.
			get { return "*.rxp"; }
		}

		/// <summary>
		/// Description of ihandler 
		/// </summary>
		public string Description
		{
			get { return "Visi+ Symbol Files"; }
		}

		/// <summary>
		/// Indicates if handler can export data to a Symbol file
		/// </summary>
		public bool IsExportable
		{
			get { return true; }
		}

		public int OptionFlag
		{
			get { return m_optionFlag; }
			set { m_optionFlag = value; }
		}

		/// <summary>
		/// Return number of errors
		/// </summary>
		/// <returns></returns>
		public int GetErrorCount()
		{
			return FErrors.Count;
		}

		/// <summary>
		/// Gets the complete information for a given error.
		/// </summary>
		/// <param name="index">index to the error in the list</param>
		/// <param name="st">Return value where message is written to</param>
		/// <returns></returns>
		public bool GetErrorMessage(int index, ref StErrorMessage st)
		{
			if (FErrors.Count > index)
			{
				st = (StErrorMessage)FErrors[index];
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Clears the error queue
		/// </summary>
		public void ClearErrors()
		{
			FErrors.Clear();
		}

		/// <summary>
		/// Adds an error to the queue
		/// </summary>
		/// <param name="eType"></param>
		/// <param name="sDesc"></param>
		private void AddError(eErrorType eType, string sDesc, string module, int pos)
		{
			StErrorMessage st = new StErrorMessage();
			st.ErrorID = (int)eType;
			// Every entry is recorded as info, whatever eType is. eType survives only as ErrorID.
			st.type = eMsgType.Message;
			st.Description = sDesc;
			st.Module = module;
			st.Source = pos.ToString();
			FErrors.Add(st);
		}

		/// <summary>
		/// Opens file contents and copies it into the Symbol DataBase
		/// </summary>
		/// <param name="sFile"></param>
		/// <param name="db"></param>
		/// <returns></returns>
		public bool OpenFile(string sFile, SymbolDataBase db)
		{
			bool _ret = true;
			if (File.Exists(sFile))
			{
				int nCol = 0;

				// Suppresses modify events for the bulk insert. Every path through this branch
				// re-enables them at line 249, including a failed read.
				db.DisableModifyEvent = true;
				ArrayList list = new ArrayList();
				// read all lines in the file
				try
				{
					// Uses the system ANSI code page unless a byte-order mark says otherwise,
					// because the save methods also write with Encoding.Default.
					using (TextReader tr = new StreamReader(sFile, Encoding.Default, true, 8192))
					{
						string s;
						while ( (s=tr.ReadLine()) != null )
							list.Add(s);
					}
				}
				catch(System.Exception e)
				{
					AddError(eErrorType.FileError, e.Message, sFile, 0);
					// After a read failure the list is emptied, so no partial file content reaches
					// the database.
					list.Clear();
					_ret = false;
				}

				if (list.Count > 0)
				{
					// check if there is a header in the first line
					int scopepos = 4;
					string[] tempheader = list[0].ToString().Split(';');
					// A first line with 4 to 6 fields is treated as a candidate header. Only that
					// header, if it is accepted, decides the column count and the position of the
					// scope column.
					if (tempheader.Length > 3 && tempheader.Length < 7)
					{
						// The second line is passed in as a sample row. The header is accepted
						// only if that row has the same field count and parses.
						if (list.Count < 2 || SetAndCheckSymbolParser(list[0].ToString(), list[1].ToString(), sFile, db, out scopepos))
						{
							// remove header
							list.RemoveAt(0);
							nCol = tempheader.Length;
						}
					}
					else
					{
						// This path runs for any first line without 4 to 6 fields. The first line
						// is still dropped, and the rest is read as the five-column layout with
						// the scope in column 4.
						db.SetSymbolParser("{FullName};{Type};{Expression};{Comment};{ScopeID}\n");
						list.RemoveAt(0);
						nCol = 5;
						scopepos = 4;
					}

					// nCol stays 0 when SetAndCheckSymbolParser rejects the header, so the whole
					// file is reported as having an invalid header.
					if (nCol > 3)
					{
						StringBuilder sLine = new StringBuilder();
						int nSymbolLine = 0;
						// read all lines and convert then into db-Lines
						foreach (string line in list)
						{
							nSymbolLine++;
							int nScope = 0;
							// Blank lines and lines starting with ';' are skipped without an
							// error.
							if (!(line.StartsWith(";") || (line.Trim().Length == 0)))
							{
								string[] col = line.Split(';');

								// skip comments mistreated as symbols
								if (col.Length > 2)
								{
									// remove old empty lines
									if (col.Length < 4)
										sLine.Length = 0;

									sLine.Length = 0;
									for (int i = 0; i < nCol; i++)
									{
										if (i < col.Length)
										{
											// The scope is stored in the database code, not the
											// file code (0 and 3 are swapped).
											if (i == scopepos)
											{
												if (int.TryParse(col[i].Trim(), out nScope))
												{
													sLine.Append(GetScopeID(nScope).ToString());
													sLine.Append(";");
												}
												else
												{
													AddError(eErrorType.FormatError, "Invalid scope value", Path.GetFileName(sFile), nSymbolLine);
													break;
												}
											}
											else
											{
												sLine.Append(col[i].Trim());
												// add separator
												sLine.Append(";");
											}
										}
										else
										{
											// A row shorter than the header is padded. A missing
											// scope becomes 1 when the row has a symbol name,
											// otherwise 3.
											if (i == scopepos)
											{
												if (col[0].Trim().Length > 0)		// Explicity set to global scope if symbol name is present
													sLine.Append("1");
												else
													sLine.Append("3");
											}
											else
												sLine.Append(";");
										}
									}
									sLine.Append("\n");
									// Insert returns a negative code on failure. The code is
									// turned into text and the import carries on with the next
									// line.
									int tmp = db.Insert(sLine.ToString());
									if (tmp < 0)
									{
										AddError(eErrorType.DataBaseError, db.GetErrorDesc(tmp), Path.GetFileName(sFile), nSymbolLine);
									}
								}
								else if (!line.StartsWith(";"))
								{
									AddError(eErrorType.FormatError, "Invalid number of columns", Path.GetFileName(sFile), nSymbolLine);
								}
							}
						}
					}
					else
					{
						AddError(eErrorType.FormatError, "Invalid header", sFile, 0);
					}
				}

				// check for read-only file
				if ((File.GetAttributes(sFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
					db.SetReadOnly(true);

				db.SetOwner(sFile, false);
				// Marks the freshly loaded content as unmodified.
				db.SetModified(false);
				db.DisableModifyEvent = false;
			}
			else
				AddError(eErrorType.FileError, "File does not exist", Path.GetFileName(sFile), 0);

			return _ret;
		}

		private bool SetAndCheckSymbolParser(string sColumn, string sLine, string sFile, SymbolDataBase db, out int iScopePos)
		{
			// Header names are upper-cased and matched by prefix, so column order in the file may
			// differ from sHeader. For example, "SYMBOL;ADDRESS;MEDIA" builds the parser
			// "{FullName};{Expression};{Type}\n".
			string[] header = sColumn.ToUpper().Split(';');
			string[] stdheader = sHeader.Split(';');
			string[] line = sLine.Split(';');
			string[] symfield = sField.Split(';');

			iScopePos = -1;
			// check if header and data has same amount of columns
			if (header.Length != line.Length)
			{
				AddError(eErrorType.FileError, "Invalid file header", Path.GetFileName(sFile), 0);
				return false;
			}

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < header.Length; i++)
			{
				for (int j = 0; j < symfield.Length; j++)
				{
					if (header[i].StartsWith(stdheader[j]))
					{
						// Index 4 in sHeader is SCOPE. iScopePos stays -1 if the header has no
						// scope column.
						if (j == 4) iScopePos = i;	// Save the position of the scope in the file header.

						if (i == (header.Length - 1))
							sb.AppendFormat("{0}\n", symfield[j]);
						else
							sb.AppendFormat("{0};", symfield[j]);
					}
				}
			}

			if (db.SetSymbolParser(sb.ToString()) != eErrorValues.NoError) return false;

			// Trial parse of the sample row only. The row is inserted later by the main loop.
			if (db.ParseSymbol((Symbols)db.GetDataSet(), sLine + "\n", false, false) == null)
			{
				AddError(eErrorType.FileError, "Symbol definition error", Path.GetFileName(sFile), 0);
				return false;
			}

			return true;
		}

		private void SaveDataRow(DataRow dr, StringBuilder sb, SymbolDataBase db, string sFile)
		{
			string sName = (string)dr["FullName"];
			// Symbols without a name are written under a made-up name built from type and
			// expression, so the row keeps a non-empty SYMBOL column.
			if (sName.Length == 0)
			{
				sName = String.Format("__abs__{0}_{1}", dr["Type"].ToString(), dr["Expression"].ToString());
			}

			// Need to up date the scope to the new RXP format!
			if ((dr["Comment"] == System.DBNull.Value) || !((string)dr["Comment"]).Contains(";"))
				sb.Append(String.Format("{0};{1};{2};{3};{4};{5}\r\n",
					sName,
					dr["Type"].ToString(),
					dr["Expression"].ToString(),
					dr["Comment"].ToString(),
					GetScopeID((int)dr["ScopeID"]),
					dr["Tags"].ToString()));
			else
				AddError(eErrorType.FormatError, string.Format("Separator used in the comment field of symbol '{0}'", sName), Path.GetFileName(sFile), 0);
		}

		private int GetScope(int p_iScope)
		{
			switch (p_iScope)
			{
				case 0: return 3;
				case 3: return 0;
				default:
					return p_iScope;
			}
		}

		/// <summary>
		/// Swaps scope codes 0 and 3 and passes all others through (0→3, 3→0, 1→1). The mapping is
		/// its own inverse, so the same call converts in both directions.
		/// </summary>
		private int GetScopeID(int p_iScope)
		{
			switch (p_iScope)
			{
				case 0: return 3;
				case 3: return 0;
				default:
					return p_iScope;
			}
		}

		/// <summary>
		/// Saves database content to the file.
		/// </summary>
		/// <param name="sFile"></param>
		/// <param name="db"></param>
		/// <param name="filter"></param>
		/// <returns></returns>
		public bool SaveFile(string sFile, SymbolDataBase db, string filter)
		{
			bool _ret = true;

			// file might not have been saved, so there's no attributes ro to check
			if (File.Exists(sFile) && ((File.GetAttributes(sFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly))
			{
				AddError(eErrorType.FileError, "File is read-only", sFile, 0);
				_ret = false;
			}

			if (_ret)
			{
				// This notice is queued on every save that gets past the read-only check, so the
				// error list is non-empty even when the save succeeds.
				AddError(eErrorType.FormatError, "This format saves only Symbol Name, Type, Expression, Comment, Scope and Tags, all other values are lost", Path.GetFileName(sFile), 0);
				StringBuilder sb = new StringBuilder();
				sb.Append(sHeader);
				sb.Append("\r\n");

				// With no filter, every row whose Deleted flag is 0 is exported.
				if ((filter == null) || (filter.Length == 0))
					filter = "Deleted = 0";

				DataRow[] drArr = ((Symbols)db.GetDataSet()).SymbolTable.Select(filter);

				foreach (DataRow dr in drArr)
				{
					SaveDataRow(dr, sb, db, sFile);
				}

				try
				{
					// The stream buffer is sized to the whole text. The file is overwritten, not
					// appended.
					using (TextWriter tw = new StreamWriter(sFile, false, Encoding.Default, ((string)sb.ToString()).Length))
					{
						tw.WriteLine(sb.ToString());
						tw.Flush();
					}
				}
				catch (System.Exception e)
				{
					AddError(eErrorType.FileError, e.Message, sFile, 0);
					_ret = false;
				} 
			}

			return _ret;
		}

		/// <summary>
		/// Saves symbols to a file by Index list
		/// </summary>
		/// <param name="sFile">Filename to save to.</param>
		/// <param name="db">connection to the datatabase.</param>
		/// <param name="symTable">Symbol table of symbols to save from</param>
		/// <param name="p_IDList">List of symbols ID's to save to the file.</param>
		/// <returns></returns>
		public bool SaveFileFromID(string sFile, SymbolDataBase db, Symbols symTable, List<int> p_IDList)
		{
			bool _ret = true;

			// file might not have been saved, so there's no attributes ro to check
			if (File.Exists(sFile) && ((File.GetAttributes(sFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly))
			{
				AddError(eErrorType.FileError, "File is read-only", sFile, 0);
				_ret = false;
			}

			if (_ret)
			{
				AddError(eErrorType.FormatError, "This format saves only Symbol Name, Type, Expression and Comment, all other values are lost", Path.GetFileName(sFile), 0);
				StringBuilder sb = new StringBuilder();
				sb.Append(sHeader);
				sb.Append("\r\n");

				foreach (int i in p_IDList)
				{
					// Rows are written in the order of p_IDList, not in table order.
					DataRow dr = symTable.SymbolTable.FindByID(i);
					SaveDataRow(dr, sb, db, sFile);
				}


				try
				{
					using (TextWriter tw = new StreamWriter(sFile, false, Encoding.Default, ((string)sb.ToString()).Length))
					{
						tw.WriteLine(sb.ToString());
						tw.Flush();
					}
				}
				catch (System.Exception e)
				{
					AddError(eErrorType.FileError, e.Message, sFile, 0);
					_ret = false;
				} 
			}

			return _ret;
		}


		/// <summary>
		/// Not supported by this format.
		/// </summary>
		/// <param name="sLines">String to convert -> String consists of \n as separator.</param>
		/// <param name="db">Database to write to</param>
		/// <returns>Always false.</returns>
		public bool AddSymbolsFromString(string sLines, SymbolDataBase db)
		{
			return false;
		}

		/// <summary>
		/// Not supported by this format.
		/// </summary>
		/// <param name="sLines">String to write to.</param>
		/// <param name="db">Database to read from.</param>
    /// <param name="sFilter">Filer to use on symbol reading.</param>
		/// <returns>Always false.</returns>
		public bool SaveToString(ref string sLines, SymbolDataBase db, string sFilter)
		{
			return false;
		}


		/// <summary>
		/// Not supported by this format.
		/// </summary>
		/// <param name="sTags">String of Tags </param>
		/// <param name="db">Database filter from.</param>
		/// <returns>Always false.</returns>
		public bool FilterSymbols(string sTags, SymbolDataBase db)
		{
			return false;
		}

		#endregion
	}
}
