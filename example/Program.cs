using System;
using System.IO;

// TableExample TABLE HEX: decodes HEX with the table, then prints that text encoded back as hex.
internal static class Program
{
    private static void Main(string[] args)
    {
        ThingyTable.tables.Add(ThingyTable.ParseTable(File.ReadAllLines(args[0])));
        int tableId = ThingyTable.tables.Count - 1;
        string text = ThingyTable.DecodeUsingTable(ThingyTable.GetBytesFromString(args[1]), tableId);
        Console.WriteLine(text);
        Console.WriteLine(ThingyTable.GetStringFromBytes(ThingyTable.EncodeUsingTable(text, tableId), true));
    }
}
