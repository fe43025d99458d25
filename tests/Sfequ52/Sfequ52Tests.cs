/*
 * Runs the sfequ52.exe command-line converter through Programs.Run in a folder of copied sample
 * files, then checks its exit code, its console output and the files it writes. The asserted exit
 * codes are 2 for usage and input errors, 1 for runs that report problems, and 0 for clean
 * conversions. Output files are compared through Lines, so blank lines never affect a comparison.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Suite.Tests.Sfequ52
{
    public class Sfequ52Tests
    {
        /// <summary>A new folder with the sample symbol files.</summary>
        static string SampleFolder()
        {
            // Every test gets its own copies, so files one test writes cannot affect another.
            string sDir = Programs.NewFolder();
            foreach (string sFile in new[] { "symbols.txt", "badname.txt", "tags.sy5" })
                File.Copy(Path.Combine(Programs.Bin, "data", "Sfequ52", sFile), Path.Combine(sDir, sFile));
            return sDir;
        }

        static int Run(string sDir, out string sOut, params string[] args)
        {
            // Returns the process exit code and puts its captured output in sOut; args follow the
            // working folder.
            return Programs.Run("sfequ52.exe", sDir, out sOut, args);
        }

        static string[] Lines(string sFile)
        {
            // Lines drops empty lines, so a trailing newline or blank separator lines do not
            // change the result.
            return File.ReadAllLines(sFile).Where(l => l.Length > 0).ToArray();
        }

        [Fact]
        public void UsageMissingFileAndUnknownFormatReturn2()
        {
            string sDir = SampleFolder(), sOut;
            // With no arguments the program prints usage and returns 2.
            Assert.Equal(2, Run(sDir, out sOut));
            Assert.Contains("Usage", sOut);
            Assert.Equal(2, Run(sDir, out sOut, "nothere.txt"));
            Assert.Contains("File not found", sOut);
            // The file exists, so the failure comes from finding an importer for .abc and not from
            // a missing file.
            File.WriteAllText(Path.Combine(sDir, "x.abc"), "");
            Assert.Equal(2, Run(sDir, out sOut, "x.abc"));
            Assert.Contains("No importer plugin found", sOut);
        }

        [Fact]
        public void AnExtensionThatOnlyBeginsAPluginsOneFindsNoPlugin()
        {
            string sDir = SampleFolder(), sOut;
            // ".sy" is the start of ".sy5" but still finds no plugin, so extensions are matched
            // whole.
            File.WriteAllText(Path.Combine(sDir, "x.sy"), "");
            Assert.Equal(2, Run(sDir, out sOut, "x.sy"));
            Assert.Contains("No importer plugin found", sOut);
        }

        [Fact]
        public void ConvertsTextToTextAndBack()
        {
            string sDir = SampleFolder(), sOut;
            // the text exporter always reports that it keeps only four columns: exit code 1
            Assert.Equal(1, Run(sDir, out sOut, "symbols.txt", "out.txt"));
            Assert.Equal(1, Run(sDir, out sOut, "out.txt", "back.txt"));
            // After two passes both outputs equal the source's non-empty lines, so these four
            // columns survive text to text unchanged.
            string[] expected = Lines(Path.Combine(sDir, "symbols.txt"));
            Assert.Equal(expected, Lines(Path.Combine(sDir, "out.txt")));
            Assert.Equal(expected, Lines(Path.Combine(sDir, "back.txt")));
        }

        [Fact]
        public void FilterWritesTheSelectedSymbols()
        {
            string sDir = SampleFolder(), sOut;
            // Of the sample symbols, only Plant.Pump_Speed has type R and a comment starting with
            // "pump", so it is the only row written after the header.
            Run(sDir, out sOut, "symbols.txt", "r.txt", "/f=Type = 'R' AND Comment LIKE 'pump*'");
            Assert.Equal(new[] { "SYMBOLNAME\tTYPE\tADDRESS\tCOMMENT", "Plant.Pump_Speed\tR\t2001\tpump speed" },
                Lines(Path.Combine(sDir, "r.txt")));
        }

        [Fact]
        public void TagFilterAndTagList()
        {
            string sDir = SampleFolder(), sOut;
            // The OR lets Pump in by its motor tag and Speed by its type R; /l writes the tags it
            // found, one per line, as io then motor.
            Run(sDir, out sOut, "tags.sy5", "t.txt", "/f=Tag=motor OR Type = 'R'", "/l=tags.lst");
            Assert.Equal(new[] { "SYMBOLNAME\tTYPE\tADDRESS\tCOMMENT", "Pump\tO\t10\tpump", "Speed\tR\t100\t" },
                Lines(Path.Combine(sDir, "t.txt")));
            Assert.Equal(new[] { "io", "motor" }, Lines(Path.Combine(sDir, "tags.lst")));
        }

        [Fact]
        public void NoIncludeAndNoGroupOptions()
        {
            string sDir = SampleFolder(), sOut;
            // Giving only the extension names the output after the input, which is why symbols.sy5
            // is read next.
            Assert.Equal(0, Run(sDir, out sOut, "symbols.txt", ".sy5"));
            string sAll = File.ReadAllText(Path.Combine(sDir, "symbols.sy5"));
            Assert.Contains("$IFINC", sAll);
            Assert.Contains("$GROUP Plant", sAll);
            // With /ni and /ng, neither $IFINC nor $GROUP is written, and Plant.Valve appears with
            // its full dotted name on a PEQU line.
            Assert.Equal(0, Run(sDir, out sOut, "symbols.txt", "plain.sy5", "/ni", "/ng"));
            string sPlain = File.ReadAllText(Path.Combine(sDir, "plain.sy5"));
            Assert.DoesNotContain("$IFINC", sPlain);
            Assert.DoesNotContain("$GROUP", sPlain);
            Assert.Contains("Plant.Valve\tPEQU\tO\t32", sPlain);
        }

        [Fact]
        public void BadNameIsReportedInTheErrorFile()
        {
            string sDir = SampleFolder(), sOut;
            // /errf=def sends errors to badname.ier, named after the input, and not to the
            // console, yet the exit code is still 1.
            Assert.Equal(1, Run(sDir, out sOut, "badname.txt", "b.txt", "/errf=def"));
            Assert.DoesNotContain("Error", sOut);
            string sErrors = File.ReadAllText(Path.Combine(sDir, "badname.ier"));
            // reported once: the text plug-in both reads and writes, and its errors count in the exit code
            Assert.Single(Lines(Path.Combine(sDir, "badname.ier")), l => l.Contains("NameInvalidFirstChar (6005): 1Bad"));
            // Good_One is valid, so only the bad name is reported.
            Assert.DoesNotContain("Good_One", sErrors);
        }
    }
}
