// Stand-in for the BepInEx 6 IL2CPP loader: its API, HarmonyX's calls (on Lib.Harmony) and
// Il2CppInterop's proxy types, here plain managed objects.
using System;
using HarmonyLib;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// The arguments are discarded here, while BepInEx's attribute keeps them as the plugin's
        /// GUID, Name and Version.
        /// </summary>
        public BepInPlugin(string guid, string name, string version) { }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        /// <summary>
        /// Prints straight to the console, where BepInEx passes each entry to its registered log
        /// listeners.
        /// </summary>
        public void LogInfo(object data) => Console.WriteLine(data);
    }
}

namespace BepInEx.Unity.IL2CPP
{
    public abstract class BasePlugin
    {
        public Logging.ManualLogSource Log = new();
        public abstract void Load();
        public virtual bool Unload() => false;
    }
}

namespace BepInEx.Unity.IL2CPP.Utils.Collections
{
    public static class CollectionExtensions
    {
        public static System.Collections.IEnumerable WrapToManaged(this Il2CppSystem.Collections.IEnumerable enumerable) => enumerable.Items;
    }
}

namespace HarmonyLib
{
    public static class HarmonyXExtensions
    {
        extension(Harmony)
        {
            public static Harmony CreateAndPatchAll(Type type)
            {
                var harmony = new Harmony(type.FullName);
                harmony.CreateClassProcessor(type).Patch();
                return harmony;
            }
        }

        public static void UnpatchSelf(this Harmony harmony) => harmony.UnpatchAll(harmony.Id);
    }
}

namespace Il2CppInterop.Runtime.InteropTypes
{
    public class Il2CppObjectBase
    {
        public T Cast<T>() => (T)(object)this;
    }
}

namespace Il2CppSystem
{
    public class Object : Il2CppInterop.Runtime.InteropTypes.Il2CppObjectBase { }
}

namespace Il2CppSystem.Collections
{
    public class IEnumerable : Object
    {
        public System.Collections.IEnumerable Items;
    }
}

namespace Il2CppSystem.Collections.Generic
{
    public class Dictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue> { }
}
