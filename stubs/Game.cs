// Stand-ins for the game's own classes that the plug-in patches; the host calls them in the game's order.
using System.Linq;
using System.Runtime.CompilerServices;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using UnityEngine.Localization;

public static class LocalizationPreloader
{
    /// <summary>Called once the string tables are loaded.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void LoadMain() { }
}

public static class LocalizationPrewarmer
{
    /// <summary>Called after every language change.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OnLocaleChanged(Locale locale) { }
}

/// <summary>The fun-fact screen.</summary>
public class Funfact
{
    public Il2CppStringArray facts;

    /// <summary>Shows one of its facts.</summary>
    public void Start() => System.Console.WriteLine($"Fun fact: {facts.ElementAt(System.Random.Shared.Next(facts.Length))}");
}
