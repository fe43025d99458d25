/*
 * Runs LonIPCompiler.exe on a copy of the sample .lip, .pcd and net-settings file and reads the
 * .5lp it writes as big-endian bytes. After a header holding the file size at offset 18 and 13
 * section offsets from offset 36, each section starts with a 2-byte id, a 2-byte value 1 and a
 * 4-byte length. Its data is then padded to an even size. The tests check this layout, where the
 * net settings come from, how the .pcd's flags and registers fill the media pointers, and which
 * inputs make the compiler return 1.
 */
using System;
using System.IO;
using Xunit;

namespace Suite.Tests.LonIPCompiler
{
    public class CompilerTests
    {
        /// <summary>
        /// The section offsets are 4 bytes apart from 36, so 64, 68 and 84 are the 8th, 9th and
        /// 13th: 36 + 4*7, 36 + 4*8 and 36 + 4*12.
        /// </summary>
        const int FileOffset_FileSize = 18, FileOffset_oFpDesc = 36, FileOffset_oNvMapping = 64,
                  FileOffset_oCpMapping = 68, FileOffset_oNetSettings = 84;

        [Fact]
        public void NoLipFileGivesExitCode1()
        {
            string sOut;
            // An empty folder and no arguments leave the compiler no .lip to compile.
            Assert.Equal(1, Programs.Run("LonIPCompiler.exe", Programs.NewFolder(), out sOut));
        }

        /// <summary>A new folder with the sample .lip, .pcd and LonIP_NetSettings.txt.</summary>
        static string SampleFolder()
        {
            string sDir = Programs.NewFolder();
            foreach (string sFile in new[] { "sample.lip", "sample.pcd", "LonIP_NetSettings.txt" })
                File.Copy(Path.Combine(Programs.Bin, "data", "LonIPCompiler", sFile), Path.Combine(sDir, sFile));
            return sDir;
        }

        static int Compile(string sDir, params string[] args)
        {
            string sOut;
            return Programs.Run("LonIPCompiler.exe", sDir, out sOut, args);
        }

        /// <summary>
        /// Both read big-endian. In BE32 a first byte of 0x80 or more makes the int negative, and
        /// the uint cast keeps the same 32 bits.
        /// </summary>
        static int BE16(byte[] b, int i) { return (b[i] << 8) | b[i + 1]; }
        static uint BE32(byte[] b, int i) { return (uint)((b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]); }

        [Fact]
        public void CompilesTheSampleWithItsSchemaInto5lp()
        {
            string sDir = SampleFolder();
            Assert.Equal(0, Compile(sDir, "sample.lip", "sample.pcd", Path.Combine(Programs.Bin, "LonIP_config.xsd"), "PG5=20100"));
            byte[] b = File.ReadAllBytes(Path.Combine(sDir, "sample.5lp"));
            // 0x7700 sits at offset 0, one below the first section id, 0x7701.
            Assert.Equal(0x7700, BE16(b, 0));
            Assert.Equal((uint)b.Length, BE32(b, FileOffset_FileSize));
            // Six bytes from offset 22, shown as a dash-separated hex string.
            Assert.Equal("00-11-22-33-44-55", BitConverter.ToString(b, 22, 6));
            // Offset 88 is the 8-byte section header plus 80 bytes, where the node name starts;
            // its zero byte is included.
            Assert.Equal("RoomCtrl\0", System.Text.Encoding.ASCII.GetString(b, 88, 9));
        }

        static string NetSettings(string sDir)
        {
            byte[] b = File.ReadAllBytes(Path.Combine(sDir, "sample.5lp"));
            // The 13th offset points to the section with id 0x770D, that is 0x7701 + 12; its 14
            // data bytes follow the 8-byte section header.
            int i = (int)BE32(b, FileOffset_oNetSettings);
            Assert.Equal(0x770D, BE16(b, i));
            return BitConverter.ToString(b, i + 8, 14);
        }

        [Fact]
        public void NetSettingsComeFromTheCommandLineTheFFileOrTheFileBesideTheLip()
        {
            string sDir = SampleFolder();
            Assert.Equal(0, Compile(sDir, "sample.lip", "sample.pcd"));
            // LonIP_NetSettings.txt: 192.0.2.10, 1700, 1701, 198.51.100.7, 1702
            Assert.Equal("C0-00-02-0A-06-A4-06-A5-C6-33-64-07-06-A6", NetSettings(sDir));

            // The -f file skips a ; line and a // line and allows spaces around names and =. The
            // commented-out NATIP comes out as four zero bytes, and CSPORT=2000 as 07-D0.
            File.WriteAllText(Path.Combine(sDir, "net.txt"),
                "; comment\n  CSIP = 203.0.113.5\nCSPORT=2000\n// NATIP=1.2.3.4\nNATPORT=2002\n");
            Assert.Equal(0, Compile(sDir, "-fnet.txt", "sample.lip", "sample.pcd"));
            Assert.Equal("CB-00-71-05-07-D0-06-5C-00-00-00-00-07-D2", NetSettings(sDir));

            // The command line goes before the -f file; ports not given keep 1629 and 1628.
            Assert.Equal(0, Compile(sDir, "sample.lip", "sample.pcd", "-fnet.txt", "CSIP=10.1.2.3", "NATPORT=3"));
            // None of net.txt's values appear. CSIP is 0A-01-02-03, both ports not given are 06-5D
            // and 06-5C, NATIP is zero, and NATPORT=3 is 00-03.
            Assert.Equal("0A-01-02-03-06-5D-06-5C-00-00-00-00-00-03", NetSettings(sDir));

            // A -f file that does not exist makes the compiler return 1.
            Assert.Equal(1, Compile(sDir, "sample.lip", "sample.pcd", "-fmissing.txt"));
        }

