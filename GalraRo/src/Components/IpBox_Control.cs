/*
 * Declares an internal interface whose one member gets or sets an IPAddress.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;

namespace GalraRo.Components
{
    [ToolboxItem(true)]
    internal interface IpBox_Control
    {
        // [Summary]
        //     Gets the address value.
        System.Net.IPAddress GetIPAddress { get; set; }

    }
}
