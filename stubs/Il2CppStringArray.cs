// Stand-in for Il2CppInterop's wrapper of a game's string array.
using System.Collections;
using System.Collections.Generic;

namespace Il2CppInterop.Runtime.InteropTypes.Arrays;

public sealed class Il2CppStringArray(string[] items) : IEnumerable<string>
{
    public int Length => items.Length;

    public IEnumerator<string> GetEnumerator() => ((IEnumerable<string>)items).GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
