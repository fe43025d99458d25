using System.Text;
using System.Net;

namespace ElveRo.PG5.SRIOBuilder
{
    /// <summary>
    /// Extends the IPAddress class with addition utility functions.
    /// </summary>
    internal static class IPAddressExtended
    {
        /// <summary>
        /// Get the IP adress to be used as broadcast for an sub-network.
        /// </summary>
        /// <param name="ipAddress">The IP address</param>
        /// <param name="subnetMask">The sub-network mask.</param>
        /// <returns>The network broadcast IP address.</returns>
        public static IPAddress GetIPAddressBroadcast(IPAddress ipAddress, IPAddress subnetMask)
        {
            // Only bytes 0 to 3 are read, so the input must be IPv4; a shorter byte array throws.
            byte[] ipAddressBytes = ipAddress.GetAddressBytes();
            uint ipAddressByte = 0;
            // The bytes are packed in reverse order, so byte 0 ends up in the low-order position,
            // which is the layout the IPAddress(long) constructor expects.
            for (int i = 3; i >= 0; i--)
            {
                ipAddressByte = (ipAddressByte << 8) + ipAddressBytes[i];
            }

            byte[] subnetMaskBytes = subnetMask.GetAddressBytes();
            uint subnetMaskByte = 0;
            for (int i = 3; i >= 0; i--)
            {
                subnetMaskByte = (subnetMaskByte << 8) + subnetMaskBytes[i];
            }

            // Inverting the mask sets every host bit to 1.
            uint invertSubnetMask = subnetMaskByte ^ 0xFFFFFFFF;

            uint result = ipAddressByte | invertSubnetMask;
            return new IPAddress(result);
        }

        /// <summary>
        /// This function pads the IP address string with a space so that its length becomes odd.
        /// </summary>
        /// <param name="ipAddress">The IP address whos length has to be adapted.</param>
        /// <returns>The aligned IP address.</returns>
        public static string IPAddressToAlignedString(IPAddress ipAddress)
        {

            StringBuilder sb = new StringBuilder(ipAddress.ToString());
            if (sb.Length % 2 == 0)
                sb.Append(" ");

            return sb.ToString();
        }

        /// <summary> This function return the length of an IP address string </summary>
        ///
        /// <param name="ipAddress">The IP address whos length is required.</param>
        ///
        /// <returns> The length. </returns>
        public static int IPAddressStringAlignedLength(IPAddress ipAddress)
        {
            int length = ipAddress.ToString().Length;
            // This gives the same length as IPAddressToAlignedString returns, so the two methods
            // must stay in step.
            if (length % 2 == 0)
                length++;

            return length;
        }
    }
}
