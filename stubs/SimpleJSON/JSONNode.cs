// Stand-in for SimpleJSON's JSONNode (the JSON library's node tree), written from its callers:
// Parse, what Migration reads and writes, and ToString() back to compact JSON text.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Item = System.Collections.Generic.KeyValuePair<string, SimpleJSON.JSONNode>;

namespace SimpleJSON;

/// <summary>
/// One concrete node class told apart by Tag, unlike SimpleJSON, where JSONNode is abstract with
/// JSONObject, JSONArray, JSONString and other subclasses.
/// </summary>
public class JSONNode {
    public JSONNodeType Tag { get; }
    /// <summary>
    /// Read-only here; SimpleJSON lets Value be set.
    /// </summary>
    public string Value { get; } // the text of a string, number, boolean or null
    readonly List<Item> items = new List<Item>(); // array elements have no key

    public JSONNode(JSONNodeType tag, string value = null) { Tag = tag; Value = value; }
    public static implicit operator JSONNode(string s) => new JSONNode(JSONNodeType.String, s);
    public static implicit operator JSONNode(int i) => new JSONNode(JSONNodeType.Number, i.ToString(CultureInfo.InvariantCulture));

    public int Count => items.Count;
    public JSONNode this[int index] => items[index].Value;
    // null when missing; setting replaces the member or adds it at the end
    public JSONNode this[string key] {
        // A missing key gives plain null here, while SimpleJSON's object indexer gives a
        // lazy-creator node that compares equal to null yet still answers Value and accepts
        // assignments.
        get { int i = find(key); return i < 0 ? null : items[i].Value; }
        set { int i = find(key); if (i < 0) items.Add(new Item(key, value)); else items[i] = new Item(key, value); }
    }
    public bool HasKey(string key) => find(key) >= 0;
    public void Add(JSONNode node) => items.Add(new Item(null, node));
    public JSONNode Remove(string key) { var node = this[key]; items.RemoveAll(item => item.Key == key); return node; }
    int find(string key) => items.FindIndex(item => item.Key == key);

    public static JSONNode Parse(string aJSON) {
        int p = 0;
        var node = parse(aJSON, ref p);
        if (skip(aJSON, ref p) < aJSON.Length) throw fail(p);
        return node;
    }

    public override string ToString() {
        if (Tag == JSONNodeType.String) return quote(Value);
        if (Tag != JSONNodeType.Object && Tag != JSONNodeType.Array) return Value;
        bool isObject = Tag == JSONNodeType.Object;
        var sb = new StringBuilder(isObject ? "{" : "[");
        foreach (var item in items) {
            if (sb.Length > 1) sb.Append(',');
            if (isObject) sb.Append(quote(item.Key)).Append(':');
            sb.Append(item.Value?.ToString() ?? "null");
        }
        return sb.Append(isObject ? '}' : ']').ToString();
    }

    static string quote(string s) {
        var sb = new StringBuilder("\"");
        foreach (char c in s) {
            if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
            else sb.Append(c == '"' || c == '\\' ? "\\" : "").Append(c);
        }
        return sb.Append('"').ToString();
    }

    static JSONNode parse(string s, ref int p) {
        char c = at(s, skip(s, ref p));
        if (c == '"') return new JSONNode(JSONNodeType.String, text(s, ref p));
        if (c == '{' || c == '[') {
            bool isObject = c == '{';
            char end = isObject ? '}' : ']';
            var node = new JSONNode(isObject ? JSONNodeType.Object : JSONNodeType.Array);
            p++;
            if (at(s, skip(s, ref p)) == end) { p++; return node; }
            do {
                p += node.items.Count > 0 ? 1 : 0; // the comma
                string key = null;
                if (isObject) { key = text(s, ref p); expect(s, ref p, ':'); }
                node.items.Add(new Item(key, parse(s, ref p)));
            } while (at(s, skip(s, ref p)) == ',');
            expect(s, ref p, end);
            return node;
        }
        int start = p;
        while (char.IsLetterOrDigit(at(s, p)) || "+-.".IndexOf(at(s, p)) >= 0) p++;
        string word = s.Substring(start, p - start);
        if (word == "true" || word == "false" || word == "null") return new JSONNode(word == "null" ? JSONNodeType.NullValue : JSONNodeType.Boolean, word);
        if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out _)) return new JSONNode(JSONNodeType.Number, word);
        throw fail(start);
    }

    static string text(string s, ref int p) {
        expect(s, ref p, '"');
        var sb = new StringBuilder();
        for (char c; (c = at(s, p++)) != '"'; sb.Append(c)) {
            if (c == '\0') throw fail(p - 1);
            if (c != '\\') continue;
            c = at(s, p++);
            int escape = "bfnrt".IndexOf(c);
            if (escape >= 0) c = "\b\f\n\r\t"[escape];
            else if (c == 'u') { c = (char)int.Parse(s.Substring(p, 4), NumberStyles.HexNumber); p += 4; }
        }
        return sb.ToString();
    }

    static void expect(string s, ref int p, char c) { if (at(s, skip(s, ref p)) != c) throw fail(p); p++; }
    static int skip(string s, ref int p) { while (char.IsWhiteSpace(at(s, p))) p++; return p; }
    static char at(string s, int p) => p < s.Length ? s[p] : '\0';
    static System.FormatException fail(int p) => new System.FormatException("JSON parse error at character " + p);
}
