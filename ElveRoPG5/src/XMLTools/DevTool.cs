using System.Xml;

namespace ElveRo.PG5.XMLTools
{
	/// <summary>
	/// Reads the properties of a device file's slots. The device element
	/// (/LanverexObjectData/Object) holds SlotList/Category[@name]/Slot[@name]/Object[@name], and
	/// each object PropertyList/Category[@name]/Item[@name] with the value as its text.
	/// </summary>
	public static class DevTool
	{
		/// <summary>The device element that the reads work on; set it before each device.</summary>
		public static XmlElement xDeviceRoot;

		/// <summary>The slots of a slot category (an empty list when there are none).</summary>
		public static XmlNodeList GetSlotList(string sSlotCategory)
		{
			return xDeviceRoot.SelectNodes(string.Format("SlotList/Category[@name='{0}']/Slot", sSlotCategory));
		}

		/// <summary>The property's text, or null when the slot, its object or the item is missing.</summary>
		public static string GetStringProperty(string sSlotCategory, string sSlot, string sPropertyCategory, string sProperty)
		{
			XmlNode slotNode = xDeviceRoot.SelectSingleNode(string.Format("SlotList/Category[@name='{0}']/Slot[@name='{1}']", sSlotCategory, sSlot));
			XmlNode item = slotNode == null ? null : slotNode.SelectSingleNode(string.Format("Object/PropertyList/Category[@name='{0}']/Item[@name='{1}']", sPropertyCategory, sProperty));
			return item == null ? null : item.InnerText;
		}

		/// <summary>The property as a number; 0 when it is missing or not a number.</summary>
		public static int GetIntProperty(string sSlotCategory, string sSlot, string sPropertyCategory, string sProperty)
		{
			int iValue;
			int.TryParse(GetStringProperty(sSlotCategory, sSlot, sPropertyCategory, sProperty), out iValue);
			return iValue;
		}

		public static bool GetBoolProperty(string sSlotCategory, string sSlot, string sPropertyCategory, string sProperty)
		{
			return IsTrue(GetStringProperty(sSlotCategory, sSlot, sPropertyCategory, sProperty));
		}

		/// <summary>The text of the property of the slot's object, in whichever category; null when missing.</summary>
		public static string GetPropertyValueStringFromSlot(XmlNode slotNode, string sProperty)
		{
			XmlNode item = slotNode.SelectSingleNode(string.Format("Object/PropertyList/Category/Item[@name='{0}']", sProperty));
			return item == null ? null : item.InnerText;
		}

		public static bool GetPropertyValueBoolFromSlot(XmlNode slotNode, string sProperty)
		{
			return IsTrue(GetPropertyValueStringFromSlot(slotNode, sProperty));
		}

		public static bool IsPropertyCategoryDefinedInSlot(XmlNode slotNode, string sPropertyCategory)
		{
			return slotNode.SelectSingleNode(string.Format("Object/PropertyList/Category[@name='{0}']", sPropertyCategory)) != null;
		}

		/// <summary>
		/// The ID of the slot's object: its name ("pcd3.digitalio.pcd3e110"), or with bShortID the
		/// module's type in upper case ("PCD3E110"); "" for an empty slot.
		/// </summary>
		public static string GetObjectIdFromSlot(XmlElement xRoot, XmlNode slotNode, bool bShortID)
		{
			XmlElement objectNode = slotNode["Object"];
			string sName = objectNode == null ? "" : objectNode.GetAttribute("name");
			if (!bShortID)
				return sName;
			return sName.Substring(sName.LastIndexOf('.') + 1).ToUpperInvariant();
		}

		static bool IsTrue(string sValue)
		{
			return sValue == "1" || string.Compare(sValue, "true", true) == 0;
		}
	}
}
