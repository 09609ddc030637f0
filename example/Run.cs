/*
 * Runs container cleanup on the world file in args[0] with the plugin loaded.
 */
#:project ../src/ShipStorageFix.csproj
#:property PublishAot=false
using ShipStorageFix;
using WildSkies.Service;

var plugin = new Plugin();
plugin.Load();
new WorldDBService(args[0]).RemoveInvalidContainers();
plugin.Unload();
