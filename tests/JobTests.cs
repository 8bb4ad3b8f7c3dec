using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ItemManager;
using LocationManager;
using PieceManager;
using Xunit;
using static SelneLix.Tests.Host;

namespace SelneLix.Tests
{
    /// <summary>
    /// One test a job of the plug-in, through SelneLixPlugin as the host runs it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// These are the items expected at the forge; every other upgraded item is expected at the
        /// workbench, each at level 1.
        /// </summary>
        private static readonly string[] ForgeItems =
        {
            "ArmorCarapaceChestTG", "ArmorCarapaceLegsTG", "HelmetCarapaceTG", "ArmorPaddedCuirassTG", "ArmorPaddedGreavesTG",
            "HelmetPaddedTG", "ArmorWolfChestTG", "ArmorWolfLegsTG", "HelmetDrakeTG", "CapeWolfTG"
        };

        /// <summary>
        /// With the 10 forge items, these 14 make up the 24 upgraded items counted below.
        /// </summary>
        private static readonly string[] WorkbenchItems =
        {
            "ArmorFenringChestTG", "ArmorFenringLegsTG", "HelmetFenringTG", "FistFenrirClawTG", "ArmorMageChestTG", "ArmorMageLegsTG",
            "HelmetMageTG", "ArmorRootChestTG", "ArmorRootLegsTG", "HelmetRootTG", "ArmorTrollLeatherChestTG",
            "ArmorTrollLeatherLegsTG", "HelmetTrollLeatherTG", "CapeTrollHideTG"
        };

        /// <summary>
        /// Single fails when the prefab is missing or was registered more than once.
        /// </summary>
        private static Item RegisteredItem(string prefab) => Item.RegisteredItems.Single(item => item.Prefab == prefab);

        /// <summary>
        /// Costs keeps registration order, so an expected string such as "ReinforcedCarapace x10,
        /// YagluthDrop x1" also pins the order of the costs.
        /// </summary>
        private static string Costs(RequiredResourceList list) => string.Join(", ", list.Requirements.Select(r => $"{r.Item} x{r.Amount}"));

        [Fact]
        public void UpgradedArmourAndWeaponAreRegisteredWithTheirRecipes()
        {
            Load();
            // The TG suffix tells upgraded gear apart from the reinforced materials, which the
            // next test checks.
            List<Item> upgraded = Item.RegisteredItems.Where(item => item.Prefab.EndsWith("TG")).ToList();

            Assert.Equal(24, upgraded.Count);
            Assert.All(upgraded, item =>
            {
                Assert.Equal(("selnelix", "assets"), (item.AssetBundle, item.Folder));
                Assert.StartsWith("Reinforced ", item.Name.EnglishText);
                Assert.StartsWith("Reinforced ", item.Description.EnglishText);
                ItemManager.CraftingTable station = ForgeItems.Contains(item.Prefab) ? ItemManager.CraftingTable.Forge : ItemManager.CraftingTable.Workbench;
                // The whole station list is compared, so each item has exactly one station, at
                // level 1.
                Assert.Equal(new[] { (station, 1) }, item.Crafting.Stations.ToArray());
            });
            // Once the forge items are removed, the rest must be exactly the workbench list, so no
            // upgraded item falls outside the two lists.
            Assert.Equal(WorkbenchItems.Order(), upgraded.Select(item => item.Prefab).Except(ForgeItems).Order());

            Item cuirass = RegisteredItem("ArmorCarapaceChestTG");
            Assert.Equal("Reinforced Carapace Cuirass", cuirass.Name.EnglishText);
            // The base item comes first in the crafting cost, and the upgrade cost below leaves it
            // out.
            Assert.Equal("ArmorCarapaceChest x1, ReinforcedCarapace x20, ScaleHide x3, YagluthDrop x1", Costs(cuirass.RequiredItems));
            Assert.Equal("ReinforcedCarapace x10, YagluthDrop x1", Costs(cuirass.RequiredUpgradeItems));
            Assert.Equal("ReinforcedWolfHairBundle x1, WolfClaw x1, YagluthDrop x1", Costs(RegisteredItem("FistFenrirClawTG").RequiredUpgradeItems));

            // The troll leather cape costs twice the reinforced hide of the other troll leather pieces.
            Assert.Equal("CapeTrollHide x1, ReinforcedTrollHide x10, BoneFragments x10, YagluthDrop x1", Costs(RegisteredItem("CapeTrollHideTG").RequiredItems));
            Assert.Equal("ReinforcedTrollHide x4, YagluthDrop x1", Costs(RegisteredItem("CapeTrollHideTG").RequiredUpgradeItems));
            Assert.Equal("ReinforcedTrollHide x2, YagluthDrop x1", Costs(RegisteredItem("ArmorTrollLeatherChestTG").RequiredUpgradeItems));
            Assert.Equal("ReinforcedTrollHide x2, YagluthDrop x1", Costs(RegisteredItem("HelmetTrollLeatherTG").RequiredUpgradeItems));
        }

