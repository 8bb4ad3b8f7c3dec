/*
 * Registers a set of upgraded armour pieces, a weapon, one location, four build pieces and seven
 * crafted materials with the game through the ItemManager, LocationManager and PieceManager
 * libraries when the plugin wakes. It also binds a server-synced lock setting, applies every
 * Harmony patch in the assembly, and watches the plugin's config file so edits on disk are
 * reloaded while the game runs. Awake turns off per-change saving while it binds settings and
 * restores it afterwards, so the whole setup ends in at most one file write. OnDestroy writes the
 * config again on shutdown.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using ItemManager;
using JetBrains.Annotations;
using LocationManager;
using PieceManager;
using ServerSync;
using UnityEngine;
using CraftingTable = ItemManager.CraftingTable;

namespace SelneLix
{
    /// <summary>
    /// BepInEx identifies the plugin by ModGUID and names the plugin's Config file after that same
    /// GUID, which is why ConfigFileName below is built from it.
    /// </summary>
    [BepInPlugin(ModGUID, ModName, ModVersion)]
    public class SelneLixPlugin : BaseUnityPlugin
    {
        internal const string ModName = "SelneLix";
        internal const string ModVersion = "2.2.2";
        internal const string Author = "Seldavel";
        /// <summary>
        /// Joins Author and ModName with a dot; this string is the plugin id, the Harmony id, the
        /// ServerSync id and the stem of the config file name.
        /// </summary>
        private const string ModGUID = Author + "." + ModName;
        /// <summary>
        /// Must match the file BepInEx creates for Config, because the watcher filters on exactly
        /// this name.
        /// </summary>
        private static string ConfigFileName = ModGUID + ".cfg";
        /// <summary>
        /// Full path of the same file, used by ReadConfigValues to skip reloads when the file is
        /// not on disk.
        /// </summary>
        private static string ConfigFileFullPath = BepInEx.Paths.ConfigPath + Path.DirectorySeparatorChar + ConfigFileName;
        internal static string ConnectionError = "";
        public static readonly ManualLogSource SelneLixLogger =
            BepInEx.Logging.Logger.CreateLogSource(ModName);

        /// <summary>
        /// One shared sync object for the whole plugin: every entry made through config() is added
        /// to it. The minimum required version equals the current one, so ServerSync treats any
        /// lower version of this plugin as incompatible.
        /// </summary>
        private static readonly ConfigSync ConfigSync = new(ModGUID) { DisplayName = ModName, CurrentVersion = ModVersion, MinimumRequiredVersion = ModVersion };
        /// <summary>
        /// Assigned in Awake before any other setting is bound; null until then.
        /// </summary>
        private static ConfigEntry<Toggle> _serverConfigLocked = null!;

        /// <summary>
        /// Harmony instance keyed by the plugin id; its patches are applied at the end of Awake.
        /// </summary>
        private readonly Harmony _harmony = new(ModGUID);
        /// <summary>
        /// Held for the plugin's lifetime: a watcher that nothing references can be collected and
        /// stop raising events.
        /// </summary>
        private FileSystemWatcher _watcher = null!;
        public Texture2D tex = null;
        /// <summary>
        /// Explicit numbers tie On to 1 and Off to 0 rather than leaving them to declaration order.
        /// </summary>
        public enum Toggle
        {
            On = 1,
            Off = 0
        }

        /// <summary>
        /// Runs once when BepInEx loads the plugin. The order is: pause saving, bind settings,
        /// register items, the location, pieces and materials, patch, start the watcher, then
        /// restore saving and write the file once.
        /// </summary>
        public void Awake()
        {
            // Remembers the caller's setting so it can be put back; while false, each Bind below
            // updates the config in memory without rewriting the file.
            bool _saveOnSet = Config.SaveOnConfigSet;
            Config.SaveOnConfigSet = false;
            // Goes through config(), so it is bound, tagged " [Synced with Server]" and added to
            // ConfigSync like any other synced setting.
            _serverConfigLocked = config("1 - General", "Lock Configuration", Toggle.On, "If on, the configuration is locked and can be changed by server admins only.");
            // Makes this entry the lock switch: ServerSync uses its value to decide whether
            // non-admin clients may change synced settings locally.
            ConfigSync.AddLockingConfigEntry(_serverConfigLocked);



            //New Armor
			{
				// The first argument names the asset bundle, the second the prefab inside it and
				// the third the folder it is loaded from; every item and piece in this method uses
				// the same bundle and folder.
				Item ArmorCarapaceChestTG = new Item("selnelix", "ArmorCarapaceChestTG", "assets");
				ArmorCarapaceChestTG.Name.English("Reinforced Carapace Cuirass");
				ArmorCarapaceChestTG.Description.English("Reinforced carapace breastplate that enchances blocking and mace skills when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				// The recipe is offered at the forge, and the number is the minimum station level
				// needed (1, so any forge qualifies).
				ArmorCarapaceChestTG.Crafting.Add(CraftingTable.Forge, 1);
				// Each reinforced piece consumes the ordinary piece of the same slot as well as
				// new materials, so a player must own the base item first.
				ArmorCarapaceChestTG.RequiredItems.Add("ArmorCarapaceChest", 1);
				// ReinforcedCarapace is one of the materials declared at the end of Awake. Worked
				// example: 20 of it cost 20 Carapace and 20 Iron at the black forge, so this
				// cuirass draws 20 Carapace, 20 Iron, 3 ScaleHide, 1 YagluthDrop and the base
				// chest in total.
				ArmorCarapaceChestTG.RequiredItems.Add("ReinforcedCarapace", 20);
				ArmorCarapaceChestTG.RequiredItems.Add("ScaleHide", 3);
				ArmorCarapaceChestTG.RequiredItems.Add("YagluthDrop", 1);

				// RequiredUpgradeItems is a list separate from the crafting cost, and is what
				// ItemManager charges when the item is upgraded rather than first made. Every
				// piece here lists YagluthDrop in both.
				ArmorCarapaceChestTG.RequiredUpgradeItems.Add("ReinforcedCarapace", 10);
				ArmorCarapaceChestTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				Item ArmorCarapaceLegsTG = new Item("selnelix", "ArmorCarapaceLegsTG", "assets");
				ArmorCarapaceLegsTG.Name.English("Reinforced Carapace Greaves");
				ArmorCarapaceLegsTG.Description.English("Reinforced carapace greaves that enchances blocking and mace skills when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				ArmorCarapaceLegsTG.Crafting.Add(CraftingTable.Forge, 1);
				ArmorCarapaceLegsTG.RequiredItems.Add("ArmorCarapaceLegs", 1);
				ArmorCarapaceLegsTG.RequiredItems.Add("ReinforcedCarapace", 20);
				ArmorCarapaceLegsTG.RequiredItems.Add("ScaleHide", 3);
				ArmorCarapaceLegsTG.RequiredItems.Add("YagluthDrop", 1);

				ArmorCarapaceLegsTG.RequiredUpgradeItems.Add("ReinforcedCarapace", 10);
				ArmorCarapaceLegsTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				Item HelmetCarapaceTG = new Item("selnelix", "HelmetCarapaceTG", "assets");
				HelmetCarapaceTG.Name.English("Reinforced Carapace Helmet");
				HelmetCarapaceTG.Description.English("Reinforced carapace helmet that enchances blocking and mace skills when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				HelmetCarapaceTG.Crafting.Add(CraftingTable.Forge, 1);
				HelmetCarapaceTG.RequiredItems.Add("HelmetCarapace", 1);
				HelmetCarapaceTG.RequiredItems.Add("ReinforcedCarapace", 16);
				HelmetCarapaceTG.RequiredItems.Add("ScaleHide", 3);
				HelmetCarapaceTG.RequiredItems.Add("YagluthDrop", 1);

				HelmetCarapaceTG.RequiredUpgradeItems.Add("ReinforcedCarapace", 8);
				HelmetCarapaceTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				// The three fenris pieces share one pattern: workbench level 1, 20
				// ReinforcedWolfHairBundle (20 WolfHairBundle plus 20 Silver at the forge), 5
				// WolfPelt, and 5 bundles per upgrade.
				Item ArmorFenringChestTG = new Item("selnelix", "ArmorFenringChestTG", "assets");
				ArmorFenringChestTG.Name.English("Reinforced Fenris Coat");
				ArmorFenringChestTG.Description.English("Reinforced fenris coat that maintains the set effect when worn with the rest of the set.  Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				ArmorFenringChestTG.Crafting.Add(CraftingTable.Workbench, 1);
				ArmorFenringChestTG.RequiredItems.Add("ArmorFenringChest", 1);
				ArmorFenringChestTG.RequiredItems.Add("ReinforcedWolfHairBundle", 20);
				ArmorFenringChestTG.RequiredItems.Add("WolfPelt", 5);
				ArmorFenringChestTG.RequiredItems.Add("YagluthDrop", 1);

				ArmorFenringChestTG.RequiredUpgradeItems.Add("ReinforcedWolfHairBundle", 5);
				ArmorFenringChestTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				Item ArmorFenringLegsTG = new Item("selnelix", "ArmorFenringLegsTG", "assets");
				ArmorFenringLegsTG.Name.English("Reinforced Fenris Leggings");
				ArmorFenringLegsTG.Description.English("Reinforced fenris leggings that maintains the set effect when worn with the rest of the set.  Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				ArmorFenringLegsTG.Crafting.Add(CraftingTable.Workbench, 1);
				ArmorFenringLegsTG.RequiredItems.Add("ArmorFenringLegs", 1);
				ArmorFenringLegsTG.RequiredItems.Add("ReinforcedWolfHairBundle", 20);
				ArmorFenringLegsTG.RequiredItems.Add("WolfPelt", 5);
				ArmorFenringLegsTG.RequiredItems.Add("YagluthDrop", 1);

				ArmorFenringLegsTG.RequiredUpgradeItems.Add("ReinforcedWolfHairBundle", 5);
				ArmorFenringLegsTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				Item HelmetFenringTG = new Item("selnelix", "HelmetFenringTG", "assets");
				HelmetFenringTG.Name.English("Reinforced Fenris Hood");
				HelmetFenringTG.Description.English("Reinforced fenris hood that maintains the set effect when worn with the rest of the set.  Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				HelmetFenringTG.Crafting.Add(CraftingTable.Workbench, 1);
				HelmetFenringTG.RequiredItems.Add("HelmetFenring", 1);
				HelmetFenringTG.RequiredItems.Add("ReinforcedWolfHairBundle", 20);
				HelmetFenringTG.RequiredItems.Add("WolfPelt", 5);
				HelmetFenringTG.RequiredItems.Add("YagluthDrop", 1);

				HelmetFenringTG.RequiredUpgradeItems.Add("ReinforcedWolfHairBundle", 5);
				HelmetFenringTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				// The only entry with three upgrade ingredients; its crafting cost of 10 bundles
				// is half that of the fenris armour, and WolfClaw appears in both lists.
				Item FistFenrirClawTG = new Item("selnelix", "FistFenrirClawTG", "assets");
				FistFenrirClawTG.Name.English("Reinforced Flesh Rippers");
				FistFenrirClawTG.Description.English("Reinforced flesh rippers that has additional frost damage. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				FistFenrirClawTG.Crafting.Add(CraftingTable.Workbench, 1);
				FistFenrirClawTG.RequiredItems.Add("FistFenrirClaw", 1);
				FistFenrirClawTG.RequiredItems.Add("ReinforcedWolfHairBundle", 10);
				FistFenrirClawTG.RequiredItems.Add("WolfClaw", 6);
				FistFenrirClawTG.RequiredItems.Add("YagluthDrop", 1);

				FistFenrirClawTG.RequiredUpgradeItems.Add("ReinforcedWolfHairBundle", 1);
				FistFenrirClawTG.RequiredUpgradeItems.Add("WolfClaw", 1);
				FistFenrirClawTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				// Mage pieces need ReinforcedFeathers, which are made at the galdr table from
				// Feathers and Eitr, while the pieces themselves are crafted at the workbench; the
				// hood costs 15 of each input instead of 20.
				Item ArmorMageChestTG = new Item("selnelix", "ArmorMageChestTG", "assets");
				ArmorMageChestTG.Name.English("Reinforced Eitr-weave Robe");
				ArmorMageChestTG.Description.English("Reinforced Eitr-weave robe that adds elemental and blood magic skills when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				ArmorMageChestTG.Crafting.Add(CraftingTable.Workbench, 1);
				ArmorMageChestTG.RequiredItems.Add("ArmorMageChest", 1);
				ArmorMageChestTG.RequiredItems.Add("ReinforcedFeathers", 20);
				ArmorMageChestTG.RequiredItems.Add("LinenThread", 20);
				ArmorMageChestTG.RequiredItems.Add("YagluthDrop", 1);

				ArmorMageChestTG.RequiredUpgradeItems.Add("ReinforcedFeathers", 5);
				ArmorMageChestTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				Item ArmorMageLegsTG = new Item("selnelix", "ArmorMageLegsTG", "assets");
				ArmorMageLegsTG.Name.English("Reinforced Eitr-weaved Trousers");
				ArmorMageLegsTG.Description.English("Reinforced Eitr-weave trousers that adds elemental and blood magic skills when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				ArmorMageLegsTG.Crafting.Add(CraftingTable.Workbench, 1);
				ArmorMageLegsTG.RequiredItems.Add("ArmorMageLegs", 1);
				ArmorMageLegsTG.RequiredItems.Add("ReinforcedFeathers", 20);
				ArmorMageLegsTG.RequiredItems.Add("LinenThread", 20);
				ArmorMageLegsTG.RequiredItems.Add("YagluthDrop", 1);

				ArmorMageLegsTG.RequiredUpgradeItems.Add("ReinforcedFeathers", 5);
				ArmorMageLegsTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				Item HelmetMageTG = new Item("selnelix", "HelmetMageTG", "assets");
				HelmetMageTG.Name.English("Reinforced Eitr-weaved Hood");
				HelmetMageTG.Description.English("Reinforced Eitr-weave hood that adds elemental and blood magic skills when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				HelmetMageTG.Crafting.Add(CraftingTable.Workbench, 1);
				HelmetMageTG.RequiredItems.Add("HelmetMage", 1);
				HelmetMageTG.RequiredItems.Add("ReinforcedFeathers", 15);
				HelmetMageTG.RequiredItems.Add("LinenThread", 15);
				HelmetMageTG.RequiredItems.Add("YagluthDrop", 1);

				HelmetMageTG.RequiredUpgradeItems.Add("ReinforcedFeathers", 5);
				HelmetMageTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				// The padded set is the only forge set using ReinforcedBlackMetal; its upgrade
				// cost is 3 per chest or legs and 2 for the helmet.
				Item ArmorPaddedCuirassTG = new Item("selnelix", "ArmorPaddedCuirassTG", "assets");
				ArmorPaddedCuirassTG.Name.English("Reinforced Padded Cuirass");
				ArmorPaddedCuirassTG.Description.English("Reinforced padded cuirass that adds sword and axe skills when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				ArmorPaddedCuirassTG.Crafting.Add(CraftingTable.Forge, 1);
				ArmorPaddedCuirassTG.RequiredItems.Add("ArmorPaddedCuirass", 1);
				ArmorPaddedCuirassTG.RequiredItems.Add("ReinforcedBlackMetal", 10);
				ArmorPaddedCuirassTG.RequiredItems.Add("LinenThread", 20);
				ArmorPaddedCuirassTG.RequiredItems.Add("YagluthDrop", 1);

				ArmorPaddedCuirassTG.RequiredUpgradeItems.Add("ReinforcedBlackMetal", 3);
				ArmorPaddedCuirassTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				Item ArmorPaddedGreavesTG = new Item("selnelix", "ArmorPaddedGreavesTG", "assets");
				ArmorPaddedGreavesTG.Name.English("Reinforced Padded Greaves");
				ArmorPaddedGreavesTG.Description.English("Reinforced padded greaves that adds sword and axe skills when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				ArmorPaddedGreavesTG.Crafting.Add(CraftingTable.Forge, 1);
				ArmorPaddedGreavesTG.RequiredItems.Add("ArmorPaddedGreaves", 1);
				ArmorPaddedGreavesTG.RequiredItems.Add("ReinforcedBlackMetal", 10);
				ArmorPaddedGreavesTG.RequiredItems.Add("LinenThread", 20);
				ArmorPaddedGreavesTG.RequiredItems.Add("YagluthDrop", 1);

				ArmorPaddedGreavesTG.RequiredUpgradeItems.Add("ReinforcedBlackMetal", 3);
				ArmorPaddedGreavesTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				Item HelmetPaddedTG = new Item("selnelix", "HelmetPaddedTG", "assets");
				HelmetPaddedTG.Name.English("Reinforced Padded Helmet");
				HelmetPaddedTG.Description.English("Reinforced padded helmet that adds sword and axe skills when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				HelmetPaddedTG.Crafting.Add(CraftingTable.Forge, 1);
				HelmetPaddedTG.RequiredItems.Add("HelmetPadded", 1);
				HelmetPaddedTG.RequiredItems.Add("ReinforcedBlackMetal", 10);
				HelmetPaddedTG.RequiredItems.Add("LinenThread", 15);
				HelmetPaddedTG.RequiredItems.Add("YagluthDrop", 1);

				HelmetPaddedTG.RequiredUpgradeItems.Add("ReinforcedBlackMetal", 2);
				HelmetPaddedTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				// The root set takes ReinforcedElderBark, which is crafted at the forge even
				// though these three pieces are crafted at the workbench.
				Item ArmorRootChestTG = new Item("selnelix", "ArmorRootChestTG", "assets");
				ArmorRootChestTG.Name.English("Reinforced Root Harnesk");
				ArmorRootChestTG.Description.English("Reinforced root harness that adds bow and crossbow skills when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				ArmorRootChestTG.Crafting.Add(CraftingTable.Workbench, 1);
				ArmorRootChestTG.RequiredItems.Add("ArmorRootChest", 1);
				ArmorRootChestTG.RequiredItems.Add("ReinforcedElderBark", 10);
				ArmorRootChestTG.RequiredItems.Add("Root", 10);
				ArmorRootChestTG.RequiredItems.Add("YagluthDrop", 1);

				ArmorRootChestTG.RequiredUpgradeItems.Add("ReinforcedElderBark", 5);
				ArmorRootChestTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				Item ArmorRootLegsTG = new Item("selnelix", "ArmorRootLegsTG", "assets");
				ArmorRootLegsTG.Name.English("Reinforced Root Leggings");
				ArmorRootLegsTG.Description.English("Reinforced root leggings that adds bow and crossbow skills when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				ArmorRootLegsTG.Crafting.Add(CraftingTable.Workbench, 1);
				ArmorRootLegsTG.RequiredItems.Add("ArmorRootLegs", 1);
				ArmorRootLegsTG.RequiredItems.Add("ReinforcedElderBark", 10);
				ArmorRootLegsTG.RequiredItems.Add("Root", 10);
				ArmorRootLegsTG.RequiredItems.Add("YagluthDrop", 1);

				ArmorRootLegsTG.RequiredUpgradeItems.Add("ReinforcedElderBark", 5);
				ArmorRootLegsTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				Item HelmetRootTG = new Item("selnelix", "HelmetRootTG", "assets");
				HelmetRootTG.Name.English("Reinforced Root Mask");
				HelmetRootTG.Description.English("Reinforced root mask that adds bow and crossbow skills when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				HelmetRootTG.Crafting.Add(CraftingTable.Workbench, 1);
				HelmetRootTG.RequiredItems.Add("HelmetRoot", 1);
				HelmetRootTG.RequiredItems.Add("ReinforcedElderBark", 10);
				HelmetRootTG.RequiredItems.Add("Root", 10);
				HelmetRootTG.RequiredItems.Add("YagluthDrop", 1);

				HelmetRootTG.RequiredUpgradeItems.Add("ReinforcedElderBark", 5);
				HelmetRootTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				// ReinforcedTrollHide is the only material made from bronze. In this set the hood
				// asks for 3 BoneFragments where the other pieces ask for 10.
				Item ArmorTrollLeatherChestTG = new Item("selnelix", "ArmorTrollLeatherChestTG", "assets");
				ArmorTrollLeatherChestTG.Name.English("Reinforced Troll Leather Tunic");
				ArmorTrollLeatherChestTG.Description.English("Reinforced troll leather tunic that adds knife and more sneak skills when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				ArmorTrollLeatherChestTG.Crafting.Add(CraftingTable.Workbench, 1);
				ArmorTrollLeatherChestTG.RequiredItems.Add("ArmorTrollLeatherChest", 1);
				ArmorTrollLeatherChestTG.RequiredItems.Add("ReinforcedTrollHide", 5);
				ArmorTrollLeatherChestTG.RequiredItems.Add("BoneFragments", 10);
				ArmorTrollLeatherChestTG.RequiredItems.Add("YagluthDrop", 1);

				ArmorTrollLeatherChestTG.RequiredUpgradeItems.Add("ReinforcedTrollHide", 2);
				ArmorTrollLeatherChestTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				Item ArmorTrollLeatherLegsTG = new Item("selnelix", "ArmorTrollLeatherLegsTG", "assets");
				ArmorTrollLeatherLegsTG.Name.English("Reinforced Troll Leather Pants");
				ArmorTrollLeatherLegsTG.Description.English("Reinforced troll leather pants that adds knife and more sneak skills when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				ArmorTrollLeatherLegsTG.Crafting.Add(CraftingTable.Workbench, 1);
				ArmorTrollLeatherLegsTG.RequiredItems.Add("ArmorTrollLeatherLegs", 1);
				ArmorTrollLeatherLegsTG.RequiredItems.Add("ReinforcedTrollHide", 5);
				ArmorTrollLeatherLegsTG.RequiredItems.Add("BoneFragments", 10);
				ArmorTrollLeatherLegsTG.RequiredItems.Add("YagluthDrop", 1);

				ArmorTrollLeatherLegsTG.RequiredUpgradeItems.Add("ReinforcedTrollHide", 2);
				ArmorTrollLeatherLegsTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				Item HelmetTrollLeatherTG = new Item("selnelix", "HelmetTrollLeatherTG", "assets");
				HelmetTrollLeatherTG.Name.English("Reinforced Troll Leather Hood");
				HelmetTrollLeatherTG.Description.English("Reinforced troll leather hood that adds knife and more sneak skills when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				HelmetTrollLeatherTG.Crafting.Add(CraftingTable.Workbench, 1);
				HelmetTrollLeatherTG.RequiredItems.Add("HelmetTrollLeather", 1);
				HelmetTrollLeatherTG.RequiredItems.Add("ReinforcedTrollHide", 5);
				HelmetTrollLeatherTG.RequiredItems.Add("BoneFragments", 3);
				HelmetTrollLeatherTG.RequiredItems.Add("YagluthDrop", 1);

				HelmetTrollLeatherTG.RequiredUpgradeItems.Add("ReinforcedTrollHide", 2);
				HelmetTrollLeatherTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				// The cape takes twice the troll hide of the body pieces (10 against 5) and 4 per
				// upgrade against 2.
				Item CapeTrollHideTG = new Item("selnelix", "CapeTrollHideTG", "assets");
				CapeTrollHideTG.Name.English("Reinforced Troll Leather Cape");
				CapeTrollHideTG.Description.English("Reinforced troll leather cape that adds knife and more sneak skills when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				CapeTrollHideTG.Crafting.Add(CraftingTable.Workbench, 1);
				CapeTrollHideTG.RequiredItems.Add("CapeTrollHide", 1);
				CapeTrollHideTG.RequiredItems.Add("ReinforcedTrollHide", 10);
				CapeTrollHideTG.RequiredItems.Add("BoneFragments", 10);
				CapeTrollHideTG.RequiredItems.Add("YagluthDrop", 1);

				CapeTrollHideTG.RequiredUpgradeItems.Add("ReinforcedTrollHide", 4);
				CapeTrollHideTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				// The four pieces of this set each add a different fourth ingredient: Chain for
				// the chest, WolfFang for the legs, TrophyHatchling for the helmet and TrophyWolf
				// for the cape.
				Item ArmorWolfChestTG = new Item("selnelix", "ArmorWolfChestTG", "assets");
				ArmorWolfChestTG.Name.English("Reinforced Wolf Armor Chest");
				ArmorWolfChestTG.Description.English("Reinforced wolf armor chest that adds spear and polearm skills and less jump stamina usage when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				ArmorWolfChestTG.Crafting.Add(CraftingTable.Forge, 1);
				ArmorWolfChestTG.RequiredItems.Add("ArmorWolfChest", 1);
				ArmorWolfChestTG.RequiredItems.Add("ReinforcedWolfPelt", 20);
				ArmorWolfChestTG.RequiredItems.Add("Chain", 1);
				ArmorWolfChestTG.RequiredItems.Add("YagluthDrop", 1);

				ArmorWolfChestTG.RequiredUpgradeItems.Add("ReinforcedWolfPelt", 5);
				ArmorWolfChestTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				Item ArmorWolfLegsTG = new Item("selnelix", "ArmorWolfLegsTG", "assets");
				ArmorWolfLegsTG.Name.English("Reinforced Wolf Armor Legs");
				ArmorWolfLegsTG.Description.English("Reinforced wolf armor legs that adds spear and polearm skills and less jump stamina usage when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				ArmorWolfLegsTG.Crafting.Add(CraftingTable.Forge, 1);
				ArmorWolfLegsTG.RequiredItems.Add("ArmorWolfLegs", 1);
				ArmorWolfLegsTG.RequiredItems.Add("ReinforcedWolfPelt", 20);
				ArmorWolfLegsTG.RequiredItems.Add("WolfFang", 4);
				ArmorWolfLegsTG.RequiredItems.Add("YagluthDrop", 1);

				ArmorWolfLegsTG.RequiredUpgradeItems.Add("ReinforcedWolfPelt", 5);
				ArmorWolfLegsTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				Item HelmetDrakeTG = new Item("selnelix", "HelmetDrakeTG", "assets");
				HelmetDrakeTG.Name.English("Reinforced Drake Helmet");
				HelmetDrakeTG.Description.English("Reinforced drake helmet that adds spear and polearm skills and less jump stamina usage when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				HelmetDrakeTG.Crafting.Add(CraftingTable.Forge, 1);
				HelmetDrakeTG.RequiredItems.Add("HelmetDrake", 1);
				HelmetDrakeTG.RequiredItems.Add("ReinforcedWolfPelt", 20);
				HelmetDrakeTG.RequiredItems.Add("TrophyHatchling", 1);
				HelmetDrakeTG.RequiredItems.Add("YagluthDrop", 1);

				HelmetDrakeTG.RequiredUpgradeItems.Add("ReinforcedWolfPelt", 5);
				HelmetDrakeTG.RequiredUpgradeItems.Add("YagluthDrop", 1);

				// The cape needs only 6 ReinforcedWolfPelt (6 WolfPelt plus 6 Silver) against 20
				// for the other wolf pieces, and 2 per upgrade against 5.
				Item CapeWolfTG = new Item("selnelix", "CapeWolfTG", "assets");
				CapeWolfTG.Name.English("Reinforced Wolf Cape");
				CapeWolfTG.Description.English("Reinforced wolf cape that adds spear and polearm skills and less jump stamina usage when worn with the rest of the set. Upgrade to restore its durability. It can be upgraded upto 4 times only.");
				CapeWolfTG.Crafting.Add(CraftingTable.Forge, 1);
				CapeWolfTG.RequiredItems.Add("CapeWolf", 1);
				CapeWolfTG.RequiredItems.Add("ReinforcedWolfPelt", 6);
				CapeWolfTG.RequiredItems.Add("TrophyWolf", 1);
				CapeWolfTG.RequiredItems.Add("YagluthDrop", 1);

				CapeWolfTG.RequiredUpgradeItems.Add("ReinforcedWolfPelt", 2);
				CapeWolfTG.RequiredUpgradeItems.Add("YagluthDrop", 1);
			}

				//Location
				{Location treeCaveTG = new Location("selnelix", "TreeCaveTG", "assets")
				{
					CanSpawn = false
				};
			}
			//New pieces
			{
				// Static switch read by PieceManager; it is set before the first BuildPiece is
				// created so none of the pieces below get generated config entries.
				BuildPiece.ConfigurationEnabled = false;
				// Same bundle, prefab and folder convention as the items, but through
				// PieceManager, which adds the prefab to the build menu.
				BuildPiece blackforgeExt3 = new BuildPiece("selnelix", "piece_blackforge_ext3_tg", "assets");
				blackforgeExt3.Name.English("Blackforge Cooler");
				blackforgeExt3.Description.English("Upgrade for Blackforge");
				// The third argument controls whether the resource is returned when the piece is
				// deconstructed; true for every ingredient of this piece.
				blackforgeExt3.RequiredItems.Add("BlackCore", 4, true);
				blackforgeExt3.RequiredItems.Add("YggdrasilWood", 25, true);
				blackforgeExt3.RequiredItems.Add("Copper", 10, true);
				// Category picks the build-menu tab; Crafting.Set picks the station that must be
				// nearby to place the piece.
				blackforgeExt3.Category.Set(BuildPieceCategory.Crafting);
				// PieceManager.CraftingTable is written out in full because the file's
				// CraftingTable alias refers to the ItemManager enum used by the items.
				blackforgeExt3.Crafting.Set(PieceManager.CraftingTable.BlackForge);

				BuildPiece magicTableExt3 = new BuildPiece("selnelix", "piece_magetable_ext3_tg", "assets");
				magicTableExt3.Name.English("Spirit Caller");
				magicTableExt3.Description.English("Upgrade for Galdr table");
				magicTableExt3.RequiredItems.Add("TrophySkeleton", 5, true);
				magicTableExt3.RequiredItems.Add("WitheredBone", 5, true);
				magicTableExt3.RequiredItems.Add("BoneFragments", 50, true);
				magicTableExt3.Category.Set(BuildPieceCategory.Crafting);
				magicTableExt3.Crafting.Set(PieceManager.CraftingTable.MageTable);

				// The only piece with a non-recoverable ingredient and no required station. The
				// 999 SwordCheat cost is kept as written.
				BuildPiece guardStone = new BuildPiece("selnelix", "guard_stone_tg", "assets");
				guardStone.Name.English("Admin Ward");
				guardStone.Description.English("...");
				guardStone.RequiredItems.Add("SwordCheat", 999, false);
				guardStone.Category.Set(BuildPieceCategory.Misc);
				guardStone.Crafting.Set(PieceManager.CraftingTable.None);
				// AdminOnly limits placement to admins; NoConfig keeps PieceManager from making
				// settings for this one piece.
				guardStone.SpecialProperties = new SpecialProperties
				{
					AdminOnly = true,
					NoConfig = true
				};

				// Built at the forge; all four ingredients are returned on deconstruction.
				BuildPiece recyclerFurnace = new BuildPiece("selnelix", "metal_recycler_tg", "assets");
				recyclerFurnace.Name.English("Recycler Furnace");
				recyclerFurnace.Description.English("A furnace to recycle metals from armors and weapons.");
				recyclerFurnace.RequiredItems.Add("Stone", 20, true);
				recyclerFurnace.RequiredItems.Add("SurtlingCore", 5, true);
				recyclerFurnace.RequiredItems.Add("Iron", 8, true);
				recyclerFurnace.RequiredItems.Add("Thunderstone", 1, true);
				recyclerFurnace.Category.Set(BuildPieceCategory.Crafting);
				recyclerFurnace.Crafting.Set(PieceManager.CraftingTable.Forge);
			}

			//Reinforced Item crafting
			{
				// Each material below converts one base resource and one metal or Eitr into one
				// reinforced unit at a single station, level 1. Worked example: 10
				// ReinforcedBlackMetal for a padded helmet means 10 BlackMetal plus 10 Iron at the
				// forge.
				Item reinforcedCarapace = new Item("selnelix", "ReinforcedCarapace", "assets");
				reinforcedCarapace.Name.English("Reinforced Carapace");
				reinforcedCarapace.Description.English("Carapace reinforced with iron.");
				reinforcedCarapace.Crafting.Add(ItemManager.CraftingTable.BlackForge, 1);
				reinforcedCarapace.RequiredItems.Add("Carapace", 1);
				reinforcedCarapace.RequiredItems.Add("Iron", 1);

				Item reinforcedFeathers = new Item("selnelix", "ReinforcedFeathers", "assets");
				reinforcedFeathers.Name.English("Reinforced Feathers");
				reinforcedFeathers.Description.English("Feathers reinforced with eitr.");
				// The only material made at the galdr table, and the only one using Eitr rather
				// than a metal.
				reinforcedFeathers.Crafting.Add(ItemManager.CraftingTable.MageTable, 1);
				reinforcedFeathers.RequiredItems.Add("Feathers", 1);
				reinforcedFeathers.RequiredItems.Add("Eitr", 1);

				Item troll = new Item("selnelix", "ReinforcedTrollHide", "assets");
				troll.Name.English("Reinforced Troll Leather");
				troll.Description.English("Troll Leather reinforced with bronze.");
				troll.Crafting.Add(ItemManager.CraftingTable.Workbench, 1);
				troll.RequiredItems.Add("TrollHide", 1);
				troll.RequiredItems.Add("Bronze", 1);

				Item wolf = new Item("selnelix", "ReinforcedWolfPelt", "assets");
				wolf.Name.English("Reinforced Wolf Pelt");
				wolf.Description.English("Wolf Pelt reinforced with silver.");
				wolf.Crafting.Add(ItemManager.CraftingTable.Forge, 1);
				wolf.RequiredItems.Add("WolfPelt", 1);
				wolf.RequiredItems.Add("Silver", 1);

				Item eldBark = new Item("selnelix", "ReinforcedElderBark", "assets");
				eldBark.Name.English("Reinforced Ancient Bark");
				eldBark.Description.English("Ancient bark reinforced with iron.");
				eldBark.Crafting.Add(ItemManager.CraftingTable.Forge, 1);
				eldBark.RequiredItems.Add("ElderBark", 1);
				eldBark.RequiredItems.Add("Iron", 1);

				Item wolfFur = new Item("selnelix", "ReinforcedWolfHairBundle", "assets");
				wolfFur.Name.English("Reinforced Fenris Hair");
				wolfFur.Description.English("Wolf hair reinforced with silver.");
				wolfFur.Crafting.Add(ItemManager.CraftingTable.Forge, 1);
				wolfFur.RequiredItems.Add("WolfHairBundle", 1);
				wolfFur.RequiredItems.Add("Silver", 1);

				Item blackmetal = new Item("selnelix", "ReinforcedBlackMetal", "assets");
				blackmetal.Name.English("Reinforced Blackmetal");
				blackmetal.Description.English("Blackmetal reinforced with iron.");
				blackmetal.Crafting.Add(ItemManager.CraftingTable.Forge, 1);
				blackmetal.RequiredItems.Add("BlackMetal", 1);
				blackmetal.RequiredItems.Add("Iron", 1);
			}

            // Applies every class in this assembly marked with Harmony patch attributes, using the
            // instance keyed by the plugin id.
            _harmony.PatchAll(Assembly.GetExecutingAssembly());
            // Started after all binding so that a reload cannot run while entries are still being
            // created.
            SetupWatcher();

            // If saving was on before Awake, it is switched back on and the file is written once
            // with every entry bound above. If it was off, it stays off and nothing is written
            // here.
            if (_saveOnSet) 
            {
                Config.SaveOnConfigSet = _saveOnSet;
                Config.Save();
            }
        }

        /// <summary>
        /// Writes current values when Unity destroys the plugin, regardless of the SaveOnConfigSet
        /// flag.
        /// </summary>
        private void OnDestroy()
        {
            Config.Save();
        }

        /// <summary>
        /// Watches the BepInEx config folder for this plugin's file. Changed, Created and Renamed
        /// all lead to the same reload, so saving in place, recreating the file or renaming a file
        /// to this name each trigger it.
        /// </summary>
        private void SetupWatcher()
        {
            // The second argument is a file-name filter, so changes to other plugins' config files
            // do not raise events here.
            FileSystemWatcher watcher = new FileSystemWatcher(BepInEx.Paths.ConfigPath, ConfigFileName);
            _watcher = watcher;
            watcher.Changed += ReadConfigValues;
            watcher.Created += ReadConfigValues;
            watcher.Renamed += ReadConfigValues;
            watcher.IncludeSubdirectories = true;
            // Marshals the watcher's callbacks through BepInEx's threading helper onto the main
            // thread, so Config.Reload runs there rather than on a thread-pool thread.
            watcher.SynchronizingObject = ThreadingHelper.SynchronizingObject;
            // Enabled last, after handlers and options are set, so no event can arrive
            // half-configured.
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Reloads every bound entry from disk. Synced values are then handled by ServerSync as
        /// usual, so a locked server setting is governed by the lock entry rather than by this
        /// reload.
        /// </summary>
        private void ReadConfigValues(object sender, FileSystemEventArgs e)
        {
            // A Renamed event can fire when the file is moved away; without the check Reload would
            // run against a missing file.
            if (!File.Exists(ConfigFileFullPath)) return;
            try
            {
                SelneLixLogger.LogDebug("ReadConfigValues called");
                // Reads the whole file back into the bound entries and raises their change events.
                Config.Reload();
            }
            catch
            {
                SelneLixLogger.LogError($"There was an issue loading your {ConfigFileName}");
                SelneLixLogger.LogError("Please check your config entries for spelling and format!");
            }
        }
        #region ConfigOptions
        /// <summary>
        /// Every setting of this plugin is made here. It tags the description with its sync state,
        /// binds the entry in Config, and registers it with ConfigSync. When synchronizedSetting is
        /// false the entry is still registered with ConfigSync but marked as not synchronized.
        /// </summary>
        private ConfigEntry<T> config<T>(string group, string name, T value, ConfigDescription description, bool synchronizedSetting = true)
        {
            // Keeps the caller's acceptable values and tags and only extends the text. Example:
            // "If on, the configuration is locked and can be changed by server admins only."
            // becomes the same sentence followed by " [Synced with Server]".
            ConfigDescription extendedDescription =
                new(
                    description.Description +
                    (synchronizedSetting ? " [Synced with Server]" : " [Not Synced with Server]"),
                    description.AcceptableValues, description.Tags);
            // If the group and name already exist in the file, Bind returns the stored value and
            // value only serves as the default.
            ConfigEntry<T> configEntry = Config.Bind(group, name, value, extendedDescription);

            // Must run for every entry, synced or not, so ServerSync knows about it; the flag on
            // the next line decides whether the server's value overrides the local one.
            SyncedConfigEntry<T> syncedConfigEntry = ConfigSync.AddConfigEntry(configEntry);
            syncedConfigEntry.SynchronizedConfig = synchronizedSetting;

            return configEntry;
        }

        /// <summary>
        /// Convenience overload for plain text: wraps the string in a ConfigDescription without
        /// acceptable values or tags and forwards to the method above.
        /// </summary>
        private ConfigEntry<T> config<T>(string group, string name, T value, string description, bool synchronizedSetting = true) => config(group, name, value, new ConfigDescription(description), synchronizedSetting);

        #endregion
        #region ConfigurationManagerAttributes

        /// <summary>
        /// Read by reflection by the configuration manager plugin when it is installed, which is
        /// why the fields are marked UsedImplicitly; a null field means that option is left at its
        /// default.
        /// </summary>
        private class ConfigurationManagerAttributes
        {
            [UsedImplicitly] public int? Order;
            [UsedImplicitly] public bool? Browsable;
            [UsedImplicitly] public string? Category;
            [UsedImplicitly] public Action<ConfigEntryBase>? CustomDrawer;
        }
        
        /// <summary>
        /// Acceptable-value rule for KeyboardShortcut settings: it accepts every value and serves
        /// only to print the list of key codes in the config file's comments.
        /// </summary>
        private class AcceptableShortcuts : AcceptableValueBase
        {
            public AcceptableShortcuts() : base(typeof(KeyboardShortcut))
            {
            }

            /// <summary>
            /// Returns the value unchanged, and IsValid accepts anything, so this rule never
            /// rejects or alters a shortcut.
            /// </summary>
            public override object Clamp(object value) => value;
            public override bool IsValid(object value) => true;

            /// <summary>
            /// Written into the config file above each entry that uses this rule, listing the key
            /// codes the current Unity input backend supports.
            /// </summary>
            public override string ToDescriptionString() =>
                "# Acceptable values: " + string.Join(", ", UnityInput.Current.SupportedKeyCodes);
        }
        #endregion
    }
}
