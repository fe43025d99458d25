using System;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

namespace ElveRo.PG5.LanguageManagement
{
    /// <summary>
    /// The texts of a window or class in the language of the suite: the "@key" messages come from
    /// the owner's resources, and a key with no text there is given back as it is.
    /// </summary>
    public class LanguageManager
    {
        /// <summary>The language of every LanguageManager of the process.</summary>
        public static string Language = "en";

        readonly ResourceManager resources;

        public LanguageManager(object owner)
        {
            Type type = owner.GetType();
            if (type.Assembly.GetManifestResourceInfo(type.FullName + ".resources") != null)
                resources = new ResourceManager(type);
        }

        public string CurrentLanguage
        {
            get { return Language; }
        }

        public string GetMessage(string sKey)
        {
            string sText = null;
            if (resources != null)
            {
                try
                {
                    sText = resources.GetString(sKey, new CultureInfo(Language));
                }
                catch (CultureNotFoundException)
                {
                    sText = resources.GetString(sKey);
                }
            }
            return sText ?? sKey;
        }

        /// <summary>Gives the control and its children the texts that the control's resources hold
        /// for the current language ("$this.Text", "name.Text").</summary>
        public void SetControlLanguage(Control control)
        {
            Type type = control.GetType();
            if (type.Assembly.GetManifestResourceInfo(type.FullName + ".resources") == null)
                return;
            CultureInfo culture;
            try
            {
                culture = new CultureInfo(Language);
            }
            catch (CultureNotFoundException)
            {
                culture = CultureInfo.InvariantCulture;
            }
            SetText(new ResourceManager(type), control, "$this", culture);
        }

        static void SetText(ResourceManager rm, Control control, string sName, CultureInfo culture)
        {
            string sText = rm.GetString(sName + ".Text", culture);
            if (sText != null)
                control.Text = sText;
            foreach (Control child in control.Controls)
                if (!string.IsNullOrEmpty(child.Name))
                    SetText(rm, child, child.Name, culture);
        }
    }
}
