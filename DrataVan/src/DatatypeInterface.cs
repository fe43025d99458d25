/*
 * Opens a modal editor form for a property value chosen by data type, and carries the value's text
 * into and out of that form. A caller first stores the value with SetPropertyValue, or two values
 * with SetCombinedPropertyValues, then calls Edit. Edit picks a DatatypeBaseForm subclass and
 * hands it to ShowDialog. ShowDialog passes the text to the form, shows it, and on OK writes the
 * edited text back into the same fields, splitting it in two again when combined mode is on.
 * Results are read afterwards with GetPropertyValue and GetPropertyValue2.
 */
using System;
using System.Windows.Forms;

namespace DrataVan
{
    //-------------------------------------------------------------------
    public class DatatypeInterface
    {
        /// <summary>
        /// Marker that joins the two values into one string for the form in combined mode and is
        /// searched for to split the edited result; the split happens at its first occurrence, so a
        /// first value containing this text is cut short there. Being static, a change to it
        /// affects every instance.
        /// </summary>
        public static string sepString = "--$$$--$$$--";
        /// <summary>
        /// Shared by all instances: the constructor taking a string overwrites it for everyone,
        /// while the parameterless constructor leaves it as it was.
        /// </summary>
        public static string sHelpFile      = "";
        private string       sProperty;
        private string       sProperty2;
        /// <summary>
        /// Set only by SetCombinedPropertyValues and never cleared, so once on, every later
        /// ShowDialog on this instance joins and splits both values, even after SetPropertyValue.
        /// </summary>
        private bool         bCombined      = false;

        //-------------------------------------------------------------------
        public DatatypeInterface()
        {
        }

        public DatatypeInterface(string sHelp)
        {
            sHelpFile = sHelp;
        }

        //-------------------------------------------------------------------
        public bool ShowDialog(IWin32Window owner, DatatypeBaseForm dlg)
        {
            // Combined example: sProperty "A" and sProperty2 "B" reach the form as
            // "A--$$$--$$$--B"; otherwise only sProperty is passed.
            string sTmp = sProperty;
            if (bCombined)
            {
                sTmp += sepString + sProperty2;
            }
            dlg.SetPropertyString(sTmp);
            // Any result other than OK returns false and leaves both stored values untouched.
            if (dlg.ShowDialog(owner) == DialogResult.OK)
            {
                // The whole edited string replaces the first value; if combined mode finds no
                // separator below, it stays whole and sProperty2 keeps its previous value.
                sProperty = dlg.GetPropertyString();
                if (bCombined)
                {
                    // IndexOf finds the first separator, so "X--$$$--$$$--Y" gives nSepStart 1 and
                    // then sProperty "X".
                    int nSepStart = sProperty.IndexOf(sepString);
                    if (nSepStart > -1)
                    {
                        string sPropertyTmp = sProperty;
                        sProperty  = sPropertyTmp.Substring(0, nSepStart);
                        // Removes the first part plus separator with Replace, which drops every
                        // occurrence of that text; in the example this leaves "Y".
                        sProperty2 = sPropertyTmp.Replace(sProperty + sepString, "");
                    }
                }
                return true;
            }
            else
                return false;
        }

