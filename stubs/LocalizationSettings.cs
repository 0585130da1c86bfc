// Stand-in for Unity Localization's settings: the game's language and its string tables.
using System.Collections.Generic;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization.Settings;

public static class LocalizationSettings
{
    public static Locale SelectedLocale { get; set; }
    public static LocalizedStringDatabase StringDatabase { get; } = new();
}

public sealed class LocalizedStringDatabase
{
    private readonly Dictionary<(string, string), StringTable> tables = new();

    /// <summary>The table of that name for that language, or null.</summary>
    public StringTable GetTable(string tableName, Locale locale) =>
        tables.GetValueOrDefault((tableName, locale.Identifier.Code));

    /// <summary>Fills the game's tables: the table of that name for that language, made when new.</summary>
    public StringTable AddTable(string tableName, Locale locale) =>
        GetTable(tableName, locale) ?? (tables[(tableName, locale.Identifier.Code)] = new());
}
