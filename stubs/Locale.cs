// Stand-in for Unity Localization's Locale: a language known by its code ("en", "fr"...).
namespace UnityEngine.Localization;

public record struct LocaleIdentifier(string Code);

public sealed class Locale(string code)
{
    public LocaleIdentifier Identifier { get; } = new(code);
}
