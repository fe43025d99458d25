// Stand-in for Syncfusion's docking: the buttons of a docked window's caption. The stand-in's
// captions show a close button when the collection holds one.
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Tools
{
    public class CaptionButtonsCollection : List<CaptionButton>
    {
        public void MergeWith(CaptionButtonsCollection buttons, bool bReplace)
        {
            foreach (CaptionButton button in buttons)
            {
                if (bReplace || !Exists(b => b.Type == button.Type))
                    Add(button);
            }
        }
    }
}
