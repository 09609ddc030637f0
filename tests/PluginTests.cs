/*
 * Tests the plugin against a temp copy of world.json: version 8 worlds get entries repaired and
 * saved during invalid-container removal, while other versions and an unloaded plugin leave the
 * file untouched.
 */
using System.IO;
using System.Linq;
using ShipStorageFix;
using WildSkies.Service;
using Xunit;

public class PluginTests : System.IDisposable
{
    readonly Plugin plugin = new();
    readonly string path = Path.GetTempFileName();

    public PluginTests()
    {
        File.Copy("world.json", path, true);
        plugin.Load();
    }

    public void Dispose() => plugin.Unload();

    static string[] Containers(WorldDBService world) => world._ldsContainers.Select(e => e._id + ":" + e.RootUid).ToArray();

    string[] Run(int version)
    {
        var world = new WorldDBService(path);
        // Setting the version in memory after loading lets one fixture file serve every version
        // case.
        world._worldData.Version = version;
        world.RemoveInvalidContainers();
        return Containers(world);
    }

    void AssertNotRepaired(int version)
    {
        Assert.Equal(["3:77"], Run(version));
        Assert.Equal(File.ReadAllText("world.json"), File.ReadAllText(path));
    }

    [Fact]
    public void RepairsVersion8World()
    {
        Assert.Equal(["1:4211", "3:77"], Run(8));
        // Reloading from disk shows that the repair to entry 1 was saved but the removal of entry
        // 2 was not.
        Assert.Equal(["1:4211", "2:-1", "3:77"], Containers(new WorldDBService(path)));
    }

    [Fact]
    public void LeavesOtherVersionsAlone() => AssertNotRepaired(7);

    [Fact]
    public void UnloadTakesOffPatch()
    {
        Assert.True(plugin.Unload());
        AssertNotRepaired(8);
    }
}
