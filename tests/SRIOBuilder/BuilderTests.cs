/*
 * Runs SRIOBuilder.exe on a copy of the test network data and checks the sources it writes for the
 * manager and for each station. It also checks that unchanged outputs are left alone unless
 * /rebuildall is given, and which exit codes bad input gives. CopyNetwork makes a fresh folder per
 * test so runs don't share output; Build returns the process exit code and discards the printed
 * text.
 */
using System;
using System.IO;
using Xunit;

namespace Suite.Tests.SRIOBuilder
{
    public class BuilderTests
    {
        const string sNet = "RIO Network.saiario";

        static string CopyNetwork()
        {
            string sDir = Programs.NewFolder();
            string sData = Path.Combine(Programs.Bin, "data", "SRIOBuilder");
            foreach (string sFile in Directory.GetFiles(sData, "*", SearchOption.AllDirectories))
            {
                // Substring removes the data folder and its separator, so the relative path,
                // subfolders included, is rebuilt under the new folder.
                string sDest = Path.Combine(sDir, sFile.Substring(sData.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(sDest));
                File.Copy(sFile, sDest);
            }
            return sDir;
        }

        static int Build(string sDir, params string[] args)
        {
            string sOut;
            return Programs.Run("SRIOBuilder.exe", sDir, out sOut, args);
        }

        [Fact]
        public void WritesTheSourcesOfTheMasterAndOfEachStation()
        {
            string sDir = CopyNetwork();
            // Exit code 0 is a successful build from the device file and the network file.
            Assert.Equal(0, Build(sDir, "Master.saiadev", sNet));

            string sMaster = File.ReadAllText(Path.Combine(sDir, "Master.srcrio"));
            Assert.Contains("DBX 18", sMaster);
            Assert.Contains("WORD\t2\t\t; Number of remote stations", sMaster);
            Assert.Contains("STRING\t\"192.168.10.12\"\t\t; Slave IP address", sMaster);
            Assert.Contains("DWORD\t800\t\t; Slave timeout (ms)", sMaster);
            Assert.Contains("SYMBOL\tRIO.RIO1.Setpoints\t\t; Source", sMaster);
            Assert.Contains("DWORD\t500\t\t; Transfer interval", sMaster);

            // Each station's source is written to a subfolder named after the station.
            string sRIO1 = File.ReadAllText(Path.Combine(sDir, "RIO1", "RIO1.srcrio"));
            Assert.Contains("DBX 17", sRIO1);
            Assert.Contains("DWORD\t800\t\t; Timeout", sRIO1);
            Assert.Contains("STRING\t\"192.168.10.1 \"\t\t; Master IP address", sRIO1);
            Assert.Contains("SYMBOL\tS.RIO.Setpoints\t\t; Destination", sRIO1);
            Assert.Contains("SYMBOL\tRIO.RIO1.DiagFlags\t\t; Destination", sRIO1);

            string sRIO2 = File.ReadAllText(Path.Combine(sDir, "RIO2", "RIO2.srcrio"));
            Assert.Contains("DWORD\t500\t\t; Timeout", sRIO2);
            Assert.Contains("SYMBOL\tS.IO.Slot0.DigitalOutput\t\t; Destination", sRIO2);
        }

        [Fact]
        public void RewritesTheSourcesOnlyWhenChangedOrAskedTo()
        {
            string sDir = CopyNetwork();
            string sRIO2 = Path.Combine(sDir, "RIO2", "RIO2.srcrio");
            Assert.Equal(0, Build(sDir, "Master.saiadev", sNet));
            DateTime old = new DateTime(2020, 1, 1);
            // The write time is set to a fixed old value, so a build that leaves the file alone
            // keeps that time.
            File.SetLastWriteTime(sRIO2, old);

            Assert.Equal(0, Build(sDir, "Master.saiadev", sNet));
            Assert.Equal(old, File.GetLastWriteTime(sRIO2));
            // No .srcri$ file is left beside the source after the build.
            Assert.False(File.Exists(Path.ChangeExtension(sRIO2, ".srcri$")));

            // /rebuildall writes the file even with no change, so its write time moves.
            Assert.Equal(0, Build(sDir, "Master.saiadev", sNet, "/rebuildall"));
            Assert.NotEqual(old, File.GetLastWriteTime(sRIO2));
        }

        [Fact]
        public void RefusesWrongArgumentsFilesAndNetworks()
        {
            string sDir = CopyNetwork();
            // Exit code 1 marks a missing network argument or an unknown switch, and 2 a network
            // file that does not exist.
            Assert.Equal(1, Build(sDir, "Master.saiadev"));
            Assert.Equal(1, Build(sDir, "Master.saiadev", sNet, "/all"));
            Assert.Equal(2, Build(sDir, "Master.saiadev", "missing.saiario"));

            string sNetPath = Path.Combine(sDir, sNet);
            // Changing the network type makes the builder exit with 3 and write no manager source.
            File.WriteAllText(sNetPath, File.ReadAllText(sNetPath).Replace("NetworkType=Ethernet RIO", "NetworkType=Profi-S-IO"));
            Assert.Equal(3, Build(sDir, "Master.saiadev", sNet));
            Assert.False(File.Exists(Path.Combine(sDir, "Master.srcrio")));
        }
    }
}
