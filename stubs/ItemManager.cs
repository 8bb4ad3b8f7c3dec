// Stand-in for the ItemManager library, which adds items and their recipes to the game. The game is
// not rebuilt: each item is kept in a static list, as the game's item database would hold it, with
// all it was given.
using System.Collections.Generic;

namespace ItemManager
{
    public enum CraftingTable
    {
        Workbench,
        Forge,
        BlackForge,
        MageTable
    }

    public class Item
    {
        public static readonly List<Item> RegisteredItems = new();

        public Item(string assetBundleFileName, string prefabName, string folderName = "assets")
        {
            AssetBundle = assetBundleFileName;
            Prefab = prefabName;
            Folder = folderName;
            RegisteredItems.Add(this);
        }

        public string AssetBundle { get; }

        public string Prefab { get; }

        public string Folder { get; }

        public LocalizeKey Name { get; } = new();

        public LocalizeKey Description { get; } = new();

        public CraftingStationList Crafting { get; } = new();

        public RequiredResourceList RequiredItems { get; } = new();

        public RequiredResourceList RequiredUpgradeItems { get; } = new();
    }

    public class LocalizeKey
    {
        public string? EnglishText { get; private set; }

        public void English(string text) => EnglishText = text;
    }

    public class CraftingStationList
    {
        public List<(CraftingTable Table, int Level)> Stations { get; } = new();

        public void Add(CraftingTable table, int level) => Stations.Add((table, level));
    }

    public class RequiredResourceList
    {
        public List<(string Item, int Amount)> Requirements { get; } = new();

        public void Add(string item, int amount) => Requirements.Add((item, amount));
    }
}