        [Fact]
        public void ReinforcedMaterialsAreMadeFromOneBaseItemAndOneMetalOrEitr()
        {
            Load();
            Dictionary<string, string> expected = new()
            {
                ["ReinforcedCarapace"] = "BlackForge: Carapace x1, Iron x1",
                ["ReinforcedFeathers"] = "MageTable: Feathers x1, Eitr x1",
                ["ReinforcedTrollHide"] = "Workbench: TrollHide x1, Bronze x1",
                ["ReinforcedWolfPelt"] = "Forge: WolfPelt x1, Silver x1",
                ["ReinforcedElderBark"] = "Forge: ElderBark x1, Iron x1",
                ["ReinforcedWolfHairBundle"] = "Forge: WolfHairBundle x1, Silver x1",
                ["ReinforcedBlackMetal"] = "Forge: BlackMetal x1, Iron x1"
            };

            List<Item> materials = Item.RegisteredItems.Where(item => !item.Prefab.EndsWith("TG")).ToList();
            // ToDictionary fails on a repeated prefab and Single fails on a second station, so
            // each material has one recipe at one table.
            Assert.Equal(expected, materials.ToDictionary(item => item.Prefab,
                item => $"{item.Crafting.Stations.Single().Table}: {Costs(item.RequiredItems)}"));
            Assert.All(materials, item => Assert.Equal(1, item.Crafting.Stations.Single().Level));
            // Every reinforced material that a recipe asks for is one of these prefabs.
            IEnumerable<string> asked = Item.RegisteredItems.SelectMany(item => item.RequiredItems.Requirements.Concat(item.RequiredUpgradeItems.Requirements))
                .Select(r => r.Item).Where(name => name.StartsWith("Reinforced"));
            // Comparing the two sorted sets means that no recipe asks for an unregistered material
            // and that every registered material is asked for.
            Assert.Equal(expected.Keys.Order(), asked.Distinct().Order());
        }

        [Fact]
        public void StationUpgradesAndRecyclerAreCraftingPiecesWithRecoverableCosts()
        {
            Load();
            // The admin ward follows other rules and is checked in its own test.
            BuildPiece[] pieces = BuildPiece.RegisteredPieces.Where(piece => piece.Prefab != "guard_stone_tg").ToArray();

            // The pieces are compared in sequence, so they must be registered in this order.
            Assert.Equal(new (string, string?, PieceManager.CraftingTable)[]
            {
                ("piece_blackforge_ext3_tg", "Blackforge Cooler", PieceManager.CraftingTable.BlackForge),
                ("piece_magetable_ext3_tg", "Spirit Caller", PieceManager.CraftingTable.MageTable),
                ("metal_recycler_tg", "Recycler Furnace", PieceManager.CraftingTable.Forge)
            }, pieces.Select(piece => (piece.Prefab, piece.Name.EnglishText, piece.Crafting.Table)));
            Assert.All(pieces, piece =>
            {
                Assert.Equal(BuildPieceCategory.Crafting, piece.Category.Category);
                Assert.All(piece.RequiredItems.Requirements, cost => Assert.True(cost.Recover));
            });
            // pieces[0] is the Blackforge Cooler, by the order checked above.
            Assert.Equal(new[] { ("BlackCore", 4), ("YggdrasilWood", 25), ("Copper", 10) },
                pieces[0].RequiredItems.Requirements.Select(r => (r.Item, r.Amount)));
            // The switch was off before the first piece was made, so no piece got configuration.
            Assert.Equal(4, BuildPiece.RegisteredPieces.Count);
            // Host.Load sets the switch back to true before Awake, so false here was set by the
            // plug-in and not left over from an earlier test.
            Assert.All(BuildPiece.RegisteredPieces, piece => Assert.False(piece.HasConfiguration));
        }

