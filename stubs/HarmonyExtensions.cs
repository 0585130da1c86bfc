// Stand-in for HarmonyX's Harmony.CreateAndPatchAll(Type, string), which Lib.Harmony lacks.
namespace HarmonyLib;

public static class HarmonyExtensions
{
    extension(Harmony)
    {
        /// <summary>Makes a Harmony with that id and applies the patches of one class.</summary>
        public static Harmony CreateAndPatchAll(System.Type type, string harmonyInstanceId)
        {
            var harmony = new Harmony(harmonyInstanceId);
            harmony.CreateClassProcessor(type).Patch();
            return harmony;
        }
    }
}
