// Does the host's part: BepInEx loads the plug-in, then the game loads its text and calls the patched methods.
// Usage: dotnet run --project example -- <game text file> [language ...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

string[] languages = args.Length > 1 ? args[1..] : ["en"];
new CleanText.Plugin().Load();

// The file's tables are loaded for the language the game starts in; Funfact lines are the screen's list.
var locale = new Locale(languages[0]);
var lines = new List<(string Table, string Key, StringTableEntry Entry)>();
var facts = new List<string>();
foreach (var row in File.ReadAllLines(args[0]).Select(l => l.Split('\t', 3)))
    if (row[0] == "Funfact") facts.Add(row[2]);
    else lines.Add((row[0], row[1], LocalizationSettings.StringDatabase.AddTable(row[0], locale).AddEntry(row[1], row[2])));
LocalizationSettings.SelectedLocale = locale;
LocalizationPreloader.LoadMain();

foreach (var code in languages.Skip(1))
{
    LocalizationSettings.SelectedLocale = locale = new(code);
    LocalizationPrewarmer.OnLocaleChanged(locale);
}

var funfact = new Funfact { facts = new(facts.ToArray()) };
funfact.Start();

foreach (var (table, key, entry) in lines)
    Console.WriteLine($"{table}/{key}: {entry.Value}");
foreach (var fact in funfact.facts)
    Console.WriteLine($"Funfact: {fact}");
