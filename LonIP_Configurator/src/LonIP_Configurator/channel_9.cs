/*
 * Holds fixed lookup tables that turn status and setting names into integer codes, plus two small
 * enumerations for resource and node kinds. Each table is a static string-to-int dictionary, built
 * once before the class is first used. Every caller shares the same instances, so an entry added
 * or removed anywhere is seen everywhere. Most tables number their names upward from zero. The
 * reset table instead gives each name its own bit, from 0x01 to 0x80.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace LonIP_Configurator
{
    /// <summary>
    /// Looking up a name that is not in a table with the indexer throws KeyNotFoundException, so
    /// TryGetValue suits unchecked input. Names are matched exactly, so "Broadcast" and "BROADCAST"
    /// are different keys.
    /// </summary>
    class channel_9
    {
        
        #region Channel 9 Dictionaries

        //Static Routing Status
        internal static Dictionary<String, int> m_pc9StaticRoutingStatus = new Dictionary<String, int>()
        {
            {"ACCEPT_ALL", 0x00}, {"BLOCK", 0x01}, {"ACCEPT_NO_REJECT_ALERT", 0x02},
            {"ACCEPT_NO_ALERT", 0x03}, {"ACCEPT_NO_REJECT", 0x04}, {"REJECT_ALL_ALARM", 0x05},
            {"REJECT_ALL", 0x06}, {"ALARM", 0x07}, {"REJECT", 0x08}, {"ALARM_NACK", 0x09}
        };

        //Repeater
        internal static Dictionary<String, int> m_pc9Repeater = new Dictionary<String, int>()
        {
          {"NONE", 0x00}, {"PRIMARY", 0x01}, {"SECONDARY", 0x02}
        };

        //Flow Control
        internal static Dictionary<String, int> m_pc9FlowControl = new Dictionary<String, int>()
        {
          {"SENDENABLE", 0x00}, {"SENDPRIORITY", 0x01}, {"SENDDISABLE", 0x02}
        };

        //LonTalk Auth Type
        internal static Dictionary<String, int> m_pc9LonTalkAuthType = new Dictionary<String, int>()
        {
          {"Broadcast", 0x00}, {"Challenge", 0x01}, {"Challenge+Response", 0x02}, {"Response", 0x03}, 
          {"IN-CDA", 0x04}, {"OUT-CDA", 0x05}
        };

        //Update Messages
        internal static Dictionary<String, int> m_pc9UpdateMsgs = new Dictionary<String, int>()
        {
          {"NONE", 0x00}, {"SELECTED", 0x01}, {"ALL", 0x02}
        };

        //Echo Reply Status
        internal static Dictionary<String, int> m_pc9EchoReplyStatus = new Dictionary<String, int>()
        {
          {"ECHOREPLY", 0x00}, {"NOECHOREPLY", 0x01}
        };

        //Configuration
        internal static Dictionary<String, int> m_pc9Configuration = new Dictionary<String, int>()
        {
          {"UNCONFIGURED", 0x00}, {"CONFIGURED", 0x01}, {"NOLONWORKS", 0x02}, {"BOOT", 0x03}, {"HERALD", 0x04}
        };

        //System Stat
        internal static Dictionary<String, int> m_pc9SystemStat = new Dictionary<String, int>()
        {
            {"NOSTART", 0x00}, {"START", 0x01}, {"DOWN", 0x02}, {"DONE", 0x03}, {"HALT", 0x04}
        };

        //Reset
        internal static Dictionary<String, int> m_pc9Reset = new Dictionary<String, int>()
        {
          {"PWRUP", 0x01}, {"PINRST", 0x02}, {"WDOG", 0x04}, {"BROWNINIT", 0x08}, {"BROWNERR", 0x10}, 
          {"JTAGRST", 0x20}, {"LOLVL", 0x40}, {"PCECC", 0x80}
        };

        #endregion //Channel 9 Dictionaries
    }

    /// <summary>
    /// Flag and Register are 1 and 2, but no member names the value 3 that combining them would
    /// give.
    /// </summary>
    public enum ResourceType
    {
        None = 0x0,
        Flag = 0x1,
        Register = 0x2
    }

    /// <summary>
    /// None is 0, so it is the value of any NodeTypes field left unassigned.
    /// </summary>
    public enum NodeTypes
    {
        None = 0x0,
        Profile = 0x1,
        CPItem = 0x2,
        NVItem = 0x3,
        CPResource = 0x4,
        NVResource = 0x5,
    }
}
