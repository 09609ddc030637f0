// Stand-in for the game's assemblies: Unity's log, and a world database kept as one JSON file.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using WildSkies.Database;

namespace UnityEngine
{
    public class Object { }

    public static class Debug
    {
        /// <summary>
        /// Prints to the console, where Unity writes the warning to its log and console.
        /// </summary>
        public static void LogWarning(object message) => System.Console.WriteLine(message);
    }
}

namespace WildSkies.Database
{
    public class LDSEntityEntry : Il2CppSystem.Object
    {
        public int _id;
        public string RootUid;
        public string InstanceData;
    }

    public class LdsCollection : List<LDSEntityEntry>
    {
        public Il2CppSystem.Collections.IEnumerable FindAll() =>
            new() { Items = JsonConvert.DeserializeObject<List<LDSEntityEntry>>(JsonConvert.SerializeObject(this)) };
    }
}

namespace WildSkies.Service
{
    public class WorldDBService
    {
        public class WorldData { public int Version; }

        public class V7LDSInstanceData { public long RootUUID; }

        public WorldData _worldData;
        public LdsCollection _ldsContainers;
        readonly string _path;

        public WorldDBService(string path)
        {
            _path = path;
            JsonConvert.PopulateObject(File.ReadAllText(path), this);
        }

        public void RemoveInvalidContainers() => _ldsContainers.RemoveAll(entry => entry.RootUid == "-1");

        public void UpdateLdsContainer(LDSEntityEntry entry) =>
            _ldsContainers[_ldsContainers.FindIndex(old => old._id == entry._id)] = entry;

        public void SaveAllDataInBuffers() => File.WriteAllText(_path, JsonConvert.SerializeObject(this));
    }
}
