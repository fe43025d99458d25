using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using DrataVan;

namespace Suite.Tests.DrataVan
{
    /// <summary>
    /// Opens DrataVan's editor of a data type on a value, as the property list does
    /// (DatatypeInterface.Edit), lets the test edit the dialog, presses OK and gives the text
    /// that comes back (null when the editor was left with Cancel). Message boxes are answered
    /// with Reply and their texts kept; an editor that refuses its OK is then cancelled.
    /// </summary>
    public sealed class Editor : IDisposable
    {
        public List<string> Messages = new List<string>();
        /// <summary>The answer to message boxes.</summary>
        public DialogResult Reply = DialogResult.OK;
        /// <summary>Edits a dialog before its OK; the editor comes first, then the dialogs that it opens.</summary>
        public Action<Form> Edit = f => { };
        readonly Timer timer = new Timer();
        readonly HashSet<Form> done = new HashSet<Form>();
        readonly List<Form> answered = new List<Form>();

        public Editor()
        {
            timer.Interval = 30;
            timer.Tick += (s, e) => Answer();
            timer.Start();
        }

        public string Open(DataType type, string sValue)
        {
            DatatypeInterface dti = new DatatypeInterface();
            dti.SetPropertyValue(sValue);
            return dti.Edit(type, null, false) ? dti.GetPropertyValue() : null;
        }

        void Answer()
        {
            foreach (Form f in new List<Form>(Forms()))
            {
                if (f.IsDisposed || !f.Visible || !f.Modal)
                    continue;
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                if (text != null)
                {
                    Messages.Add((string)text.GetValue(f));
                    f.DialogResult = Reply;
                    continue;
                }
                if (!done.Add(f))
                    continue;   // being edited (a dialog of it is open) or answered
                answered.Add(f);
                // a timer does not tick inside its own tick: another one answers the dialogs that this one opens
                using (Timer nested = new Timer())
                {
                    nested.Interval = 30;
                    nested.Tick += (s, e) => Answer();
                    nested.Start();
                    Edit(f);
                    if (!f.IsDisposed && f.Visible && f.DialogResult == DialogResult.None)
                        Click(f, "OK");
                }
                // still open after OK (its message box answered meanwhile): the value was refused
                if (!f.IsDisposed && f.Visible && f.DialogResult == DialogResult.None)
                    f.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>Clicks the button of the form with this text.</summary>
        public static void Click(Control c, string sText)
        {
            Button b = Find<Button>(c, x => x.Text == sText && x.Visible);
            typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(b, new object[] { EventArgs.Empty });
        }

        /// <summary>The first control of type T (depth first) that fits.</summary>
        public static T Find<T>(Control c, Func<T, bool> fits) where T : Control
        {
            foreach (Control child in c.Controls)
            {
                if (child is T && fits((T)child))
                    return (T)child;
                T found = Find(child, fits);
                if (found != null)
                    return found;
            }
            return null;
        }

        public static T Field<T>(object o, string sName)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                    return (T)f.GetValue(o);
            }
            throw new MissingFieldException(sName);
        }

        static IEnumerable<Form> Forms()
        {
            foreach (Form f in Application.OpenForms)
                yield return f;
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
            // the dialogs that their callers leave undisposed go now, each before its owner: under
            // Mono a dialog finalized after its owner lays out the disposed owner and fails
            answered.Reverse();
            foreach (Form f in answered)
                f.Dispose();
            foreach (Form f in new List<Form>(Forms()))
                f.Dispose();
            Application.DoEvents();
        }
    }
}
