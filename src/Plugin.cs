using System.Collections.Generic;
using System.Linq;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using BepInEx.Unity.IL2CPP;
using HarmonyLib;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace CleanText;

/// <summary>
/// Clean Text. Rewrites the game's words after it has loaded them, on
/// the spot, by editing the localization tables in memory. It
/// restarts nothing: each line knows what it said when this was built,
/// and is changed only if it still says that or one of its replacements.
/// </summary>
[BepInPlugin(Guid, "Clean Text", "1.0.0")]
public class Plugin : BasePlugin
{
    public const string Guid = "bridavo.cleantext";

    internal static ManualLogSource Logger;
    internal static ConfigEntry<bool> CleanLanguage;
    internal static ConfigEntry<bool> PlainText;
    internal static ConfigEntry<bool> PlainNames;

    public override void Load()
    {
        Logger = Log;
        CleanLanguage = Config.Bind("Text", "CleanLanguage", true,
            "Replace swearing and crude jokes (the F-word, 'smells like shit', 'Slutty Cannon', 'Scorpionussy'...).");
        PlainText = Config.Bind("Text", "PlainText", true,
            "Rewrite meme-speak lines in plain words ('you ded / maybe him skill issue?', 'You're a smol boi with big dreams', 'chat im locking in'...).");
        PlainNames = Config.Bind("Text", "PlainNames", true,
            "Give meme names plain ones (Amog -> Hazmat, Megachad -> Strongman, Stonks -> Gold Boost, Borgar -> Burger...).");

        Replacements.Load();
        Harmony.CreateAndPatchAll(typeof(Patches), Guid);
        Logger.LogInfo($"Loaded ({Replacements.Lines.Count} lines known; clean={CleanLanguage.Value} plain={PlainText.Value} names={PlainNames.Value})");
    }
}

/// <summary>One line the game has, as the builder saw it.</summary>
internal sealed class Line
{
    public string Table = "";
    public string Key = "";
    public string Original = "";
    public Dictionary<string, string> ByGroup = new();
}

internal static class Replacements
{
    public static readonly List<Line> Lines = new();
    public static List<string> Priority = new();
    public static HashSet<string> FunfactsDrop = new();

    public static void Load()
    {
        using var stream = typeof(Replacements).Assembly
            .GetManifestResourceStream("replacements.json");
        using var doc = System.Text.Json.JsonDocument.Parse(stream!);
        var root = doc.RootElement;
        Priority = root.GetProperty("priority").EnumerateArray().Select(e => e.GetString()).ToList();
        FunfactsDrop = root.GetProperty("funfactsDrop").EnumerateArray().Select(e => e.GetString()).ToHashSet();
        foreach (var item in root.GetProperty("lines").EnumerateArray())
        {
            var line = new Line
            {
                Table = item.GetProperty("table").GetString(),
                Key = item.GetProperty("key").GetString(),
                Original = item.GetProperty("original").GetString(),
            };
            // Only groups named in "priority" are read from a line, so a replacement under any
            // other property is ignored.
            foreach (var group in Priority)
                if (item.TryGetProperty(group, out var alt))
                    line.ByGroup[group] = alt.GetString();
            Lines.Add(line);
        }
    }

    private static bool Enabled(string group) => group switch
    {
        "clean" => Plugin.CleanLanguage.Value,
        "plain" => Plugin.PlainText.Value,
        "names" => Plugin.PlainNames.Value,
        _ => false,
    };

    /// <summary>What a line should say now, or null to leave it alone.</summary>
    public static string Target(Line line)
    {
        // The first enabled group in priority order wins; if a line has both "clean" and "plain"
        // text and both are on, the earlier one in the list is used.
        foreach (var group in Priority)
            if (Enabled(group) && line.ByGroup.TryGetValue(group, out var alt))
                return alt;
        return null;
    }

    private static string Norm(string s) => s.Replace("\r\n", "\n").Trim();

    private static bool IsEnglish(Locale locale) =>
        locale != null && (locale.Identifier.Code ?? "").StartsWith("en",
            System.StringComparison.OrdinalIgnoreCase);

