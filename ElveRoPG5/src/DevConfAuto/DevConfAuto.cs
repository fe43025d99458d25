using System;
using System.Collections.Generic;
using System.Xml;
using ElveRo.PG5.DeviceConfigurator;
using ElveRo.PG5.IOMap;
using ElveRo.PG5.SymbolDefinitionBuilder;
using ElveRo.PG5.XMLTools;

namespace ElveRo.PG5.DevConfAuto
{
	/// <summary>
	/// Opens device files and reads from them the master's IP settings and the media mappings of
	/// the I/O modules.
	/// </summary>
	public class DevConfAuto : IDevConfAuto
	{
		/// <summary>The device file, or null when it can't be read or is not a device file.</summary>
		public DevDocument Open(string sFilePath)
		{
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.Load(sFilePath);
				if (xmlDoc.DocumentElement.Name != "LanverexObjectData" || xmlDoc.DocumentElement["Object"] == null)
					return null;
				return new DevDocument(sFilePath, xmlDoc);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>The IP address and subnet mask of the device's first TCP/IP settings.</summary>
		public bool GetMasterParameters(DevDocument devDoc, out string sIPAddress, out string sSubnetMask)
		{
			sIPAddress = null;
			sSubnetMask = null;
			XmlNode tcpip = devDoc.GetDeviceElement().SelectSingleNode(".//PropertyList/Category[@name='tcpip']");
			if (tcpip == null)
				return false;
			XmlNode ipNode = tcpip.SelectSingleNode("Item[@name='ipaddress']");
			XmlNode maskNode = tcpip.SelectSingleNode("Item[@name='subnetmask']");
			if (ipNode == null || maskNode == null)
				return false;
			sIPAddress = ipNode.InnerText.Trim();
			sSubnetMask = maskNode.InnerText.Trim();
			return true;
		}

		/// <summary>The slots of the I/O modules: the on-board I/O slots, then the I/O slots.</summary>
		public XmlNodeList GetSlotList(DevDocument devDoc)
		{
			return devDoc.GetDeviceElement().SelectNodes("SlotList/Category[@name='onboardio' or @name='io']/Slot");
		}

		/// <summary>
		/// The enabled media mappings of the modules, inputs (peripheral to media) and outputs
		/// (media to peripheral); a list without mappings is left null. False when the device has
		/// no mapping at all. Slots are numbered as the network file numbers them: expansion bays
		/// and the diagnostic LED module left out, a module of several slots taking them all.
		/// </summary>
		public bool GetIOMapping(DevDocument devDoc, ref List<IOMapping> inputMappings, ref List<IOMapping> outputMappings)
		{
			bool bFound = false;
			int slotNumber = -1;
			foreach (XmlNode slotNode in GetSlotList(devDoc))
			{
				XmlElement objectNode = slotNode["Object"];
				if (slotNode.Attributes["name"].Value == "expansion" || objectNode == null)
					continue;
				string sObjectName = objectNode.GetAttribute("name");
				if (sObjectName == "pcd3.onboard.riodiagnostic")
					continue;
				slotNumber++;
				if (sObjectName == "" || sObjectName == "reserved")
					continue;

				int ixRange = 0;
				for (int ixMapping = 0; DevTool.IsPropertyCategoryDefinedInSlot(slotNode, "mediamapping" + ixMapping); ixMapping++)
				{
					if (DevTool.GetPropertyValueStringFromSlot(slotNode, "enabledmediamapping" + ixMapping) != "1")
						continue;
					bool bInput = DevTool.GetPropertyValueStringFromSlot(slotNode, "directionmediamapping" + ixMapping) == "peripheraltomedia";
					bool bFlag = DevTool.GetPropertyValueStringFromSlot(slotNode, "typemedia" + ixMapping) == "flag";
					ushort usNumberOfMedia;
					ushort.TryParse(DevTool.GetPropertyValueStringFromSlot(slotNode, "numbermedia" + ixMapping), out usNumberOfMedia);

					IOMapping ioMapping = new IOMapping();
					ioMapping.ModuleID = DevTool.GetObjectIdFromSlot(null, slotNode, true);
					ioMapping.ModuleName = sObjectName;
					ioMapping.SlotPath = slotNode.ParentNode.Attributes["name"].Value + "." + slotNode.Attributes["name"].Value;
					ioMapping.Range = ixRange++;
					ioMapping.MediaType = bFlag ? SymbolType.Byte : SymbolType.Word;
					ioMapping.NumberOfMedia = usNumberOfMedia;
					ioMapping.MediaNameSlave = DevTool.GetPropertyValueStringFromSlot(slotNode, "basesymbols" + ixMapping);
					if (string.IsNullOrEmpty(ioMapping.MediaNameSlave))
						ioMapping.MediaNameSlave = string.Format("S.IO.Slot{0}.{1}{2}", slotNumber, bFlag ? "Digital" : "Analogue", bInput ? "Input" : "Output");

					if (bInput)
						(inputMappings ?? (inputMappings = new List<IOMapping>())).Add(ioMapping);
					else
						(outputMappings ?? (outputMappings = new List<IOMapping>())).Add(ioMapping);
					bFound = true;
				}
				int iSlots = devDoc.ObjectManager.GetNumberOfSlots(sObjectName);
				if (ixRange > 0 && iSlots > 1)
					slotNumber += iSlots;
			}
			return bFound;
		}
	}
}
