// Stand-in for Unity Localization's string table of one language and its entries.
using System.Collections.Generic;

namespace UnityEngine.Localization.Tables;

public sealed class StringTable
{
    private readonly Dictionary<string, StringTableEntry> entries = new();

    public StringTableEntry GetEntry(string key) => entries.GetValueOrDefault(key);

    public StringTableEntry AddEntry(string key, string value) => entries[key] = new() { Value = value };
}

public sealed class StringTableEntry
{
    public string Value { get; set; }
    /// <summary>The text formatted from Value, kept until cleared.</summary>
    public object FormatCache { get; set; }
}