    public static void Apply(string why)
    {
        var locale = LocalizationSettings.SelectedLocale;
        // Locale codes are matched by prefix without case, so "en", "en-US" and "EN-gb" all count
        // as English; a null locale counts as not English.
        if (!IsEnglish(locale))
        {
            Plugin.Logger.LogInfo($"{why}: language is {locale?.Identifier.Code ?? "not set"}, English text only, nothing to do");
            return;
        }

        var database = LocalizationSettings.StringDatabase;
        int changed = 0, already = 0, skipped = 0;
        foreach (var table in Lines.GroupBy(l => l.Table))
        {
            // When a table is missing, every known line in it is counted as skipped at once.
            var stringTable = database.GetTable(table.Key, locale);
            if (stringTable == null)
            {
                Plugin.Logger.LogWarning($"{why}: table '{table.Key}' not found");
                skipped += table.Count();
                continue;
            }
            foreach (var line in table)
            {
                var entry = stringTable.GetEntry(line.Key);
                var target = Target(line);
                if (entry == null)
                {
                    Plugin.Logger.LogWarning($"{why}: {line.Table}/{line.Key} not in the game any more");
                    skipped++;
                    continue;
                }
                // An entry holding null is treated as empty text.
                var current = entry.Value ?? "";
                // With every group that has a replacement switched off, the target is null and the
                // line is put back to its original.
                var want = target ?? line.Original;
                // Compared after CRLF is turned into LF and ends are trimmed, so a line differing
                // only in line endings or outer spaces counts as already right rather than as new
                // text.
                if (Norm(current) == Norm(want)) { already++; continue; }
                // Someone else's text by now? Leave it alone.
                if (Norm(current) != Norm(line.Original) &&
                    !line.ByGroup.Values.Any(t => Norm(t) == Norm(current)))
                {
                    Plugin.Logger.LogWarning($"{why}: {line.Table}/{line.Key} has new text, left as is: {current}");
                    skipped++;
                    continue;
                }
                entry.Value = want;
                // Clearing the format cache keeps the entry from showing a result formatted from
                // the old value.
                entry.FormatCache = null;
                changed++;
            }
        }
        Plugin.Logger.LogInfo($"{why}: {changed} lines changed, {already} already right, {skipped} skipped");
    }
}

internal static class Patches
{
    /// <summary>
    /// Runs after the tables are preloaded and again after every language change, so the same line
    /// may be checked many times; lines already right are only counted.
    /// </summary>
    [HarmonyPostfix, HarmonyPatch(typeof(LocalizationPreloader), "LoadMain")]
    private static void AfterPreload() => Run("tables preloaded");

    [HarmonyPostfix, HarmonyPatch(typeof(LocalizationPrewarmer), "OnLocaleChanged")]
    private static void AfterLocaleChanged() => Run("language changed");

    /// <summary>
    /// Before the funfacts screen reads its list: drops the funfacts that
    /// only existed to make fun of something. This list is the game's own
    /// array, not a piece of text, so there is no original to compare
    /// against; facts are filtered by what they say.
    /// </summary>
    [HarmonyPrefix, HarmonyPatch(typeof(Funfact), "Start")]
    private static void BeforeFunfact(Funfact __instance)
    {
        // Fun facts are tied to the PlainText switch, not to a switch of their own.
        if (!Plugin.PlainText.Value) return;
        try
        {
            var facts = __instance.facts;
            if (facts == null) return;
            // Facts are dropped only on an exact match with a listed string; a fact worded
            // slightly differently is kept.
            var kept = facts.Where(f => !Replacements.FunfactsDrop.Contains(f)).ToArray();
            // An empty list would make the screen offer a case with nothing
            // to read; if the filter ever catches everything, leave it be.
            if (kept.Length != facts.Length && kept.Length > 0)
                __instance.facts = new Il2CppInterop.Runtime.InteropTypes.Arrays.Il2CppStringArray(kept);
        }
        catch (System.Exception e)
        {
            Plugin.Logger.LogError($"Funfact filter failed: {e}");
        }
    }

    private static void Run(string why)
    {
        // Errors are logged and swallowed here so a failure does not break the game's preload or
        // language change that this runs after.
        try { Replacements.Apply(why); }
        catch (System.Exception e) { Plugin.Logger.LogError($"{why}: could not change the text: {e}"); }
    }
}
