// Stand-in for BepInEx's config file: one file of [Section] blocks with "Key = value" lines.
using System.Collections.Generic;
using System.IO;

namespace BepInEx.Configuration;

public sealed class ConfigFile(string path)
{
    // Read once: every Bind looks in, and adds to, the same lines.
    private readonly List<string> lines = File.Exists(path) ? [.. File.ReadAllLines(path)] : [];

    /// <summary>The value in the file when there is one; else the default, written into the file.</summary>
    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
    {
        var end = lines.IndexOf($"[{section}]");
        if (end < 0)
        {
            lines.Add($"[{section}]");
            end = lines.Count - 1;
        }
        while (++end < lines.Count && !lines[end].StartsWith('['))
            if (lines[end].Split('=', 2) is [var name, var value] && name.Trim() == key)
                return new((T)System.Convert.ChangeType(value.Trim(), typeof(T)));
        lines.InsertRange(end, ["", $"# {description}", $"{key} = {defaultValue}"]);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllLines(path, lines);
        return new(defaultValue);
    }
}

public sealed class ConfigEntry<T>(T value)
{
    public T Value { get; set; } = value;
}
