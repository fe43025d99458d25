/*
 * Declares the program's shared enumerations and one delegate for callbacks that receive a message
 * string. Most enums are plain ordinal codes. The internal symbol type is a bit mask whose group
 * members combine several single-bit members.
 */
using System.Windows.Forms;
using GalraRo.Strings;

namespace GalraRo
{
	/// <summary>
	/// Values are small ordinals, not bit masks, so they cannot be combined.
	/// </summary>
	public enum EnumFlag
	{
		Disable = 0,
		Hide = 1,
		Required = 2,
		HideSimple = 3,
		DisableSimple = 4,
		PersistentReadWrite = 5,
		ArrayLength = 6,
		TupelSymbol = 7,
		ReadOnly = 8,
		ReadWrite = 9,
		Persistent = 10,
		Scale = 11,
		ClientRead = 12,
		ClientWrite = 13,
		ClientPoll = 14,
		ClientCOV = 15,
		ClientThreshold = 16,
	}

	public enum EnumFormat
	{
		UNKNOWN = 0,
		INT = 1,
		UINT = 2,
		UINTNN = 3,
		REAL = 4,
		UREAL = 5,
		BOOL = 6,
		STRING = 7,
		DATE = 8,
		TIME = 9,
		DIALOG = 10,
		CHOICE_XML = 11,
		CHOICE_FILE = 12,
		SYMBOL = 13,
		ADDRESS = 14,
		BACOID = 15,
	}

	public enum EnumRefType
	{
		All = 0,
		Flag = 1,
		Register = 2,
	}

	/// <summary>
	/// Each value plus 12 gives the EnumFlag member with the matching client name, e.g. Poll 2
	/// gives ClientPoll 14.
	/// </summary>
	public enum HideClientFlags
	{
		Read = 0,
		Write = 1,
		Poll = 2,
		COV = 3,
		Threshold = 4,
	}

	public enum HideFlags
	{
		Read = 0,
		Write = 1,
		Persistant = 2,
		Scale = 3,
	}

	public delegate void ReceivedMessageAction(string gotMessage);

	#region LanverexSymbolTypes
	internal enum LanverexSymbolType
	{
		/// <summary>
		/// All is 0, so masking any value with it always yields zero.
		/// </summary>
		All = 0,

		// Symbolic register descriptors
		PCDTYPEFLAG_R = 0x00000001,
		PCDTYPEFLAG_T = 0x00000002,
		PCDTYPEFLAG_C = 0x00000004,
		PCDTYPEFLAG_F = 0x00000008,
		PCDTYPEFLAG_I = 0x00000010,
		PCDTYPEFLAG_O = 0x00000020,
		PCDTYPEFLAG_X = 0x00000040,
		PCDTYPEFLAG_DB = 0x00000080,
		PCDTYPEFLAG_DBX = 0x00000100,
		PCDTYPEFLAG_IB = 0x00000200,
		PCDTYPEFLAG_S = 0x00000400,
		/// <summary>
		/// 0xFFF also covers bits 11 and above that have no named member.
		/// </summary>
		PCDTYPEFLAG_MEDIA = 0x00000FFF,

		// Extended symbolic register descriptors
		PCDTYPEFLAG_COB = 0x00010000,
		PCDTYPEFLAG_XOB = 0x00020000,
		PCDTYPEFLAG_PB = 0x00040000,
		PCDTYPEFLAG_FB = 0x00080000,
		PCDTYPEFLAG_SB = 0x00100000,
		PCDTYPEFLAG_ST = 0x00200000,
		PCDTYPEFLAG_TR = 0x00400000,
		/// <summary>
		/// Covers bits 16 to 23, so it includes bit 23 with no named member besides COB through TR.
		/// </summary>
		PCDTYPEFLAG_BLOCKS = 0x00FF0000,


		// Own flags
		PCDTYPEFLAG_K = 0x10000000,
		PCDTYPEFLAG_SYMBOL = 0x01000000,
		PCDTYPEFLAG_ADDRESS = 0x02000000,
	}
	#endregion
}
