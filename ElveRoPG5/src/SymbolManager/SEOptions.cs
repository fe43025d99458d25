/*
 * Holds the user's symbol-editor options, which are written to and read from XML under the element
 * names given on each property. Every setter except CreateTagGroupWithPriority raises the Modified
 * flag only when the new value differs from the old one, so callers can tell whether the options
 * need saving. Validate checks both default names through Sasm52 and turns any failure into a text
 * through the GetString callback. The Properties bag is built lazily for a property grid. Its get
 * and set handlers find the option by comparing the grid's property name with localized texts
 * looked up by index, and they convert between display text and stored values.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using ElveRo.PG5.Build;
using ElveRo.PG5.LanguageManagement;
using Flobbster.Windows.Forms;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// store user options for symbol editing.
	/// </summary>
	[Serializable]
	public class SEOptions
	{

        //******************************
        // Options Keys
        //******************************

        public static string SEOptionFile = string.Format("{0}\\SSE52.saiaopt", LanverexLib.GetUserLocalAppDataDir());
        
        /// <summary>
        /// First(200), Line(201), Symbol(202), Last(203)
        /// </summary>
        public enum Insert
        {
            First = 200,
            Line = 201,
            Symbol = 202,
            Last = 203
        }
        /// <summary>
        /// Sort Modes
        /// </summary>
        public enum SortMode
        {
            First = 250,
            None = 251,
            Name = 252,
            Type = 253,
            Comment= 254,
            Tags = 255,
            Last = 256
        }
        /// <summary>
        /// Props used in Propertygrid
        /// </summary>
        public enum Props
        {
            /// <summary>
            /// These are positions into cPropType, cPropGroup and cEnable. Last (8) is their length
            /// and the loop bound in CreateObjProperties.
            /// </summary>
            InsertSymbol = 0,
            DefaultName = 1,
            DefaultGroup = 2,
            EditExternal = 3,
            InsertAfter = 4,
            SortMode = 5,
            HideAddressMode = 6,
            EnStretchOutsideOfGroup = 7,
            Last = 8
        }

        //*****************
        // Variables
        //*****************
		private bool m_bModified;
		/// <summary>
		/// True means the "Line" choice in the grid, and false means "First".
		/// </summary>
		private bool m_bInsertCreateSymbol;
		private string m_sDefaultSymbolName = "Symbol";
        private string m_sDefaultGroupName = "Group";
        private bool m_bEnableChangeExternalName;
        private bool m_bCreateTagGroupWithPriority;
        private bool m_bInsertAfter;
        private int m_iSortMode = (int)SortMode.None;
        /// <summary>
        /// This is serialized under "HideAddressMode" and shown in the grid under
        /// Props.HideAddressMode.
        /// </summary>
        private bool m_bEnAddressMode = false;               // disable Address Mode
        private bool m_bEnStretchOutsideOfGroup = false;	// enable allow change off group

        /// <summary>
        /// This callback turns an error code and a name into a message for Validate. If it is null,
        /// Validate still fails, but it gives an empty message.
        /// </summary>
        [XmlIgnore]
        public CallbackGetString GetString;

        /// <summary>
        /// This stays null until Properties is first read. Only then is the bag built and its
        /// handlers hooked.
        /// </summary>
        private PropertyBag objPropertyBag;                 // editProps container
        /// <summary>
        /// This is created in CreateObjProperties. GetPropText, GetPropDescription and both bag
        /// handlers depend on it, so Properties must be read before any of them is used.
        /// </summary>
        private LanguageManager languageManager;            // text handler

        // Prop | Type | Group | SubType | EnableChange |
        [XmlIgnore]
        private string[] cPropType = new string[] { "List", typeof(string).ToString(), typeof(string).ToString(), "YesNo", "YesNo", "SortList", "YesNo", "YesNo" };
        /// <summary>
        /// This holds one grid category per Props entry, indexed the same way as cPropType.
        /// </summary>
        [XmlIgnore]
        public string[] cPropGroup = new string[] { "Editing", "Defaults", "Defaults", "Editing", "Editing", "Editing", "Editing", "Editing" };
        /// <summary>
        /// With these flags, the bag gets entries only for InsertSymbol, EditExternal, InsertAfter,
        /// HideAddressMode and EnStretchOutsideOfGroup. DefaultName, DefaultGroup and SortMode are
        /// left out of the grid.
        /// </summary>
        [XmlIgnore]
        public bool[] cEnable = new bool[] { true, false, false, true, true, false, true, true };

		/// <summary>
		/// constructor
		/// </summary>
		public SEOptions()
		{
		}
		/// <summary>
		/// Has an option changed. (not serialized)
		/// </summary>
		[XmlIgnore]
		public bool Modified
		{
			get{return m_bModified;}
			set{m_bModified = value;}
		}
		/// <summary>
		/// Created symbol before selected or after it.
		/// </summary>
		[XmlElement("CreateSymbol")]
		public bool InsertCreateSymbol
		{
			get{return m_bInsertCreateSymbol;}
			set
			{
				// Assigning the same value leaves Modified untouched. Only a real change marks the
				// options as needing a save.
				if(m_bInsertCreateSymbol != value)
				{
					m_bModified = true;
					m_bInsertCreateSymbol = value;
				}
			}
		}
		/// <summary>
		/// default value (start value) for a new symbol name. 
		/// </summary>
		[XmlElement("DefaultName")]
		public string DefaultSymbolName
		{
			get{return m_sDefaultSymbolName;}
			set
			{
				// The comparison is ordinal-case-sensitive in effect, so "symbol" versus "Symbol"
				// counts as a change and sets Modified.
				if(string.Compare(m_sDefaultSymbolName, value) != 0)
				{
					m_bModified = true;
					m_sDefaultSymbolName = value;
				}
			}
		}
        /// <summary>
        /// default to use if new symbol is created without group selected.
        /// </summary>
        [XmlElement("DefaultGroup")]
        public string DefaultGroupName
        {
            get { return m_sDefaultGroupName; }
            set
            {
                if (string.Compare(m_sDefaultGroupName, value) != 0)
                {
                    m_bModified = true;
                    m_sDefaultGroupName = value;
                }
            }
        }
		/// <summary>
		/// set when external name can be changed.
		/// </summary>
		[XmlElement("EditExternal")]
		public bool EnableChangeExternalName
		{
			get{return m_bEnableChangeExternalName;}
			set
			{
				if(m_bEnableChangeExternalName != value)
				{
					m_bModified = true;
					m_bEnableChangeExternalName = value;
				}
			}
		}
		/// <summary>
		/// sets a default for new Tag Group
		/// </summary>
		[XmlElement("CreatePrioTag")]
		public bool CreateTagGroupWithPriority
		{
			// Unlike the other options, changing this one does not set Modified.
			get{return m_bCreateTagGroupWithPriority;}
			set{m_bCreateTagGroupWithPriority = value;}
		}
        [XmlElement("InsertAfter")]
        public bool InsertAfter
        {
            get{return m_bInsertAfter;}
            set
            {
                if (m_bInsertAfter != value)
                {
                    m_bModified = true;
                    m_bInsertAfter = value;
                }
            }
        }
        /// <summary>
        /// The stored value is one of the SortMode values (251 to 255), not a list position.
        /// </summary>
        [XmlElement("SortMode")]
        public int DefaultSortMode
        {
            get { return m_iSortMode; }
            set
            {
                if (m_iSortMode != value)
                {
                    m_bModified = true;
                    m_iSortMode = value;
                }
            }
        }
        [XmlElement("HideAddressMode")]
        public bool EnAddressMode
        {
            get { return m_bEnAddressMode; }
            set
            {
                if (m_bEnAddressMode != value)
                {
                    m_bEnAddressMode = value;
                    m_bModified = true;
                }
            }
        }
        [XmlElement("StretchOutsideOfGroup")]
	    public bool EnStretchOutsideOfGroup
	    {
		    get { return m_bEnStretchOutsideOfGroup; }
		    set 
		    { 
			    if(m_bEnStretchOutsideOfGroup != value)
			    {
				    m_bEnStretchOutsideOfGroup = value;
				    m_bModified = true;
			    }
		    }
	    }
        /// <summary>
        /// Check name for invalid characters
        /// </summary>
        /// <param name="sName"></param>
        /// <returns></returns>
        private int CheckName(string sName)
        {
            // Sasm52 returns 0 for a valid name. Any other code is offset by
            // SymbolErrors.NameInvalid (6004), so a result of 2 becomes 6006.
            int iError = Sasm52.PcdIsSymbolValid(sName, false);
            if (iError != 0) // NOK
            {
                // insert error text index
                iError = iError + (int)SymbolErrors.NameInvalid;
            }
            return iError;
        }
        public bool Validate(out string sError)
        {
            sError = string.Empty;

            // The group name is checked before the symbol name. The first failure ends the check,
            // so only one error message is ever returned.
            int iError = CheckName(m_sDefaultGroupName);
            if (iError != 0)
            {
                if (GetString != null)
                    sError = GetString(iError, m_sDefaultGroupName);
                return false;
            }
            iError = CheckName(m_sDefaultSymbolName);
            if (iError != 0)
            {
                if (GetString != null)
                    sError = GetString(iError, m_sDefaultSymbolName);
                return false;
            }
            return true;
        }
        /// <summary>
        /// PropertyBag for PropertyGrid
        /// </summary>
        [XmlIgnore]
        public PropertyBag Properties
        {
            get
            {
                // The first read builds the bag and hooks the handlers. Later reads return the
                // same instance.
                if (objPropertyBag == null)
                {
                    CreateObjProperties();
                }
                return objPropertyBag;
            }
        }
        /// <summary>
        /// helper function: property text
        /// </summary>
        /// <param name="p_prop"></param>
        /// <returns></returns>
        internal string GetPropText(int p_prop)
        {
            // The text key is one above the index, so GetPropText(0) reads "@onItem1". Option
            // indices (0 to 7) and list-choice indices (200 and up, 250 and up) share this same
            // key range.
            return languageManager.GetMessage(string.Format("@onItem{0}", p_prop+1));
        }
        /// <summary>
        /// helper function: property description
        /// </summary>
        /// <param name="p_prop"></param>
        /// <returns></returns>
        internal string GetPropDescription(int p_prop)
        {
            // Descriptions use the "@odItem" keys, offset by one in the same way as the property
            // texts.
            return languageManager.GetMessage(string.Format("@odItem{0}", p_prop+1));
        }
        /// <summary>
        /// fill PropertyBag from LangMan
        /// </summary>
        private void CreateObjProperties()
        {
            // use LanguageManager
            if (languageManager == null)
                languageManager = new LanguageManager(this);
            // This sets the static language from the application setting before any text is looked
            // up, so the grid labels follow the current app language.
            LanguageManager.Language = LanverexLib.GetAppLanguage();
            
            objPropertyBag = new PropertyBag();
            
            // fill PropertyBag
            for (int i = 0; i < (int)Props.Last; i++)
            {
                // Disabled entries get no spec at all, so the handlers never see their names from
                // this bag.
                if (cEnable[i])
                {
                    if (cPropType[i] == "List")
                    {                        
                        PropertySpecOptions spec = new PropertySpecOptions(GetPropText(i));
                        spec.Category = cPropGroup[i];
                        spec.Description = GetPropDescription(i);
                        // The bound is Insert.Symbol, so the loop runs only for j = 200 and 201
                        // and offers two choices, the First and Line texts.
                        for (int j = (int)Insert.First; j < (int)Insert.Symbol; j++)
                        {
                            spec.ValuesList.Add(GetPropText(j));
                        }
                        objPropertyBag.Properties.Add(spec);
                    }
                    else if (cPropType[i] == "SortList")
                    {
                        PropertySpecOptions spec = new PropertySpecOptions(GetPropText(i));
                        spec.Category = cPropGroup[i];
                        spec.Description = GetPropDescription(i);
                        // The loop runs for j = 251 to 255, using the texts GetPropText(250) to
                        // GetPropText(254), which are the keys "@onItem251" to "@onItem255". That
                        // gives one choice for each mode from None to Tags.
                        for (int j = (int)SortMode.None; j < (int)SortMode.Last; j++)
                        {
                            spec.ValuesList.Add(GetPropText(j - 1));
                        }
                        objPropertyBag.Properties.Add(spec);
                    }
                    else if (cPropType[i] == "YesNo")
                    {
                        PropertySpecOptions spec = new PropertySpecOptions(GetPropText(i));
                        spec.Category = cPropGroup[i];
                        spec.Description = GetPropDescription(i);
                        // These Yes/No values are literal and not localized. The set handler
                        // matches "Yes" without regard to case and treats any other value as
                        // false.
                        spec.ValuesList.Add("Yes");
                        spec.ValuesList.Add("No");
                        objPropertyBag.Properties.Add(spec);
                    }
                    else
                    {
                        // This branch handles plain typed entries, where cPropType holds a type
                        // name such as System.String.
                        PropertySpec nspec = new PropertySpec(GetPropText(i),
                                                                cPropType[i], 
                                                                cPropGroup[i],
                                                                GetPropDescription(i), "");
                        objPropertyBag.Properties.Add(nspec);
                    }
                }
            }
            // The handlers are hooked after all specs are added. Because they are hooked only
            // here, they run only once the bag has been built.
            objPropertyBag.GetValue  += new PropertySpecEventHandler(objPropertyBag_GetValue);
            objPropertyBag.SetValue  += new PropertySpecEventHandler(objPropertyBag_SetValue);
        }

        protected void objPropertyBag_SetValue(object sender, PropertySpecEventArgs e)
        {
            if (e.Property.Name == GetPropText((int)Props.InsertSymbol))
            {
                // Only the Line text yields true. Any other choice, including First, stores false.
                InsertCreateSymbol = (string.Compare(e.Value.ToString(), GetPropText((int)Insert.Line)) == 0);
            }
            else if (e.Property.Name == GetPropText((int)Props.EditExternal))
            {
                EnableChangeExternalName = string.Compare(e.Value.ToString(), "Yes", true) == 0;
            }
            else if (e.Property.Name == GetPropText((int)Props.DefaultName))
            {
                // The value is cast directly to string, unlike the Yes/No branches, which call
                // ToString.
                DefaultSymbolName = (string)e.Value;
            }
            else if (e.Property.Name == GetPropText((int)Props.DefaultGroup))
            {
                DefaultGroupName = (string)e.Value;
            }
            else if (e.Property.Name == GetPropText((int)Props.InsertAfter))
            {
                InsertAfter = string.Compare(e.Value.ToString(), "Yes", true) == 0;
            }
            else if (e.Property.Name == GetPropText((int)Props.HideAddressMode))
            {
                EnAddressMode = string.Compare(e.Value.ToString(), "Yes", true) == 0;
            }
            else if (e.Property.Name == GetPropText((int)Props.EnStretchOutsideOfGroup))
            {
                EnStretchOutsideOfGroup = string.Compare(e.Value.ToString(), "Yes", true) == 0;
            }
            else if (e.Property.Name == GetPropText((int)Props.SortMode))
            {
                // This scans every j below SortMode.Last and compares the value with GetPropText(j
                // - 1). It keeps the last j whose text matches, so choosing the "@onItem252" text
                // stores 252 (Name). If nothing matches, DefaultSortMode is left unchanged.
                for (int j = 0; j < (int)SortMode.Last; j++)
                {
                    if (string.Compare(e.Value.ToString(), GetPropText(j-1)) == 0)
                    {
                        DefaultSortMode = j;
                    }
                }
            }
        }

        private void objPropertyBag_GetValue(object sender, PropertySpecEventArgs e)
        {
            if (e.Property.Name == GetPropText((int)Props.InsertSymbol))
            {
                // false maps back to the First text, which mirrors the set handler, where only
                // Line means true.
                e.Value = InsertCreateSymbol ? GetPropText((int)Insert.Line) : GetPropText((int)Insert.First);
            }
            else if (e.Property.Name == GetPropText((int)Props.EditExternal))
            {
                e.Value = EnableChangeExternalName ? "Yes" : "No";
            }
            else if (e.Property.Name == GetPropText((int)Props.DefaultName))
            {
                e.Value = DefaultSymbolName;
            }
            else if (e.Property.Name == GetPropText((int)Props.DefaultGroup))
            {
                e.Value = DefaultGroupName;
            }
            else if (e.Property.Name == GetPropText((int)Props.InsertAfter))
            {
                e.Value = InsertAfter ? "Yes" : "No";
            }
            else if (e.Property.Name == GetPropText((int)Props.EnStretchOutsideOfGroup))
            {
                e.Value = EnStretchOutsideOfGroup ? "Yes" : "No";
            }
            else if (e.Property.Name == GetPropText((int)Props.HideAddressMode))
            {
                e.Value = EnAddressMode ? "Yes" : "No";
            }
            else if (e.Property.Name == GetPropText((int)Props.SortMode))
            {
                // This reverses the set handler's mapping. For example, a stored 253 (Type) shows
                // the "@onItem253" text.
                e.Value = GetPropText(DefaultSortMode-1);
            }
        }

        /// <summary>
        /// set some defaults.
        /// </summary>
        public void SetDefaults()
        {
            // This resets the names and four flags through their setters, so any actual change
            // sets Modified. DefaultSortMode, EnAddressMode and CreateTagGroupWithPriority keep
            // their current values.
            DefaultGroupName = "Group";
            DefaultSymbolName = "Symbol";
            InsertCreateSymbol = false;
            EnableChangeExternalName = false;
            InsertAfter = false;
            EnStretchOutsideOfGroup = false;
        }
	}
}