        //-------------------------------------------------------------------
        public bool Edit(DataType Type, IWin32Window owner, bool bSimple)
        {
            // Stays false for a data type with no case below, so Edit then returns false without
            // showing any form.
            bool             bRtn = false;
            DatatypeBaseForm dlg  = null;

            // Each case creates the matching form. The Analog, Binary and Unsigned variants reuse
            // the plain form and set its TypeAny to Real, BinaryPV or Unsigned. The plain variant
            // leaves TypeAny at the form's own default.
            switch (Type)
            {
                case DataType.BACnetEventTransitionBits:   dlg = new frmBACnetEventTransitionBits(); break;
                case DataType.BACnetPriority:              dlg = new frmBACnetPriority();             break;
                case DataType.BACnetDateRange:             dlg = new frmBACnetDateRange();            break;

                case DataType.BACnetWeeklySchedule:        dlg = new frmBACnetWeeklySchedule();          break;
                case DataType.BACnetWeeklyScheduleAnalog:  dlg = new frmBACnetWeeklySchedule();  ((frmBACnetWeeklySchedule)dlg).TypeAny = AnyType.Real;      break;
                case DataType.BACnetWeeklyScheduleBinary:  dlg = new frmBACnetWeeklySchedule();  ((frmBACnetWeeklySchedule)dlg).TypeAny = AnyType.BinaryPV;  break;
                case DataType.BACnetWeeklyScheduleUnsigned:dlg = new frmBACnetWeeklySchedule();  ((frmBACnetWeeklySchedule)dlg).TypeAny = AnyType.Unsigned;  break;

                case DataType.BACnetTimeValueList:         dlg = new frmBACnetTimeValueList();  break;
                case DataType.BACnetTimeValueListAnalog:   dlg = new frmBACnetTimeValueList();  ((frmBACnetTimeValueList)dlg).TypeAny = AnyType.Real;      break;
                case DataType.BACnetTimeValueListBinary:   dlg = new frmBACnetTimeValueList();  ((frmBACnetTimeValueList)dlg).TypeAny = AnyType.BinaryPV;  break;
                case DataType.BACnetTimeValueListUnsigned: dlg = new frmBACnetTimeValueList();  ((frmBACnetTimeValueList)dlg).TypeAny = AnyType.Unsigned;  break;
                case DataType.BACnetTimeValue:             dlg = new frmBACnetTimeValue();      break;

                case DataType.BACnetExceptionSchedule:        dlg = new frmBACnetExceptionSchedule();         break;
                case DataType.BACnetExceptionScheduleAnalog:  dlg = new frmBACnetExceptionSchedule();  ((frmBACnetExceptionSchedule)dlg).TypeAny = AnyType.Real;      break;
                case DataType.BACnetExceptionScheduleBinary:  dlg = new frmBACnetExceptionSchedule();  ((frmBACnetExceptionSchedule)dlg).TypeAny = AnyType.BinaryPV;  break;
                case DataType.BACnetExceptionScheduleUnsigned:dlg = new frmBACnetExceptionSchedule();  ((frmBACnetExceptionSchedule)dlg).TypeAny = AnyType.Unsigned;  break;

                case DataType.BACnetNullableSchedValue:         dlg = new frmBACnetNullableSchedValue();      break;
                case DataType.BACnetNullableSchedValueAnalog:   dlg = new frmBACnetNullableSchedValue();  ((frmBACnetNullableSchedValue)dlg).TypeAny = AnyType.Real;      break;
                case DataType.BACnetNullableSchedValueBinary:   dlg = new frmBACnetNullableSchedValue();  ((frmBACnetNullableSchedValue)dlg).TypeAny = AnyType.BinaryPV;  break;
                case DataType.BACnetNullableSchedValueUnsigned: dlg = new frmBACnetNullableSchedValue();  ((frmBACnetNullableSchedValue)dlg).TypeAny = AnyType.Unsigned;  break;

                case DataType.BACnetSpecialEvent:         dlg = new frmBACnetSpecialEvent();         break;
                case DataType.BACnetSpecialEventAnalog:   dlg = new frmBACnetSpecialEvent();  ((frmBACnetSpecialEvent)dlg).TypeAny = AnyType.Real;      break;
                case DataType.BACnetSpecialEventBinary:   dlg = new frmBACnetSpecialEvent();  ((frmBACnetSpecialEvent)dlg).TypeAny = AnyType.BinaryPV;  break;
                case DataType.BACnetSpecialEventUnsigned: dlg = new frmBACnetSpecialEvent();  ((frmBACnetSpecialEvent)dlg).TypeAny = AnyType.Unsigned;  break;

                case DataType.BACnetStatusFlags:             dlg = new frmBACnetStatusFlags();  break;
                case DataType.BACnetServicesSupported:       dlg = new frmBACnetServicesSupported();  break;
                case DataType.BACnetObjectTypesSupported:    dlg = new frmBACnetObjectTypesSupported();  break;
                case DataType.BACnetDeviceObjectPropRefList: dlg = new frmBACnetDeviceObjectPropRefList();      break;
                case DataType.BACnetDeviceObjectPropRefListAnalog:   dlg = new frmBACnetDeviceObjectPropRefList();  ((frmBACnetDeviceObjectPropRefList)dlg).TypeAny = AnyType.Real;      break;
                case DataType.BACnetDeviceObjectPropRefListBinary:   dlg = new frmBACnetDeviceObjectPropRefList();  ((frmBACnetDeviceObjectPropRefList)dlg).TypeAny = AnyType.BinaryPV;  break;
                case DataType.BACnetDeviceObjectPropRefListUnsigned: dlg = new frmBACnetDeviceObjectPropRefList();  ((frmBACnetDeviceObjectPropRefList)dlg).TypeAny = AnyType.Unsigned;  break;
                
                case DataType.BACnetObjPropReference:   dlg = new frmBACnetObjPropReference();    break;
                case DataType.BACnetDevObjPropReference:dlg = new frmBACnetDevObjPropReference(); break;

                // The priority array form takes a numeric Type instead of TypeAny: 0 for Analog, 1
                // for Binary, 2 for Multi.
                case DataType.BACnetPriorityArrayAnalog: dlg = new frmBACnetPriorityArray();  ((frmBACnetPriorityArray)dlg).Type    = 0;   break;
                case DataType.BACnetPriorityArrayBinary: dlg = new frmBACnetPriorityArray();  ((frmBACnetPriorityArray)dlg).Type    = 1;   break;
                case DataType.BACnetPriorityArrayMulti:  dlg = new frmBACnetPriorityArray();  ((frmBACnetPriorityArray)dlg).Type    = 2;   break;

                case DataType.BACnetObjectIdentifier:   dlg = new frmBACnetObjectIdentifier();break;
                case DataType.BACnetLimitEnable:        dlg = new frmBACnetLimitEnable();     break;
                case DataType.BACnetDateTime:           dlg = new frmBACnetDateTime();        break;
                case DataType.BACnetEventTimeStamps:    dlg = new frmBACnetEventTimeStamps(); break;
                case DataType.BACnetTimeStamp:          dlg = new frmBACnetTimeStamp();       break;

                case DataType.BACnetCharStringArray:    dlg = new frmBACnetCharStringArray(); break;
                case DataType.BACnetUIntArray:          dlg = new frmBACnetUIntArray();       break;

                case DataType.BACnetPrescale:           dlg = new frmBACnetPrescale();        break;
                case DataType.BACnetAccumulatorRecord:  dlg = new frmBACnetAccumulatorRecord(); break;

                case DataType.BACnetActionArray:        dlg = new frmBACnetActionArray();        break;
                case DataType.BACnetCalendarList:       dlg = new frmBACnetCalendarList();       break;
                case DataType.BACnetEventParameter:     dlg = new frmBACnetEventParameter();     break;
                case DataType.BACnetLogRecordList:      dlg = new frmBACnetLogRecordList();      break;
                case DataType.BACnetDestinationList:    dlg = new frmBACnetDestinationList();    break;

                case DataType.ReadAccessSpecificationList: dlg = new frmReadAccessSpecificationList(); break;
                case DataType.BACnetCOVSubscriptionList:   dlg = new frmBACnetCOVSubscriptionList();   break;
                case DataType.BACnetRecipientList:         dlg = new frmBACnetRecipientList();         break;
                case DataType.BACnetAddressBindingList:    dlg = new frmBACnetAddressBindingList();    break;
                case DataType.BACnetVtSessionList:         dlg = new frmBACnetVtSessionList();         break;
                case DataType.BACnetVtClassList:           dlg = new frmBACnetVtClassList();           break;
                case DataType.BACnetEventMessageText:      dlg = new frmBACnetEventMessageText();      break;

                case DataType.TimeSyncMode:                dlg = new frmTimeSyncMode();                break;
                case DataType.TrendlogBuffer:              dlg = new frmTrendlogBuffer();              break;

                case DataType.Date:                        dlg = new frmBACnetDate();                  break;
                case DataType.Time:                        dlg = new frmBACnetTime();                  break;
            }
            if (dlg != null)
            {
                // The flag has to be set before ShowDialog, because the form is shown and closed
                // entirely inside that call.
                dlg.bSimple = bSimple;
                bRtn = ShowDialog(owner, dlg);
            }
            return bRtn;
        }

        //-------------------------------------------------------------------
        public void SetPropertyValue(string sProperty)
        {
            // Sets only the first value; it neither turns combined mode off nor changes the second
            // value.
            this.sProperty = sProperty;
        }

        //-------------------------------------------------------------------
        public void SetCombinedPropertyValues(string sProperty, string sProperty2)
        {
            // Stores both values and switches combined mode on for this instance from now on.
            this.sProperty  = sProperty;
            this.sProperty2 = sProperty2;
            bCombined       = true;
        }

        //-------------------------------------------------------------------
        public string GetPropertyValue()
        {
            return sProperty;
        }

        //-------------------------------------------------------------------
        public string GetPropertyValue2()
        {
            // Updated only by a combined edit that ends with OK and whose result contains the
            // separator; otherwise returns what SetCombinedPropertyValues stored, or null if that
            // was never called.
            return sProperty2;
        }
    }
}
