using System.Net;
using System.Windows.Forms;

namespace GalraRo.Components
{
    /// <summary>
    /// A box for an IPv4 address; GetIPAddress is null while the text is no address.
    /// </summary>
    public class IpBox : TextBox, IpBox_Control
    {
        public IPAddress GetIPAddress
        {
            get
            {
                IPAddress address;
                return Text.Split('.').Length == 4 && IPAddress.TryParse(Text, out address) ? address : null;
            }
            set { Text = value == null ? "" : value.ToString(); }
        }
    }
}
