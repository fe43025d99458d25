using System;
using System.IO;
using System.Windows.Forms;

namespace ElveRo.PG5.HelpManagement
{
    /// <summary>
    /// Opens the help file of a program at a topic. The help viewer is a host program: where no
    /// help file stands beside the program, nothing is opened.
    /// </summary>
    public class HelpManager
    {
        public string HelpFiles = "";
        public string Language = "en";

        public HelpManager()
        {
        }

        public HelpManager(string sHelpFile, string sLanguage)
        {
            HelpFiles = sHelpFile;
            Language = sLanguage;
        }

        string HelpFile
        {
            get { return Path.Combine(LanverexLib.GetLanverexPG5ApplicationDirectory(), string.Format(HelpFiles ?? "", Language)); }
        }

        public void ShowTopic(Control parent, string sTopic)
        {
            if (File.Exists(HelpFile))
                Help.ShowHelp(parent, HelpFile, HelpNavigator.Topic, sTopic);
        }

        public void ShowTopic(string sTopic)
        {
            ShowTopic(null, sTopic);
        }

        public void ShowContents(Control parent)
        {
            if (File.Exists(HelpFile))
                Help.ShowHelp(parent, HelpFile);
        }
    }
}
