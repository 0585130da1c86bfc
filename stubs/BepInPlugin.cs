// Stand-in for BepInEx's plug-in attribute: what BasePlugin reads to name the log and config file.
namespace BepInEx;

public sealed class BepInPluginAttribute(string guid, string name, string version) : System.Attribute
{
    public string GUID { get; } = guid;
    public string Name { get; } = name;
    public string Version { get; } = version;
}
