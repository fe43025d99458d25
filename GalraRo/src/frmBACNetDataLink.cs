/*
 * Shows and edits both sections of pcd3Datalink, which the caller must set before showing the
 * form, because Load reads from it. Load copies the IP and PTP settings into the rows and takes a
 * copy of the password list; the Password button appends to that copy only. Accept parses the
 * ports and the BBMD table lines, and only after all of them pass does it write every field back,
 * replacing the BBMD and password lists as a whole. Cancel therefore leaves pcd3Datalink as it
 * was.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using GalraRo.Components;

namespace GalraRo
{
    /// <summary>
    /// The datalinks of the controller: BACnet/IP (network, UDP port, operation mode: normal,
    /// foreign device with its BBMD, or BBMD with its table) and BACnet PTP (network, serial port,
    /// baud rate, time-outs and the passwords, entered in frmPwdIn). The ports are shown in hex
    /// when the general settings say so.
    /// </summary>
    public class frmBACNetDataLink : RowsForm
    {
        public PCD3Datalink pcd3Datalink;
        private bool bHex;
        private CheckBox cb_IpEnable;
        private NumericUpDown ud_IpNetwork;
        private TextBox tb_UdpPort;
        private ComboBox cb_OpMode;
        private IpBox ip_Fd;
        private TextBox tb_FdPort;
        private TextBox tb_Bbmd;
        private CheckBox cb_PtpEnable;
        private NumericUpDown ud_PtpNetwork;
        private NumericUpDown ud_PtpPort;
        private NumericUpDown ud_Baud;
        private ListBox lb_Pwd;
        private ArrayList alPwd;

        public frmBACNetDataLink(PCD3Config config) : base("Datalink")
        {
            // Read once when the form is built, so changing the general settings later does not
            // affect a dialog that is already open.
            bHex = config.ConfigGeneral.bHexPorts;
            cb_IpEnable = AddRow(null, NewCheck("BACnet/IP", true));
            ud_IpNetwork = AddRow("IP network:", NewNumber(1, 65534));
            tb_UdpPort = AddRow("UDP port:", new TextBox());
            cb_OpMode = AddRow("Operation mode:", NewChoice("normal", "foreign device", "BBMD"));
            ip_Fd = AddRow("BBMD address:", new IpBox());
            tb_FdPort = AddRow("BBMD port:", new TextBox());
            tb_Bbmd = new TextBox();
            tb_Bbmd.Multiline = true;
            tb_Bbmd.Height = 60;
            AddRow("BBMD table:", tb_Bbmd);
            cb_PtpEnable = AddRow(null, NewCheck("BACnet PTP", false));
            ud_PtpNetwork = AddRow("PTP network:", NewNumber(1, 65534));
            ud_PtpPort = AddRow("Serial port:", NewNumber(0, 255));
            ud_Baud = AddRow("Baud rate:", NewNumber(0, 115200));
            lb_Pwd = new ListBox();
            lb_Pwd.Height = 50;
            AddRow("Passwords:", lb_Pwd);
            Button bu_Pwd = AddRow(null, new Button());
            bu_Pwd.Text = "Password...";
            bu_Pwd.Width = 100;
            bu_Pwd.Click += new EventHandler(bu_Pwd_Click);
            Load += new EventHandler(frmBACNetDataLink_Load);
        }

        private static NumericUpDown NewNumber(int nMin, int nMax)
        {
            NumericUpDown ud = new ExtendedComponents.ExtNumericUpDown();
            ud.Minimum = nMin;
            ud.Maximum = nMax;
            return ud;
        }

        private string PortText(int nPort)
        {
            // For example, 8080 shows as "0x1F90" in hex mode; X4 pads to four digits, so 255
            // becomes "0x00FF".
            return bHex ? "0x" + nPort.ToString("X4") : nPort.ToString();
        }

        private static bool ParsePort(string s, out int nPort)
        {
            s = s.Trim();
            // Either form parses whatever the display mode is. Only a lowercase "0x" prefix is
            // seen as hex; "0X1F90" goes to the decimal parse and fails. Port 0, and hex values
            // such as FFFFFFFF that parse to -1, fail the 1 to 65535 range check.
            bool bOk = s.StartsWith("0x") ? int.TryParse(s.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out nPort) : int.TryParse(s, out nPort);
            return bOk && nPort > 0 && nPort < 65536;
        }

        private void frmBACNetDataLink_Load(object sender, EventArgs e)
        {
            PCD3Datalink.IP ip = pcd3Datalink.ip;
            cb_IpEnable.Checked = ip.bEnable;
            ud_IpNetwork.Value = ip.nNetworkNo;
            tb_UdpPort.Text = PortText(ip.nUDPPort);
            // The index follows the order of the mode list: 0 normal, 1 foreign device, 2 BBMD.
            cb_OpMode.SelectedIndex = ip.nOPMode;
            ip_Fd.Text = ip.fd.sAddr;
            tb_FdPort.Text = PortText(ip.fd.nPort);
            foreach (BACnet_BBMD_ListFormat bbmd in ip.bbmd.alAddr)
                tb_Bbmd.AppendText(bbmd.sAddr + " " + bbmd.sMask + " " + PortText(bbmd.nPort) + Environment.NewLine);
            PCD3Datalink.PTP ptp = pcd3Datalink.ptp;
            cb_PtpEnable.Checked = ptp.bEnable;
            ud_PtpNetwork.Value = ptp.nNetworkNo;
            ud_PtpPort.Value = ptp.port.nLanverexPort;
            ud_Baud.Value = ptp.port.nBaudRate;
            // A copy, so passwords added in this dialog reach ptp only through Accept.
            alPwd = new ArrayList(ptp.alPwd);
            foreach (BACnet_PTP_ListPwd pwd in alPwd)
                lb_Pwd.Items.Add(pwd.sIdentification);
        }

        private void bu_Pwd_Click(object sender, EventArgs e)
        {
            frmPwdIn frm = new frmPwdIn();
            if (frm.ShowDialog(this) != DialogResult.OK)
                return;
            BACnet_PTP_ListPwd pwd = new BACnet_PTP_ListPwd();
            pwd.sPassword = frm.tb_Pwd.Text;
            pwd.sIdentification = frm.tb_Ident.Text;
            alPwd.Add(pwd);
            lb_Pwd.Items.Add(pwd.sIdentification);
        }

        protected override bool Accept()
        {
            int nUdpPort, nFdPort;
            // Both port boxes must hold a valid port in every operation mode, so an empty BBMD
            // port blocks OK even in normal mode.
            if (!ParsePort(tb_UdpPort.Text, out nUdpPort) || !ParsePort(tb_FdPort.Text, out nFdPort))
                return Refuse(string.Format(Strings.PcdStrings.ERR_VALUE_RANGE, 1, 65535));
            // Only foreign device mode (index 1) needs an address; a null result from GetIPAddress
            // is treated as an invalid entry.
            if (cb_OpMode.SelectedIndex == 1 && ip_Fd.GetIPAddress == null)
                return Refuse(string.Format(Strings.PcdStrings.ERR_VALUE_FORMAT, ip_Fd.Text, "IP address"));
            ArrayList alBbmd = new ArrayList();
            foreach (string sLine in tb_Bbmd.Lines)
            {
                string[] parts = sLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                    continue;
                // A separate IpBox is used only to test whether the first part reads as an
                // address.
                IpBox check = new IpBox();
                BACnet_BBMD_ListFormat bbmd = new BACnet_BBMD_ListFormat();
                check.Text = bbmd.sAddr = parts[0];
                if (parts.Length != 3 || check.GetIPAddress == null || !ParsePort(parts[2], out bbmd.nPort))
                    return Refuse(string.Format(Strings.PcdStrings.ERR_VALUE_FORMAT, sLine, "BBMD entry (address mask port)"));
                bbmd.sMask = parts[1];
                alBbmd.Add(bbmd);
            }
            // Reached only after every check has passed, so a refused entry leaves pcd3Datalink
            // unchanged.
            PCD3Datalink.IP ip = pcd3Datalink.ip;
            ip.bEnable = cb_IpEnable.Checked;
            ip.nNetworkNo = (int)ud_IpNetwork.Value;
            ip.nUDPPort = nUdpPort;
            ip.nOPMode = cb_OpMode.SelectedIndex;
            ip.fd.sAddr = ip_Fd.Text;
            ip.fd.nPort = nFdPort;
            ip.bbmd.alAddr = alBbmd;
            PCD3Datalink.PTP ptp = pcd3Datalink.ptp;
            ptp.bEnable = cb_PtpEnable.Checked;
            ptp.nNetworkNo = (int)ud_PtpNetwork.Value;
            ptp.port.nLanverexPort = (int)ud_PtpPort.Value;
            ptp.port.nBaudRate = (int)ud_Baud.Value;
            ptp.alPwd = alPwd;
            return true;
        }
    }
}
