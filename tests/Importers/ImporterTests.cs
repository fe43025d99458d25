/*
 * Runs the converter sfequ52.exe on symbol files in a fresh folder and compares what it writes in
 * the text, .vis, .rxp and .xls formats. Convert copies the sample data next to the source, checks
 * the converter's return value and gives the target as text with normalised line ends. .xls
 * targets are read instead through Sheet, an ODBC query on the sheet symbol$. Txt is the
 * tab-separated form that every round trip back to .txt must reproduce.
 */
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using Xunit;

namespace Suite.Tests.Importers
{
    /// <summary>The Vision, RXP and Excel importer plug-ins, through the converter sfequ52.</summary>
    public class ImporterTests
    {
        /// <summary>
        /// A header and four symbols, each a name, type, address and comment; Alarm's empty comment
        /// must stay an empty field in every other format.
        /// </summary>
        const string Txt = "SYMBOLNAME\tTYPE\tADDRESS\tCOMMENT\nAlarm\tO\t32\t\nDelay\tT\t5\tStart delay\nMotorOn\tF\t10\tMotor running\nSpeed\tR\t100\tSet speed";

        /// <summary>Converts source into target in sDir (the data files copied there), gives the target's text.</summary>
        static string Convert(string sDir, string sSource, string sTarget, int iExpected)
        {
            // Overwrites, so the sample files can be copied again into a folder that already holds
            // converter output.
            foreach (string s in Directory.GetFiles(Path.Combine(Programs.Bin, "data", "Importers")))
                File.Copy(s, Path.Combine(sDir, Path.GetFileName(s)), true);
            string sOutput;
            // The converter's output text is the assertion message, so an unexpected return value
            // shows what it printed.
            Assert.True(Programs.Run("sfequ52.exe", sDir, out sOutput, sSource, sTarget) == iExpected, sOutput);
            // CRLF becomes LF and trailing newlines are trimmed, so the expected strings need no
            // final line end. An .xls target gives null and is read with Sheet.
            return sTarget.EndsWith(".xls") ? null : File.ReadAllText(Path.Combine(sDir, sTarget)).Replace("\r\n", "\n").TrimEnd('\n');
        }

        [Fact]
        public void VisionKeepsNameTypeAddressTagsCommentOfPublicSymbols()
        {
            string sDir = Programs.NewFolder();
            Assert.Equal("SYMBOLNAME\tTYPE\tADDRESS\tTAGS\tCOMMENT\nAlarm\tO\t32\t\t\nDelay\tT\t5\t\tStart delay\nMotorOn\tF\t10\t\tMotor running\nSpeed\tR\t100\t\tSet speed",
                Convert(sDir, "symbols.txt", "a.vis", 0));
            Assert.Equal(Txt, Convert(sDir, "a.vis", "b.txt", 1));
            // the local symbol Level is not exported
            Assert.Equal("SYMBOLNAME\tTYPE\tADDRESS\tTAGS\tCOMMENT\nValve\tO\t33\t\tValve open", Convert(sDir, "old.rxp", "c.vis", 0));
        }

        [Fact]
        public void RxpKeepsScopeAndTags()
        {
            string sDir = Programs.NewFolder();
            // Symbols from the text file get scope 1 in .rxp, and the same symbols show as Public
            // in the Excel sheet.
            Assert.Equal("SYMBOL;MEDIA;ADDRESS;COMMENT;SCOPE;TAGS\nAlarm;O;32;;1;\nDelay;T;5;Start delay;1;\nMotorOn;F;10;Motor running;1;\nSpeed;R;100;Set speed;1;",
                Convert(sDir, "symbols.txt", "a.rxp", 1));
            Assert.Equal(Txt, Convert(sDir, "a.rxp", "b.txt", 1));
            Assert.Equal("SYMBOL;MEDIA;ADDRESS;COMMENT;SCOPE;TAGS\nFlow;R;300;Flow rate;1;hvac\nPump;F;20;Pump on;1;hvac,plant",
                Convert(sDir, "tagged.vis", "c.rxp", 1));
            // Converting tagged.vis onto itself gives its normalised text, which the .vis made
            // back from c.rxp must equal.
            Assert.Equal(Convert(sDir, "tagged.vis", "tagged.vis", 0), Convert(sDir, "c.rxp", "d.vis", 0));
        }

