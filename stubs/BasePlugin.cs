// Stand-in for BepInEx's IL2CPP plug-in base class.
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx.Unity.IL2CPP;

public abstract class BasePlugin
{
    public ManualLogSource Log { get; }
    public ConfigFile Config { get; }

    /// <summary>Does BepInEx's part: a log named after the plug-in and its config file by GUID.</summary>
    protected BasePlugin()
    {
        var info = GetType().GetCustomAttribute<BepInPluginAttribute>();
        Log = new(info.Name);
        Config = new(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
    }

    public abstract void Load();
}
