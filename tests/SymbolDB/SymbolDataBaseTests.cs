/*
 * Tests SymbolDataBase and its helpers in process. Load sets up a database with a five-field,
 * tab-separated line parser and inserts the given text, after which the tests check groups, tags
 * and tag filters, updates, expression formatting, the Sasm52 name checks and field evaluation.
 */
using ElveRo.PG5.Build;
using ElveRo.PG5.SymbolDB;
using ElveRo.PG5.SymUtils;
using Xunit;

namespace Suite.Tests.SymbolDB
{
    public class SymbolDataBaseTests
    {
        static SymbolDataBase Load(string sLines)
        {
            SymbolDataBase db = new SymbolDataBase();
            db.Init(true);
            // The parser has to be set before Insert; its fields are FullName, Type, Expression,
            // Tags and Comment, and each line ends with a newline.
            Assert.Equal(eErrorValues.NoError, db.SetSymbolParser("{FullName}\t{Type}\t{Expression}\t{Tags}\t{Comment}\n"));
            // Insert returns a count, which has to be positive for the text to have loaded.
            Assert.True(db.Insert(sLines) > 0);
            return db;
        }

        [Fact]
        public void GroupsTagsAndTagFilter()
        {
            // The Limit line carries a sixth field after the comment; the test expects the comment
            // to still read "limit".
            SymbolDataBase db = Load("Plant.Pump.Speed\tR\t10\tio,motor\tspeed\nPlant.Valve\tO\t32\tio\t\nLimit\tK\t5\t\tlimit\t1\n");
            Symbols ds = db.GetDataSet();
            // The dotted names give two groups, Plant and Plant.Pump.
            Assert.Equal(2, ds.GroupTable.Rows.Count);
            Assert.Single(ds.GroupTable.Select("FullName = 'Plant.Pump'"));
            SymbolHelpers sh = new SymbolHelpers(db);
            // The tag list holds each distinct tag once, each followed by a comma.
            Assert.Equal("io,motor,", sh.GetTagList());
            // Select joins the matching symbols in this format, so each match appears as its name
            // followed by a semicolon.
            db.SetSymbolToStringFormat("{FullName};");
            Assert.Equal("Plant.Pump.Speed;Plant.Valve;", db.Select(sh.ResolveFilter("Tag=io"), "ID"));
            Assert.Equal("Plant.Pump.Speed;", db.Select(sh.ResolveFilter("Tag=motor"), ""));
            // A tag that nothing carries selects nothing and gives an empty string.
            Assert.Equal("", db.Select(sh.ResolveFilter("Tag=none"), ""));
            Assert.Equal("limit", ds.SymbolTable.Select("FullName = 'Limit'")[0]["Comment"]);
            // Update returns the number of rows it changed, here the single Limit row.
            Assert.Equal(1, db.Update("FullName = 'Limit'", "Comment = upper limit"));
            Assert.Equal("upper limit", ds.SymbolTable.Select("FullName = 'Limit'")[0]["Comment"]);
        }

        [Fact]
        public void ExpressionIsKeptFormatted()
        {
            SymbolDataBase db = Load("Speed\tR\t10\t\tspeed\n");
            Symbols ds = db.GetDataSet();
            System.Data.DataRow dr = ds.SymbolTable.Select("FullName = 'Speed'")[0];
            // The leading zero of "0100" is dropped, and the field stores "100".
            db.SetRowField(ds, ds.SymbolTable, ref dr, "0100", "Expression");
            Assert.Equal("100", dr["Expression"]);
        }

        [Theory]
        [InlineData("Pump_1", false, 0)]
        [InlineData("1Pump", false, 1)]
        [InlineData("Pump-1", false, 2)]
        [InlineData("Plant.Pump", true, 0)]
        [InlineData("Plant..Pump", true, 2)]
        [InlineData("db", false, 3)]
        [InlineData("P", false, 5)]
        public void SymbolNameCheck(string sName, bool bGroups, int iResult)
        {
            // bGroups allows dots, so Plant.Pump passes with 0, while the empty part in
            // Plant..Pump returns 2, the same code as the hyphen in Pump-1.
            Assert.Equal(iResult, Sasm52.PcdIsSymbolValid(sName, bGroups));
        }

        [Fact]
        public void InternalNamesMayBeginWithUnderscore()
        {
            // A leading underscore fails the normal check with 1, the code a leading digit gets,
            // but passes the internal check.
            Assert.Equal(1, Sasm52.PcdIsSymbolValid("__lequ1", false));
            Assert.Equal(0, Sasm52.PcdIsInternalSymbolValid("__lequ1", false));
        }

        [Fact]
        public void FieldsEvaluateTheirExpressions()
        {
            // With index 3, {#*2} evaluates to 6; the unbalanced {(1+} is left as it is.
            Assert.Equal("Valve6_x", Symbols.EvaluateField("Valve{#*2}_x", 3));
            Assert.Equal("R{(1+}", Symbols.EvaluateField("R{(1+}", 0));
            int iValue;
            // 0x10 + 2 is 18, times 3 is 54, and 4 % 3 is 1, so the result is 53; the call returns
            // 0 on success.
            Assert.Equal(0, Sasm52.EvaluateExpression("(0x10 + 2) * 3 - 4 % 3", out iValue));
            Assert.Equal(53, iValue);
        }
    }
}
