/*
 * Runs the plug-in against the stubbed game: the static constructor loads it once, each test
 * switches all three config groups back on, then fills tables under its own language code, sets
 * the locale and calls the patched game method, and checks entry values, cleared caches or the
 * captured log. Distinct codes such as "en", "en-US", "en-IE" and "EN-gb" keep one test's tables
 * and counts out of another's, since the string database is static and only grows.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using Xunit;

namespace CleanText.Tests;

/// <summary>
/// The plug-in as the game runs it: loaded once (a second Load would patch twice), tables filled,
/// then the patched game methods called. One class, as the tests share the game's static state.
/// </summary>
public class PluginTests
{
    static PluginTests() => new Plugin().Load();

    /// <summary>
    /// xUnit builds a new instance per test, so this runs before each one.
    /// </summary>
    public PluginTests()
    {
        // Config values are static and shared, and some tests switch groups off, so every test
        // starts from all on.
        Plugin.CleanLanguage.Value = Plugin.PlainText.Value = Plugin.PlainNames.Value = true;
    }

    /// <summary>Fills one language's tables (each test its own, so counts stay its own).</summary>
    private static StringTableEntry[] Fill(string code, params (string Table, string Key, string Text)[] rows) =>
        rows.Select(r => LocalizationSettings.StringDatabase.AddTable(r.Table, new(code)).AddEntry(r.Key, r.Text)).ToArray();

    /// <summary>Sets the game's language, runs the preload and returns what the plug-in logged.</summary>
    private static string Preload(string code)
    {
        var log = new StringWriter();
        // The plug-in's log writes to the console, so redirecting it here captures the summary
        // lines.
        Console.SetOut(log);
        LocalizationSettings.SelectedLocale = new(code);
        LocalizationPreloader.LoadMain();
        return log.ToString();
    }

    private static string[] ShowFunfacts(params string[] facts)
    {
        var funfact = new Funfact { facts = new(facts) };
        funfact.Start();
        // Read after Start, as the patch is expected to have changed the array that Start shows
        // from.
        return funfact.facts.ToArray();
    }

    [Fact]
    public void Load_KnowsEveryLineWithItsGroups()
    {
        // Eleven lines is the total the log counts add up to: 1 changed + 1 already right + 9
        // skipped.
        Assert.Equal(11, Replacements.Lines.Count);
        var swamp = Replacements.Lines.Single(l => l.Key == "swamp");
        Assert.Equal("ngl this swamp smells bad", swamp.ByGroup["clean"]);
        Assert.Equal("This swamp smells bad.", swamp.ByGroup["plain"]);
        Assert.Equal("Hazmat", Replacements.Lines.Single(l => l.Key == "hazmat").ByGroup["names"]);
    }

    [Fact]
    public void Preload_RewritesToTheFirstSwitchedOnGroup()
    {
        var e = Fill("en", ("Names", "hazmat", "Amog"), ("Text", "what", "What the fuck was that?"));
        // A stale cached text; the preload must clear it so the game formats the new Value.
        e[0].FormatCache = "Amog";
        Preload("en");
        Assert.Equal("Hazmat", e[0].Value);
        Assert.Null(e[0].FormatCache);
        Assert.Equal("What was that?", e[1].Value);
    }

    [Fact]
    public void GroupsOff_PutBackOriginalsAndLeaveOtherText()
    {
        Plugin.PlainNames.Value = false;
        var e = Fill("en-US", ("Names", "burger", "Burger"), ("Names", "strongman", "Big Guy"));
        Preload("en-US");
        // With the names group off, the line goes back to its original text.
        Assert.Equal("Borgar", e[0].Value);
        Assert.Equal("Big Guy", e[1].Value);
    }

    [Fact]
    public void LanguageChange_AppliesOnlyToEnglish()
    {
        // The same key exists in French and Canadian English, but only the English entry is
        // expected to change.
        var e = Fill("fr", ("Names", "goldboost", "Stonks")).Concat(Fill("en-CA", ("Names", "goldboost", "Stonks"))).ToArray();
        foreach (var code in new[] { "fr", "en-CA" })
            LocalizationPrewarmer.OnLocaleChanged(LocalizationSettings.SelectedLocale = new(code));
        Assert.Equal(["Stonks", "Gold Boost"], e.Select(x => x.Value));
    }

    [Fact]
    public void Funfacts_ListedOnesAreDropped() =>
        Assert.Equal(["Bats sleep upside down."],
            ShowFunfacts("Most players die in the first minute. Skill issue.", "Bats sleep upside down."));

    [Fact]
    public void Rules_PriorityAndComparison()
    {
        // Swamp has both a clean and a plain text, and the clean one wins. The cannon text with
        // trailing space and line break is counted as already right, leaving 11 - 2 = 9 skipped.
        var e = Fill("en-IE", ("Descriptions", "swamp", "ngl this swamp smells like shit"), ("Names", "cannon", "Rapid Cannon \r\n"));
        var log = Preload("en-IE");
        Assert.Equal("ngl this swamp smells bad", e[0].Value);
        Assert.Contains("1 lines changed, 1 already right, 9 skipped", log);
    }

    [Fact]
    public void Rules_EnGbIsEnglishAndMissingLinesAreSkipped()
    {
        // Mixed case is still read as English. No Descriptions table exists for this code, so
        // those lines are skipped and logged.
        var e = Fill("EN-gb", ("Names", "scorpion", "Scorpionussy"));
        var log = Preload("EN-gb");
        Assert.Equal("Scorpion", e[0].Value);
        Assert.Contains("Descriptions' not found", log);
        Assert.Contains("Names/cannon not in the game any more", log);
        Assert.Contains("1 lines changed, 0 already right, 10 skipped", log);
    }

    [Fact]
    public void Rules_FunfactsStayWholeWhenOffOrAllDropped()
    {
        string[] all = ["Nobody has beaten the last boss. Especially not you."];
        // Dropping the only fact would leave the screen nothing to show, so it is kept.
        Assert.Equal(all, ShowFunfacts(all));
        Plugin.PlainText.Value = false;
        string[] facts = [.. all, "Bats sleep upside down."];
        Assert.Equal(facts, ShowFunfacts(facts));
    }
}