        [Fact]
        public void HelpCompilesNothingAndVerboseStillCompiles()
        {
            string sDir = SampleFolder();
            // -h makes the compiler return 1 without writing a .5lp, even with both inputs given;
            // -v may stand between the inputs.
            Assert.Equal(1, Compile(sDir, "-h", "sample.lip", "sample.pcd"));
            Assert.False(File.Exists(Path.Combine(sDir, "sample.5lp")));
            Assert.Equal(0, Compile(sDir, "sample.lip", "-v", "sample.pcd"));
            Assert.True(new FileInfo(Path.Combine(sDir, "sample.5lp")).Length > 0);
        }

        [Fact]
        public void InvalidLipIsRefused()
        {
            string sDir = SampleFolder();
            string sLip = File.ReadAllText(Path.Combine(sDir, "sample.lip"));
            File.WriteAllText(Path.Combine(sDir, "unknown.lip"), sLip.Replace("<dir>output</dir>", "<direction>output</direction>"));
            Assert.Equal(1, Compile(sDir, "unknown.lip", "sample.pcd", Path.Combine(Programs.Bin, "LonIP_config.xsd")));
            // A refused .lip still leaves an empty .5lp behind; FileInfo.Length would throw if the
            // file were absent.
            Assert.Equal(0, new FileInfo(Path.Combine(sDir, "unknown.5lp")).Length);

            // xmlVersion 1 is refused even without the schema argument.
            File.WriteAllText(Path.Combine(sDir, "version.lip"), sLip.Replace("xmlVersion=\"0\"", "xmlVersion=\"1\""));
            Assert.Equal(1, Compile(sDir, "version.lip", "sample.pcd"));
            Assert.Equal(0, new FileInfo(Path.Combine(sDir, "version.5lp")).Length);
        }

        [Fact]
        public void ByteStringEndingInASingleDigitCompiles()
        {
            string sDir = SampleFolder();
            string sLip = File.ReadAllText(Path.Combine(sDir, "sample.lip"));
            // 0x1 has an odd count of hex digits, and compiling it must still succeed.
            File.WriteAllText(Path.Combine(sDir, "sample.lip"), sLip.Replace("<ConfigurationPropertyReadOnlyFile>0x01<", "<ConfigurationPropertyReadOnlyFile>0x1<"));
            Assert.Equal(0, Compile(sDir, "sample.lip", "sample.pcd"));
        }

        [Fact]
        public void SectionsFollowEachOtherBigEndianAsTheHeaderPointsThem()
        {
            string sDir = SampleFolder();
            Assert.Equal(0, Compile(sDir, "sample.lip", "sample.pcd"));
            byte[] b = File.ReadAllBytes(Path.Combine(sDir, "sample.5lp"));
            // NodeDesc: 80 bytes and the name "RoomCtrl" with its zero byte, made even.
            int iNext = 8 + 90;
            // Each of the 13 header offsets must point exactly where the previous section ended,
            // so any gap or overlap fails.
            for (int i = 0; i < 13; i++)
            {
                int iSection = (int)BE32(b, FileOffset_oFpDesc + 4 * i);
                Assert.Equal(iNext, iSection);
                Assert.Equal(0x7701 + i, BE16(b, iSection));
                Assert.Equal(1, BE16(b, iSection + 2));
                uint length = BE32(b, iSection + 4);
                // Data is padded to an even size by (length + 1) / 2 * 2: a length of 5 takes 6
                // bytes, and a length of 6 also takes 6.
                iNext = iSection + 8 + (int)(length + 1) / 2 * 2;
            }
            // The last section must end exactly at the end of the file.
            Assert.Equal(b.Length, iNext);
            // FpDesc: 34-byte name, then Capability, nNvDesc, nCpDesc, nFb and key in the .lip's order.
            Assert.Equal("00-00-00-00-00-02-00-02-00-01-21-34", BitConverter.ToString(b, 98 + 8 + 34, 12));
        }

        [Fact]
        public void MediaPointersComeFromTheFlagsAndRegistersOfThePcd()
        {
            string sDir = SampleFolder();
            // Each line is a symbol, a media letter and an address; fLampOn is an input, I, which
            // gives no pointer.
            File.WriteAllText(Path.Combine(sDir, "sample.pcd"),
                "rSetpoint R 0\nrLampValue R 1000\nfLampOn I 200\nrMaxSendTime F 7\n");
            Assert.Equal(0, Compile(sDir, "sample.lip", "sample.pcd"));
            byte[] b = File.ReadAllBytes(Path.Combine(sDir, "sample.5lp"));
            // +8 skips each mapping section's header. Entries are 12 bytes apart, with the media
            // pointer at offset 8 of each.
            int iNv = (int)BE32(b, FileOffset_oNvMapping) + 8, iCp = (int)BE32(b, FileOffset_oCpMapping) + 8;
            Assert.Equal(0x04000000u, BE32(b, iNv + 8));        // R 0
            Assert.Equal(0x04000FA0u, BE32(b, iNv + 12 + 8));   // R 1000
            Assert.Equal(0u, BE32(b, iNv + 24 + 8));            // an input is no flag or register
            Assert.Equal(0x010000C9u, BE32(b, iNv + 36 + 8));   // <PcdMediaPointer> in hex
            Assert.Equal(0x01000007u, BE32(b, iCp + 8));        // F 7
            Assert.Equal(0u, BE32(b, iCp + 12 + 8));            // rLocation is not in the .pcd
        }
    }
}