        [Fact]
        public void RxpKeepsTheSy5SymbolsWithoutComment()
        {
            string sDir = Programs.NewFolder();
            // Each .sy5 line is a name, EQU, a media letter, an address and an optional ;comment.
            // The expected rows carry scope 0 and the comment without its semicolon.
            File.WriteAllText(Path.Combine(sDir, "boiler.sy5"), "Starts\tEQU\tC\t10\nLamp\tEQU\tO\t32\t;lamp\n");
            string sRxp = "SYMBOL;MEDIA;ADDRESS;COMMENT;SCOPE;TAGS\nStarts;C;10;;0;\nLamp;O;32;lamp;0;";
            Assert.Equal(sRxp, Convert(sDir, "boiler.sy5", "a.rxp", 1));
            // Reading the .rxp and writing it again changes nothing.
            Assert.Equal(sRxp, Convert(sDir, "a.rxp", "b.rxp", 1));
        }

        [Fact]
        public void RxpReadsTheOldFiveColumnForm()
        {
            // The old form has no TAGS column, so its rows come out with an empty TAGS field, and
            // Level keeps its scope 0.
            Assert.Equal("SYMBOL;MEDIA;ADDRESS;COMMENT;SCOPE;TAGS\nValve;O;33;Valve open;1;\nLevel;R;200;Tank level;0;",
                Convert(Programs.NewFolder(), "old.rxp", "new.rxp", 1));
        }

        [Fact]
        public void RxpReadsAFileWithOnlyItsHeader()
        {
            string sDir = Programs.NewFolder();
            File.WriteAllText(Path.Combine(sDir, "empty.rxp"), "SYMBOL;MEDIA;ADDRESS;COMMENT;SCOPE;TAGS\r\n");
            // A header-only file gives just the text header, with the same return value 1.
            Assert.Equal("SYMBOLNAME\tTYPE\tADDRESS\tCOMMENT", Convert(sDir, "empty.rxp", "a.txt", 1));
        }

        static List<string> Sheet(string sFile, params string[] rows)
        {
            // The Excel ODBC driver opens the .xls named in Dbq; the sheet is then queried as
            // [symbol$].
            using (OdbcConnection conn = new OdbcConnection("Driver={Microsoft Excel Driver (*.xls)};Dbq=" + sFile))
            {
                conn.Open();
                // The table is created only when rows are given, so a call with no rows only reads
                // an existing file.
                if (rows.Length > 0)
                    new OdbcCommand("CREATE TABLE symbol (SYMBOLNAME TEXT, TYPE TEXT, ADDRESS TEXT, COMMENT TEXT, SCOPE TEXT, TAGS TEXT)", conn).ExecuteNonQuery();
                foreach (string sRow in rows)
                    new OdbcCommand("INSERT INTO [symbol$] VALUES (" + sRow + ")", conn).ExecuteNonQuery();
                List<string> sheet = new List<string>();
                using (OdbcDataReader r = new OdbcCommand("SELECT * FROM [symbol$]", conn).ExecuteReader())
                    while (r.Read())
                        sheet.Add(string.Join("|", r[0], r[1], r[2], r[3], r[4], r[5]));
                return sheet;
            }
        }

        [Fact]
        public void ExcelKeepsSymbolsScopesAndElementRows()
        {
            string sDir = Programs.NewFolder();
            Convert(sDir, "symbols.txt", "a.xls", 0);
            Assert.Equal(new[] { "Alarm|O|32||Public|", "Delay|T|5|Start delay|Public|", "MotorOn|F|10|Motor running|Public|", "Speed|R|100|Set speed|Public|" },
                Sheet(Path.Combine(sDir, "a.xls")));
            Assert.Equal(Txt, Convert(sDir, "a.xls", "b.txt", 1));

            // a data block and a text with their element rows, written over a.xls (kept in Backup)
            string[] rows = { "Table1|DB|100|Setpoints|Local|hvac", "Table1[size]||3|DB size||", "Table1[0]||10|||", "Table1[1]||20|||",
                "Msg|TEXT|2|Message|Public|", "Msg[size]||20|Text size||", "Msg[20]||Hello|||" };
            // Each row becomes an SQL value list, one quoted text per column: Table1[0]||10|||
            // turns into 'Table1[0]','','10','','',''.
            Sheet(Path.Combine(sDir, "c.xls"), System.Array.ConvertAll(rows, s => "'" + s.Replace("|", "','") + "'"));
            Convert(sDir, "c.xls", "a.xls", 0);
            // The read-back must match in order, element rows included.
            Assert.Equal(rows, Sheet(Path.Combine(sDir, "a.xls")));
            // The backup holds the four symbols written from symbols.txt before.
            Assert.Equal(4, Sheet(Path.Combine(sDir, "Backup", "a.xls")).Count);
        }
    }
}
