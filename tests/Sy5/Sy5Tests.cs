/*
 * Tests the symbol converter sfequ52.exe by running it under Mono in a fresh temporary folder, and
 * the .sy5 handler it loads by calling it in-process. Most tests chain conversions so that one
 * run's output file is the next run's input. The results are then compared in one of two ways: as
 * sorted non-empty lines, which ignores line order, or as exact file text. Failing input is
 * checked through the exit code and the printed message, which includes standard error.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using ElveRo.PG5.DBInterface;
using ElveRo.PG5.SymbolDB;
using ElveRo.PG5.SymUtils;
using Xunit;

namespace Suite.Tests.Sy5
{
    public class Sy5Tests
    {
        /// <summary>A new folder with the sample .sy5 files.</summary>
        static string SampleFolder()
        {
            // Every test gets its own folder, so the output files of tests running side by side
            // never collide.
            string sDir = Programs.NewFolder();
            foreach (string sFile in new[] { "plant.sy5", "bad.sy5" })
                File.Copy(Path.Combine(Programs.Bin, "data", "Sy5", sFile), Path.Combine(sDir, sFile));
            return sDir;
        }

        /// <summary>
        /// The exit code is dropped here, so tests that check failure call Programs.Run themselves.
        /// </summary>
        static string Convert(string sDir, params string[] args)
        {
            string sOut;
            Programs.Run("sfequ52.exe", sDir, out sOut, args);
            return sOut;
        }

        static string[] SortedLines(string sFile)
        {
            // Blank lines are dropped and the sort is ordinal, so the comparison does not depend
            // on line order or on the culture.
            return File.ReadAllLines(sFile).Where(l => l.Length > 0).OrderBy(l => l, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void RoundTripThroughTextKeepsEverySymbol()
        {
            string sDir = SampleFolder();
            // plant.sy5 to a.txt, then to b.sy5, then to c.txt: matching a.txt with c.txt shows
            // that no symbol is lost going through both formats.
            Convert(sDir, "plant.sy5", "a.txt");
            Convert(sDir, "a.txt", "b.sy5");
            Convert(sDir, "b.sy5", "c.txt");
            string[] first = SortedLines(Path.Combine(sDir, "a.txt"));
            Assert.Equal(14, first.Length);
            Assert.Contains("Motor.Speed\tR\t2010\tspeed", first);
            // The trailing tab stands for an empty comment field.
            Assert.Contains("Hold\tF VOL\t110\t", first);
            Assert.Equal(first, SortedLines(Path.Combine(sDir, "c.txt")));
        }

        [Fact]
        public void Sy5ReadsBackAsWritten()
        {
            string sDir = SampleFolder();
            Convert(sDir, "plant.sy5", "a.sy5");
            // Converting the converter's own output again must give identical text.
            Convert(sDir, "a.sy5", "b.sy5");
            string sA = File.ReadAllText(Path.Combine(sDir, "a.sy5"));
            Assert.Equal(sA, File.ReadAllText(Path.Combine(sDir, "b.sy5")));
            // Carriage returns are removed before these checks, so Windows line ends still match.
            foreach (string s in new[] { "$ATTR TAGS=alarm,motor\nStart\tPEQU\tF\t100\t;start button", "EXTN\tValve\tO\t;valve",
                "Hold\tTEQU\tF VOL\t110", "DB\tTable\t[4]\t1,2,;first two\n3,4\n;ENDDB", "TEXT\tMessage\t[]\t\"\",\n\"Hello\"\n;ENDTEXT",
                "$GROUP Motor\nSpeed\tEQU\tR\t2010\t;speed", "EXTN Start\tF\nStep\tEQU\tR\t2001\n$ENDIF",
                "DOC\tDB\t5\t;recipe\nDB\t5\t[3]\t7,8,9\n;ENDDB" })
                Assert.Contains(s, sA.Replace("\r", ""));
        }

        [Fact]
        public void DirectivesAreKeptAndAnEmptyGroupWithABadNameIsClosed()
        {
            string sDir = Programs.NewFolder();
            File.WriteAllText(Path.Combine(sDir, "a.sy5"), "Lamp\tEQU\tO\t32\n$TITLE plant\n$IFDEF __GROUP_ERROR__\n$GROUP GR1;9bad\n$ENDGROUP\n$ENDIF\n");
            Convert(sDir, "a.sy5", "b.sy5");
            string[] lines = File.ReadAllLines(Path.Combine(sDir, "b.sy5"));
            Assert.Contains("$TITLE plant", lines);
            Assert.Contains("$GROUP GR1;9bad", lines);
            // Each line starting with $IF, such as $IFDEF, needs a matching $ENDIF line.
            Assert.Equal(lines.Count(l => l.StartsWith("$IF")), lines.Count(l => l == "$ENDIF"));
        }

        [Fact]
        public void BadLineIsReportedWithItsLineNumber()
        {
            string sDir = SampleFolder(), sOut;
            Assert.Equal(2, Programs.Run("sfequ52.exe", sDir, out sOut, "bad.sy5", "bad.txt"));
            Assert.Contains("bad.sy5 : File Error : Line 3: syntax error: this is no symbol", sOut);
        }

        [Fact]
        public void SymbolsFromStringAndBackToString()
        {
            ArrayList plugins = SymbolPluginHelpers.LoadPluginList(Path.Combine(Programs.Bin, "sfequ52.exe"));
            ISymbolDBHandler handler = SymbolPluginHelpers.GetImporterFromFile(plugins, ".sy5");
            SymbolDataBase db = new SymbolDataBase();
            db.Init(true);
            // The $GROUP block gives the On symbol the full name Pump.On, which the next assertion
            // looks up.
            Assert.True(handler.AddSymbolsFromString("Lamp\tPEQU\tO\t32\t;lamp\n$GROUP Pump\nOn\tEQU\tF\t7\n$ENDGROUP\n", db));
            Assert.Single(db.GetDataSet().SymbolTable.Select("FullName = 'Pump.On' AND Type = 'F'"));
            // With this option the expected text has the group flattened to Pump.On and no $GROUP
            // lines.
            handler.OptionFlag = (int)eOptionFlag.NoIfInc;
            string sLines = null;
            Assert.True(handler.SaveToString(ref sLines, db, ""));
            // Under Mono the default encoding writes a byte order mark first.
            Assert.Equal("Lamp\tPEQU\tO\t32\t;lamp\nPump.On\tEQU\tF\t7\n", sLines.TrimStart('\uFEFF'));
        }
    }
}
