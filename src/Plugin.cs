/*
 * Adds a Harmony prefix that runs before WorldDBService.RemoveInvalidContainers. For version 8
 * world data, it finds each stored LDS container entry whose RootUid is "-1", reads the root UUID
 * saved inside the entry's JSON instance data, and writes that UUID back to the entry. It then
 * flushes buffered data before the original method runs.
 */
using BepInEx;
using BepInEx.Unity.IL2CPP;
using Il2CppInterop.Runtime;
using Il2CppInterop.Runtime.InteropTypes;
using Newtonsoft.Json;
using WildSkies.Database;
using WildSkies.Service;
using Il2CppSystem.Collections.Generic;
using UnityEngine;
using BepInEx.Unity.IL2CPP.Utils.Collections;
using Object = UnityEngine.Object;
using HarmonyLib;
using BepInEx.Logging;
using Debug = UnityEngine.Debug;

namespace ShipStorageFix
{
    public static class MyPluginInfo
    {
        public const string PLUGIN_GUID = "ShipStorageFix";
        public const string PLUGIN_NAME = "ShipStorageFix";
        public const string PLUGIN_VERSION = "1.0.0";
    }
    [BepInPlugin(MyPluginInfo.PLUGIN_GUID, MyPluginInfo.PLUGIN_NAME, MyPluginInfo.PLUGIN_VERSION)]
    public class Plugin : BasePlugin
    {
        /// <summary>
        /// Static so the static patch method can reach it; assigned in Load.
        /// </summary>
        internal static new ManualLogSource Log;
        internal static Harmony? harmonyInstance = null;
        public override void Load()
        {
            Log = base.Log;
            Log.LogInfo($"Plugin {MyPluginInfo.PLUGIN_NAME} is loaded!");
            // Scans Plugin for HarmonyPatch attributes, which registers the prefix below; the
            // instance is kept so Unload can remove it.
            harmonyInstance = Harmony.CreateAndPatchAll(typeof(Plugin));
        }

        public override bool Unload()
        {
            harmonyInstance?.UnpatchSelf();
            return true;
        }

        [HarmonyPatch(typeof(WorldDBService), nameof(WorldDBService.RemoveInvalidContainers))]
        [HarmonyPrefix]
        public static void WorldDBService_RemoveInvalidContainers(WorldDBService __instance)
        {
            // Only version 8 data is touched; other versions go straight to the original method
            // unchanged.
            if (__instance._worldData.Version != 8)
                return;
            
            // FindAll yields an IL2CPP collection, which WrapToManaged turns into something a
            // managed foreach can enumerate.
            foreach (Il2CppSystem.Object? entryObj in __instance._ldsContainers.FindAll()
                         .Cast<Il2CppSystem.Collections.IEnumerable>().WrapToManaged())
            {
                LDSEntityEntry entry = entryObj.Cast<LDSEntityEntry>();
                if (entry.RootUid == "-1")
                {
                    var entryData = JsonConvert.DeserializeObject<Il2CppSystem.Collections.Generic.Dictionary<string,string>>(entry.InstanceData);
                    // The container's details are a JSON dictionary of strings whose entry under
                    // this key is itself JSON holding the saved root UUID. One without the key is
                    // skipped.
                    if (!entryData.TryGetValue("_5a574b2b6764eb9428c646bf7c778da0_7229481547701622468", out var rootJson))
                        continue;
                    var instanceData = JsonConvert.DeserializeObject<WorldDBService.V7LDSInstanceData>(rootJson);

                    // With RootUid "-1", a repair is skipped only if the saved UUID also prints as
                    // "-1".
                    if (entry.RootUid != instanceData.RootUUID.ToString())
                    {
                        Debug.LogWarning("LDS Container " + entry._id + " RootUid mismatch. Repairing.");
                        entry.RootUid = instanceData.RootUUID.ToString();
                        // Writes the corrected entry back to the container store.
                        __instance.UpdateLdsContainer(entry);
                    }
                }
            }
            // Runs on every version 8 call, even when no entry was repaired.
            __instance.SaveAllDataInBuffers();
        }
    }
}
