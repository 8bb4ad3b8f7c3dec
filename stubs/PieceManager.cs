// Stand-in for the PieceManager library, which adds build pieces to the game. The game is not
// rebuilt: each piece is kept in a static list with all it was given.
using System.Collections.Generic;

namespace PieceManager
{
    public enum CraftingTable
    {
        None,
        Forge,
        BlackForge,
        MageTable
    }

    public enum BuildPieceCategory
    {
        Misc,
        Crafting
    }

    public class BuildPiece
    {
        public static readonly List<BuildPiece> RegisteredPieces = new();

        /// <summary>
        /// Read when a piece is made: it decides whether the piece gets config entries of its own.
        /// </summary>
        public static bool ConfigurationEnabled = true;

        public BuildPiece(string assetBundleFileName, string prefabName, string folderName = "assets")
        {
            AssetBundle = assetBundleFileName;
            Prefab = prefabName;
            Folder = folderName;
            HasConfiguration = ConfigurationEnabled;
            RegisteredPieces.Add(this);
        }

        public string AssetBundle { get; }

        public string Prefab { get; }

        public string Folder { get; }

        public bool HasConfiguration { get; }

        public LocalizeKey Name { get; } = new();

        public LocalizeKey Description { get; } = new();

        public RequiredItemList RequiredItems { get; } = new();

        public BuildingPieceCategory Category { get; } = new();

        public CraftingStation Crafting { get; } = new();

        public SpecialProperties SpecialProperties { get; set; }
    }

    public class LocalizeKey
    {
        public string? EnglishText { get; private set; }

        public void English(string text) => EnglishText = text;
    }

    public class RequiredItemList
    {
        public List<(string Item, int Amount, bool Recover)> Requirements { get; } = new();

        public void Add(string item, int amount, bool recover) => Requirements.Add((item, amount, recover));
    }

    public class BuildingPieceCategory
    {
        public BuildPieceCategory Category { get; private set; }

        public void Set(BuildPieceCategory category) => Category = category;
    }

    public class CraftingStation
    {
        public CraftingTable Table { get; private set; }

        public void Set(CraftingTable table) => Table = table;
    }

    public struct SpecialProperties
    {
        public bool AdminOnly;
        public bool NoConfig;
    }
}
