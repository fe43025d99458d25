/*
 * Gives each object type the ordered list of its property numbers and, from those numbers, the
 * matching property table entries. Each list is written as one string joined from shared
 * comma-separated fragments, and Build splits each string into numbers. The position in the outer
 * array is the object type's number, so the arguments must stay in BACnetObjects order, from
 * analog-input at 0 to access-door at 30. props then maps every number to its BACnetProperties
 * entry.
 */
using System;

namespace DrataVan
{
    /// <summary>
    /// The properties of each object type (indexed by the type's number), in the standard's
    /// order: object-identifier, object-name, object-type, present-value, ...
    /// </summary>
    public class ObjectProps
    {
        /// <summary>
        /// Every list starts with these three numbers: object-identifier 75, object-name 77 and
        /// object-type 79.
        /// </summary>
        const string sCommon = "75,77,79,";
        /// <summary>
        /// Ends with a comma so that the type's own numbers can follow directly. The numbers are
        /// present-value 85, description 28, device-type 31, status-flags 111, event-state 36,
        /// reliability 103, out-of-service 81 and units 117.
        /// </summary>
        const string sAnalog = "85,28,31,111,36,103,81,117,";
        const string sBinary = "85,28,31,111,36,103,81,84,46,4,";
        const string sMulti = "85,28,31,111,36,103,81,74,110,";
        /// <summary>
        /// Starts with a comma so it can follow a fragment that has no trailing comma, as in
        /// "118,106,22" + sEvent. The numbers run from time-delay 113 to event-time-stamps 130.
        /// </summary>
        const string sEvent = ",113,17,45,59,25,52,35,0,72,130";
        /// <summary>
        /// Adds priority-array 87 and relinquish-default 104. It also starts with a comma, for the
        /// same reason as sEvent.
        /// </summary>
        const string sOutput = ",87,104";

        /// <summary>
        /// For example, analog-input joins to
        /// "75,77,79,85,28,31,111,36,103,81,117,118,106,22,113,..." and becomes an array of 24
        /// numbers.
        /// </summary>
        public static int[][] prop = Build(
            sCommon + sAnalog + "118,106,22" + sEvent,                      // analog-input
            sCommon + sAnalog + "65,69,106,22" + sOutput + sEvent,          // analog-output
            sCommon + sAnalog + "22" + sOutput + sEvent,                    // analog-value
            sCommon + sBinary + "16,15,115,33,114,6" + sEvent,              // binary-input
            sCommon + sBinary + "16,15,115,33,114,66,67,40" + sOutput + sEvent, // binary-output
            sCommon + sBinary + "16,15,115,33,114,66,67" + sOutput + sEvent,    // binary-value
            sCommon + "85,28,23",                                           // calendar
            sCommon + "85,28,47,9,2,3",                                     // command
            sCommon + "112,121,120,70,44,12,58,28,98,139,97,96,76,62,107,167,11,73,10,30,155,152,56,57,119,24,116,206,204", // device
            sCommon + "28,37,72,83,78,36,35,0,17,130",                      // event-enrollment
            sCommon + "28,43,42,71,13,99,41",                               // file
            sCommon + "28,53,85",                                           // group
            sCommon + "85,28,111,36,103,81,118,82,60,21,19,20,108,93,94,49,50,26,27,14,61,68,86",   // loop
            sCommon + sMulti + "39,7" + sEvent,                             // multi-state-input
            sCommon + sMulti + "40" + sOutput + sEvent,                     // multi-state-output
            sCommon + "28,17,86,1,102",                                     // notification-class
            sCommon + "92,90,100,29,91,28,48,111,103,81",                   // program
            sCommon + "85,28,32,123,38,174,54,88,111,103,81",               // schedule
            sCommon + "136,150,125,151,135,149,28,124,146,148,147,187",     // averaging
            sCommon + sMulti + "39,7" + sOutput + sEvent,                   // multi-state-value
            sCommon + "28,133,142,143,132,134,22,144,126,131,141,145,137,140,173" + sEvent,      // trend-log
            sCommon, sCommon, sCommon + "85,28,111,36,103,81,187,117,185", sCommon, sCommon, sCommon, sCommon, sCommon,
            sCommon + "28,208,207,211,210",                                 // structured-view
            sCommon);

        /// <summary>
        /// This field must come after prop, because static fields are initialised in text order.
        /// Each number is looked up with GetProperty, so every number used in prop needs an entry
        /// in BACnetProperties.
        /// </summary>
        public static ObjectsProperty[][] props = Array.ConvertAll(prop,
            ids => Array.ConvertAll(ids, id => new ObjectsProperty(BACnetProperties.GetProperty(id))));

        static int[][] Build(params string[] lists)
        {
            // TrimEnd drops a trailing comma, as in sCommon alone ("75,77,79,"). Without it, Split
            // would leave an empty last item that int.Parse rejects with a FormatException.
            return Array.ConvertAll(lists, s => Array.ConvertAll(s.TrimEnd(',').Split(','), int.Parse));
        }
    }
}
