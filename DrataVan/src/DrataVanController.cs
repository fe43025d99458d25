using System;

namespace DrataVan
{
    /// <summary>
    /// CopyPasteEvents if sender is a button in another form than the datatype
    /// </summary>
    internal enum CopyPasteEvents
    {
        /// <summary>
        /// Members take implicit values from 0 in this order, so reordering them changes their
        /// numbers.
        /// </summary>
        copy,
        paste,
        pastehere,
        cut,
        canPaste
    }

    /// <summary>
    /// all needed datatypes
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// Every member has an explicit number, so inserting or reordering members keeps the
        /// existing numbers. none = 0 is also the default of an unset DataType.
        /// </summary>
        none = 0,
        BACnetEventTransitionBits = 1,
        BACnetDateRange = 2,
        BACnetTimeValue = 3,
        BACnetTimeValueList = 4,
        BACnetTimeValueListAnalog = 5,
        BACnetTimeValueListBinary = 6,
        BACnetTimeValueListUnsigned = 7,
        BACnetSpecialEvent = 8,
        BACnetSpecialEventAnalog = 9,
        BACnetSpecialEventBinary = 10,
        BACnetSpecialEventUnsigned = 11,
        BACnetStatusFlags = 12,
        BACnetServicesSupported = 13,
        BACnetObjectTypesSupported = 14,
        BACnetDeviceObjectPropRefList = 15,
        BACnetDeviceObjectPropRefListAnalog = 16,
        BACnetDeviceObjectPropRefListBinary = 17,
        BACnetDeviceObjectPropRefListUnsigned = 18,
        /// <summary>
        /// The Analog, Binary and Multi variants of this kind are numbered 51 to 53, not next to
        /// it.
        /// </summary>
        BACnetPriorityArray = 19, // needed by objects analog output, ...
        BACnetObjectIdentifier = 20,
        BACnetLimitEnable = 21,
        BACnetDateTime = 22,
        BACnetEventTimeStamps = 23,
        BACnetTimeStamp = 24,
        BACnetPrescale = 25,
        BACnetAccumulatorRecord = 26,
        BACnetEventParameter = 27,
        BACnetLogRecordList = 28,
        BACnetDestinationList = 29,
        BACnetCOVSubscriptionList = 30,
        BACnetPriority = 31,
        BACnetWeeklySchedule = 32,
        BACnetWeeklyScheduleAnalog = 33,
        BACnetWeeklyScheduleBinary = 34,
        BACnetWeeklyScheduleUnsigned = 35,
        BACnetExceptionSchedule = 36,
        BACnetExceptionScheduleAnalog = 37,
        BACnetExceptionScheduleBinary = 38,
        BACnetExceptionScheduleUnsigned = 39,
        BACnetObjPropReference = 40,
        BACnetDevObjPropReference = 41,
        BACnetCharStringArray = 42,
        BACnetUIntArray = 43,
        BACnetActionArray = 44,
        BACnetCalendarList = 45,     // sequence of BACnetDateRanges
        ReadAccessSpecificationList = 46,
        BACnetRecipientList = 47,    // sequence of BACnetRecipient (choice of address and device-ID)
        BACnetAddressBindingList = 48,     // A sequence of BACnetAddressBinding
        BACnetVtSessionList = 49,
        BACnetVtClassList = 50,
        BACnetPriorityArrayAnalog = 51,
        BACnetPriorityArrayBinary = 52,
        BACnetPriorityArrayMulti = 53,
        BACnetEventMessageText = 54,

        TimeSyncMode = 55,
        TrendlogBuffer = 56,

        Date = 57,
        Time = 58,
        /// <summary>
        /// Follows the same base, Analog, Binary and Unsigned pattern as the time value list,
        /// special event, weekly schedule and exception schedule groups.
        /// </summary>
        BACnetNullableSchedValue = 59,
        BACnetNullableSchedValueAnalog = 60,
        BACnetNullableSchedValueBinary = 61,
        BACnetNullableSchedValueUnsigned = 62,
    }

    /// <summary>
    /// only needed for choices, integers, and enumarated
    /// </summary>
    public enum ValueType
    {
        /// <summary>
        /// Implicit numbering from 0 makes Null the default value. Inserting a member shifts every
        /// later number.
        /// </summary>
        Null,
        Boolean,
        Unsigned,
        Signed,
        Real,
        Double,
        OctetString,
        CharString,
        BitString,
        Enumerated,
        Date,
        Time,
        ObjectIdentifier
    }

    /// <summary>
    /// Delegate for checking after check of datatype form to update main-form
    /// </summary>
    /// <param name="prop"></param>
    public delegate void PropertyEvent(ObjectsProperty prop);

    /// <summary>
    /// Delegate for sending debug massage
    /// </summary>
    /// <param name="message"></param>
    public delegate void SendDebugMessageDel(string message);

    /// <summary>
    /// To simplify getting the correct datatree for datatype Any
    /// if needed to show SimpleValue Datatypes
    /// </summary>
    public enum AnyType
    {
        /// <summary>
        /// Any is 0 and so the default of an unset AnyType. Members after an inserted one change
        /// their numbers.
        /// </summary>
        Any,
        Real,
        BinaryPV,
        Unsigned,
        Signed,
        Std
    }
}
