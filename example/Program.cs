// The start: loads the plug-in as the mod loader and the engine do, lists what it registered and
// keeps its settings file watched until "quit" or the end of input.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using ItemManager;
using LocationManager;
using PieceManager;
using SelneLix;

// The first argument, if given, names the settings folder; otherwise it is "config" under the
// working directory. The path is made absolute, so the printed path is a full one.
string configFolder = Path.GetFullPath(args.Length > 0 ? args[0] : "config");
Directory.CreateDirectory(configFolder);
// This must come before the plug-in is made, because the BaseUnityPlugin constructor combines
// Paths.ConfigPath with the plug-in's GUID to fix the settings file path.
Paths.ConfigPath = configFolder;

SelneLixPlugin plugin = new();
// Awake is called by hand, as the engine would call it, and it fills the static registries that
// the loops below read.
plugin.Awake();

foreach (Item item in Item.RegisteredItems)
{
    Console.WriteLine($"Item {item.Prefab}: {item.Name.EnglishText}");
    Console.WriteLine($"  station: {string.Join(", ", item.Crafting.Stations.Select(s => $"{s.Table} level {s.Level}"))}");
    Console.WriteLine($"  craft: {string.Join(", ", item.RequiredItems.Requirements.Select(r => $"{r.Item} x{r.Amount}"))}");
    Console.WriteLine($"  upgrade: {string.Join(", ", item.RequiredUpgradeItems.Requirements.Select(r => $"{r.Item} x{r.Amount}"))}");
}
foreach (BuildPiece piece in BuildPiece.RegisteredPieces)
{
    Console.WriteLine($"Piece {piece.Prefab}: {piece.Name.EnglishText}, category {piece.Category.Category}, station {piece.Crafting.Table}");
    Console.WriteLine($"  costs: {string.Join(", ", piece.RequiredItems.Requirements.Select(r => $"{r.Item} x{r.Amount}{(r.Recover ? " recoverable" : " not recoverable")}"))}");
    Console.WriteLine($"  admin only: {piece.SpecialProperties.AdminOnly}, no config: {piece.SpecialProperties.NoConfig}");
}
foreach (Location location in Location.RegisteredLocations)
{
    Console.WriteLine($"Location {location.Prefab}: can spawn {location.CanSpawn}");
}
Console.WriteLine($"Settings file: {plugin.Config.ConfigFilePath}");
Console.WriteLine("Edit it while this runs; type quit to stop.");

// Input is thrown away. The loop only blocks until "quit" or the end of input, when ReadLine gives
// null, while edits to the file are reloaded.
while (Console.ReadLine() is string line && line != "quit")
{
}

// OnDestroy is private, so it is reached by reflection. It saves the settings, which the next line
// prints.
typeof(SelneLixPlugin).GetMethod("OnDestroy", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(plugin, null);
Console.WriteLine(File.ReadAllText(plugin.Config.ConfigFilePath));
