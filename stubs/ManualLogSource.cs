// Stand-in for BepInEx's log source: writes to the console as BepInEx's console log does.
namespace BepInEx.Logging;

public sealed class ManualLogSource(string sourceName)
{
    public void LogInfo(object data) => Write("Info", data);
    public void LogWarning(object data) => Write("Warning", data);
    public void LogError(object data) => Write("Error", data);

    private void Write(string level, object data) => System.Console.WriteLine($"[{level,-7}:{sourceName}] {data}");
}
