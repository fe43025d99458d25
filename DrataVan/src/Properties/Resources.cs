using System.Drawing;

namespace DrataVan.Properties
{
    /// <summary>
    /// The images of the edit menu: blank placeholders of the icons' size.
    /// </summary>
    internal class Resources
    {
        internal static Bitmap Cut { get { return new Bitmap(16, 16); } }
        internal static Bitmap Copy { get { return new Bitmap(16, 16); } }
        internal static Bitmap Paste { get { return new Bitmap(16, 16); } }
        internal static Bitmap Delete { get { return new Bitmap(16, 16); } }
    }
}
