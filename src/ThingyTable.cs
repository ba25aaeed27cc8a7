/*
 * Converts between raw bytes and text through lookup tables that map hex byte sequences to
 * strings. ParseTable turns "hex=text" lines into a table, and the encode and decode methods pick
 * a table by index from the shared tables list. DecodeUsingTable walks the bytes as a hex string
 * and replaces matching keys with their text. EncodeUsingTable does the reverse, matching text and
 * writing key bytes through GetBytesFromString. Bytes with no entry are written as <0xHH> markers,
 * which the encoder turns back into bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using System.Text;

internal class ThingyTable
{
    public class TableSettings
    {
        public int Val;
        public int Max;
    }

    public static int currentTable = 0;
    public static int previousTable = 0;
    /// <summary>
    /// The tableId argument of the encode and decode methods is an index into this list, so a table
    /// must be added before it is used.
    /// </summary>
    public static List<Dictionary<string, string>> tables = new List<Dictionary<string, string>>();
    public static Dictionary<byte[], int[]> tableToggles = new Dictionary<byte[], int[]>();
    /// <summary>
    /// Only uppercase digits are listed, so isHexString rejects lowercase hex.
    /// </summary>
    static char[] HexChars = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };


    /// <summary>
    /// The result is ordered only through the order in which entries are added to a new dictionary;
    /// keys or values are compared with the default string comparer.
    /// </summary>
    public static Dictionary<string, string> SortDictionary(Dictionary<string, string> dict, bool ascending = true, bool sortByKey = true)
    {
        Dictionary<string, string> ret = new Dictionary<string, string>();
        if (sortByKey)
        {
            var query = ascending ? dict.OrderBy(i => i.Key) : dict.OrderByDescending(i => i.Key);
            foreach (var item in query)
                ret.Add(item.Key, item.Value);
        }
        else
        {
            var query = ascending ? dict.OrderBy(i => i.Value) : dict.OrderByDescending(i => i.Value);
            foreach (var item in query)
                ret.Add(item.Key, item.Value);
        }
        return ret;
    }

    public static Dictionary<string, string> ParseTable(string[] lines)
    {
        Dictionary<string, string> ret = new Dictionary<string, string>();
        foreach (string line in lines)
        {
            // Skips blank lines, lines starting with ; or //, and lines without an equals sign.
            if (line.Length == 0 || line.Trim().Length == 0 || line.StartsWith(";") || line.StartsWith("//") || line.Contains("=") == false)
                continue;
            int eq = line.IndexOf('=');
            if (eq == line.Length - 1) continue;
            // The key is everything before the first '=', so a value may itself contain '='. An
            // odd-length key gets a leading zero, so "A=x" gives the key "0A".
            string key = line.Substring(0, eq);
            if ((key.Length % 2) != 0)
                key = "0" + key;
            string value = line.Substring(eq + 1, line.Length - (eq + 1));
            // When a key repeats, the last value read is kept.
            if (ret.ContainsKey(key))
                ret[key] = value;
            else
                ret.Add(key, value);
        }
        ret = SortDictionary(ret, false);
        return ret;
    }

    public static string DecodeUsingTable(byte[] bytes, int tableId)
    {

        // BitConverter gives uppercase hex, so keys are matched as uppercase text; bytes 0x41 0x42
        // give "4142".
        string arrstr = BitConverter.ToString(bytes).Replace("-", "");
        int i = 0;
        string str = "";
        while (i < arrstr.Length)
        {
            bool found = false;
            int cnt = 2;
            // Entries are tried in descending order of their text, and the first key that matches
            // at position i wins. With only 41=A, the bytes 41 42 decode to "A<0x42>".
            Dictionary<string, string> sortedDict = SortDictionary(tables[tableId], false, false);
            foreach (KeyValuePair<string, string> kvp in sortedDict)
            {
                if (i + kvp.Key.Length <= arrstr.Length && arrstr.Substring(i, kvp.Key.Length) == kvp.Key)
                {
                    str += kvp.Value;
                    cnt = kvp.Key.Length;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                // An unmatched byte becomes a marker, and i advances by one byte, which is two hex
                // characters.
                str += "<0x"+arrstr.Substring(i, 2)+">";
            }
            i += cnt;
        }
        return str;
    }

    public static byte[] EncodeUsingTable(String str, int tableId, bool unicode = false)
    {
        List<byte> res = new List<byte>();
        int i = 0;
        while (i < str.Length)
        {
            bool found = false;
            int cnt = 1;
            // Entries are tried in the table's enumeration order, and the first text match wins.
            foreach (KeyValuePair<string, string> kvp in tables[tableId])
            {
                if (i + kvp.Value.Length <= str.Length && str.Substring(i, kvp.Value.Length) == kvp.Value)
                {
                    res.AddRange(GetBytesFromString(kvp.Key));
                    cnt = kvp.Value.Length;
                    found = true;
                    break;
                }
            }
            // For characters not in the table, NUL, LF and CR map to their own byte values. Any
            // other character that does not start a valid marker adds no byte and is skipped.
            if (!found)
            {
                if (str[i] == '\0') res.Add(0x00);
                else if (str[i] == '\n') res.Add(0x0A);
                else if (str[i] == '\r') res.Add(0x0D);
                else if (str[i] == '<' && i + 5 <= str.Length)
                {
                    // Accepts <0xH> or <0xHH>, with 0x in either case, and cnt covers the whole
                    // marker. Digits that are not uppercase hex are written as their ASCII bytes
                    // instead.
                    for (int j = 1; j <= 2; j++)
                    {
                        string check = str.Substring(i, 3).ToUpper();
                        if (check == "<0X" && i + 3 + j < str.Length && str[i + 3 + j] == '>')
                        {
                            cnt = 4 + j;
                            check = str.Substring(i + 3, j);
                            if (isHexString(check))
                                res.Add(byte.Parse(check, NumberStyles.HexNumber));
                            else
                                res.AddRange(Encoding.ASCII.GetBytes(check));
                            break;
                        }
                    }
                }
            }
            i += cnt;
            // In unicode mode each one-character step gets a trailing 0x00, so "A" with 41=A gives
            // 41 00. A multi-character match adds no 0x00.
            if (unicode && cnt == 1) res.Add(0x00);
        }
        return res.ToArray();
    }

    /// <summary>
    /// Strips dashes, spaces and a leading 0x, pads an odd length with a zero, then parses pairs
    /// and drops any pair that is not hex. "0x1-23" gives 01 23.
    /// </summary>
    public static byte[] GetBytesFromString(string str)
    {
        List<byte> bytes = new List<byte>();
        if (str.Length == 0) return bytes.ToArray();
        if (str.Contains("-")) str = str.Replace("-", "");
        if (str.Contains(" ")) str = str.Replace(" ", "");
        if (str.ToLower().StartsWith("0x")) str = str.Substring(2, str.Length - 2);
        if (str.Length % 2 != 0) str = "0" + str;
        for (int i = 0; i < str.Length; i += 2)
        {
            try
            {
                bytes.Add(byte.Parse(str.Substring(i, 2), NumberStyles.HexNumber));
            } catch { }
        }
        return bytes.ToArray();
    }

    /// <summary>
    /// groupSize must be nonzero when addSpace is set and there are two or more bytes, or the
    /// modulo throws DivideByZeroException.
    /// </summary>
    public static string GetStringFromBytes(byte[] bytes, bool addSpace = false, bool prependX = false, int groupSize = 1)
    {
        string str = "";
        if (bytes.Length == 0) return str;
        for (int i = 0; i < bytes.Length; i++)
        {
            // With addSpace, a space follows every groupSize bytes but the last byte; with
            // groupSize 2, bytes 01 02 03 04 give "0102 0304".
            str += bytes[i].ToString("X2") + (addSpace ? ((i < bytes.Length - 1) ? (((((i + 1) * 2) % (groupSize * 2)) == 0) ? " " : "") : "") : "");
        }
        return str;
    }

    public static bool isHexString(string str)
    {
        // An empty string is not counted as hex.
        if (str.Length == 0) return false;
        foreach (char c in str)
        {
            if (!HexChars.Contains(c)) return false;
        }
        return true;
    }
}
