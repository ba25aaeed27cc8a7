/*
 * Exercises ThingyTable through its public static members: each test that needs a table parses
 * lines into the shared static tables list and uses the returned index as the table id for
 * decoding and encoding. Other tests check hex-string conversion, the hex check and dictionary
 * sorting directly.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

// ThingyTable.tables is static, so every test stays in this one class and none runs in parallel.
public class ThingyTableTests
{
    private static int Load(params string[] lines)
    {
        ThingyTable.tables.Add(ThingyTable.ParseTable(lines));
        // Count is read after Add, so the returned index points at the table just added.
        return ThingyTable.tables.Count - 1;
    }

    [Fact]
    public void ParseTable_LoadsEntries()
    {
        int id = Load("00=A", "80=the ");
        Assert.Equal("the ", ThingyTable.tables[id]["80"]);
        Assert.Equal("A", ThingyTable.tables[id]["00"]);
    }

    [Fact]
    public void ParseTable_SkipsPadsRepeatsAndOrders()
    {
        // Blank, whitespace, comment, no-equals and empty-value lines are expected to be dropped,
        // the single-digit key A is padded to 0A, and the later of two 02 lines wins.
        var table = ThingyTable.ParseTable(new[] { "", "  ", "; note", "// note", "no equals", "01=", "A=x", "02=y", "02=z", "10=w" });
        // The expected key order is descending: 10, 0A, 02.
        Assert.Equal(new[] { "10", "0A", "02" }, table.Keys.ToArray());
        Assert.Equal(new[] { "w", "x", "z" }, table.Values.ToArray());
    }

    [Fact]
    public void DecodeUsingTable_DecodesBytes()
    {
        int id = Load("00=A", "80=the ");
        Assert.Equal("the A", ThingyTable.DecodeUsingTable(new byte[] { 0x80, 0x00 }, id));
        // Byte 0x1A has no entry, so it is expected to come out as the escape <0x1A>.
        Assert.Equal("A<0x1A>", ThingyTable.DecodeUsingTable(new byte[] { 0x00, 0x1A }, id));
    }

    [Fact]
    public void EncodeUsingTable_EncodesText()
    {
        int id = Load("00=A", "80=the ");
        Assert.Equal(new byte[] { 0x80, 0x00 }, ThingyTable.EncodeUsingTable("the A", id));
    }

    [Fact]
    public void EncodeUsingTable_FallbacksEscapesAndUnicode()
    {
        int id = Load("00=A", "01=B", "3E=>", "80=the ");
        Assert.Equal(new byte[] { 0x0A, 0x0D, 0x00 }, ThingyTable.EncodeUsingTable("\n\r\0", id));
        // Only the uppercase escape <0xA> yields 0x0A; the lowercase <0xa> is expected to encode
        // as the single byte 0x61.
        Assert.Equal(new byte[] { 0x0A, 0x1A, 0x61 }, ThingyTable.EncodeUsingTable("<0xA><0x1A><0xa>", id));
        // The > after an escape is encoded through the table entry 3E, not taken as part of the
        // escape.
        Assert.Equal(new byte[] { 0x1A, 0x00, 0x3E, 0x01 }, ThingyTable.EncodeUsingTable("<0x1A>A>B", id));
        Assert.Equal(new byte[] { 0x00, 0x1A, 0x01 }, ThingyTable.EncodeUsingTable("A<0x1A>B", id));
        Assert.Equal(new byte[] { 0x00, 0x00, 0x1A, 0x80 }, ThingyTable.EncodeUsingTable("A<0x1A>the ", id, true));
    }

    [Fact]
    public void HexStrings_ConvertBothWays()
    {
        byte[] bytes = ThingyTable.GetBytesFromString("011A");
        Assert.Equal(new byte[] { 0x01, 0x1A }, bytes);
        Assert.Equal("01 1A", ThingyTable.GetStringFromBytes(bytes, true));
        Assert.True(ThingyTable.isHexString("1A"));
    }

    [Fact]
    public void HexStrings_ParsingGroupingAndHexCheck()
    {
        Assert.Equal(new byte[] { 0x0A, 0x1B, 0x2C }, ThingyTable.GetBytesFromString("0x0A-1B 2C"));
        // An odd digit count pads the first digit, so ABC becomes 0A BC.
        Assert.Equal(new byte[] { 0x0A, 0xBC }, ThingyTable.GetBytesFromString("ABC"));
        // Non-hex characters such as ZZ are dropped.
        Assert.Equal(new byte[] { 0x01 }, ThingyTable.GetBytesFromString("ZZ01"));
        Assert.Equal("0102 0304", ThingyTable.GetStringFromBytes(new byte[] { 1, 2, 3, 4 }, true, false, 2));
        // A final short group is kept as is.
        Assert.Equal("0102 03", ThingyTable.GetStringFromBytes(new byte[] { 1, 2, 3 }, true, false, 2));
        Assert.Equal("010203", ThingyTable.GetStringFromBytes(new byte[] { 1, 2, 3 }));
        Assert.False(ThingyTable.isHexString("1a"));
        Assert.False(ThingyTable.isHexString(""));
    }

    [Fact]
    public void SortDictionary_ByKeyAndByValue()
    {
        var dict = new Dictionary<string, string> { { "02", "a" }, { "01", "b" } };
        Assert.Equal(new[] { "01", "02" }, ThingyTable.SortDictionary(dict).Keys.ToArray());
        // With these flags the order follows the values a, b, giving keys 02, 01.
        Assert.Equal(new[] { "02", "01" }, ThingyTable.SortDictionary(dict, true, false).Keys.ToArray());
    }
}