        [Fact]
        public void AdminWardIsAdminOnlyAndCannotBeBuiltThroughPlay()
        {
            Load();
            BuildPiece ward = BuildPiece.RegisteredPieces.Single(piece => piece.Prefab == "guard_stone_tg");

            Assert.Equal("Admin Ward", ward.Name.EnglishText);
            Assert.Equal(BuildPieceCategory.Misc, ward.Category.Category);
            Assert.Equal(PieceManager.CraftingTable.None, ward.Crafting.Table);
            // The single cost is compared whole: the item, the amount, and that it is not
            // recoverable.
            Assert.Equal(new[] { ("SwordCheat", 999, false) }, ward.RequiredItems.Requirements);
            Assert.True(ward.SpecialProperties.AdminOnly);
            Assert.True(ward.SpecialProperties.NoConfig);
        }

        [Fact]
        public void TreeCaveIsRegisteredAndNeverSpawns()
        {
            Load();

            // Assert.Single fails on zero or several locations and returns the only one.
            Location cave = Assert.Single(Location.RegisteredLocations);
            Assert.Equal(("selnelix", "TreeCaveTG", "assets"), (cave.AssetBundle, cave.Prefab, cave.Folder));
            Assert.False(cave.CanSpawn);
        }

        [Fact]
        public void LockSettingIsSavedAndHandedToServerSync()
        {
            Load();

            // The exact text shows that the lock entry is the only bound entry, saved by Bind with
            // its default On, in the stub's description and key layout.
            Assert.Equal("[1 - General]\n\n" +
                "## If on, the configuration is locked and can be changed by server admins only. [Synced with Server]\n" +
                "Lock Configuration = On\n\n", File.ReadAllText(SettingsFile));
            Assert.Equal(SelneLixPlugin.Toggle.On, LockEntry.Value);
            // Assert.Same checks identity: the last entry handed to ServerSync is the lock entry
            // object itself.
            Assert.Same(LockEntry, ConfigSync.ConfigEntries[^1].SourceConfig);
            Assert.True(ConfigSync.ConfigEntries[^1].SynchronizedConfig);
            Assert.Equal(("Seldavel.SelneLix", "SelneLix", "2.2.2", "2.2.2"),
                (ConfigSync.Name, ConfigSync.DisplayName, ConfigSync.CurrentVersion, ConfigSync.MinimumRequiredVersion));
        }

        [Fact]
        public void ChangingTheSettingsFileOnDiskReloadsTheEntry()
        {
            // No settings file exists yet, so the lock entry starts at its default, On.
            SelneLixPlugin plugin = Load();
            // The host collects garbage while it runs; the watcher must live on.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            File.WriteAllText(SettingsFile, "[1 - General]\nLock Configuration = Off\n");
            // The watcher reloads on its own thread, so the test polls instead of asserting at
            // once.
            WaitFor(SelneLixPlugin.Toggle.Off);

            // An editor that saves through a temporary file and a rename.
            File.WriteAllText(SettingsFile + ".tmp", "[1 - General]\nLock Configuration = On\n");
            // Overwriting by move reaches the file as a rename rather than a write, and that must
            // reload the entry too.
            File.Move(SettingsFile + ".tmp", SettingsFile, true);
            WaitFor(SelneLixPlugin.Toggle.On);
            // KeepAlive keeps the plug-in reachable up to here, so the forced collection above
            // cannot reclaim it during the waits.
            GC.KeepAlive(plugin);
        }

        private static void WaitFor(SelneLixPlugin.Toggle value)
        {
            // WaitFor polls every 20 ms for up to 10 s. If time runs out, the final assert reports
            // the value it last saw.
            Stopwatch waited = Stopwatch.StartNew();
            while (LockEntry.Value != value && waited.Elapsed < TimeSpan.FromSeconds(10)) Thread.Sleep(20);
            Assert.Equal(value, LockEntry.Value);
        }

        [Fact]
        public void OnDestroySavesTheSettings()
        {
            SelneLixPlugin plugin = Load();
            Assert.True(plugin.Config.SaveOnConfigSet);
            // Deleting the file that Awake wrote proves that the file found afterwards comes from
            // OnDestroy.
            File.Delete(SettingsFile);

            Call(plugin, "OnDestroy");

            Assert.Contains("Lock Configuration = On", File.ReadAllText(SettingsFile));
        }
    }
}
