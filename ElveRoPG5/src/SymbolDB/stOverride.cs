/*
 * Holds flags saying which symbol fields may be edited, with range and type strings beside the
 * address, type and init flags.
 */
namespace ElveRo.PG5.SymbolDB
{
	public struct stOverride {
		public bool EditAddress;
		public string AddressRange;
		public bool EditType;
		public string AcceptedTypes;
		public bool EditInit;
		public string InitRange;
		public bool EditComment;
		public bool EditScope;
		public bool EditName;
		public bool EditTags;
		/// <summary>
		/// Clears six flags; EditTags and the three strings keep their values.
		/// </summary>
		public void Init() {
			EditAddress=EditType=EditInit=EditComment=EditScope=EditName=false;
		}
	}
}
