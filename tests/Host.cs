using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using BepInEx;
using BepInEx.Configuration;
using ItemManager;
using LocationManager;
using PieceManager;
using ServerSync;
using Xunit;

// The plug-in and the stand-ins keep static state, as the game does: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelneLix.Tests
{
    /// <summary>
    /// Does the loader's and the engine's part, as the start does.
    /// </summary>
    internal static class Host
    {
        internal static string SettingsFile => Path.Combine(Paths.ConfigPath, "Seldavel.SelneLix.cfg");

        /// <summary>
        /// The plug-in fixes its settings path at first use, so the folder is set once, before that.
        /// </summary>
        [ModuleInitializer]
        internal static void SetConfigFolder() => Paths.ConfigPath = Directory.CreateTempSubdirectory("selnelix").FullName;

        /// <summary>
        /// Loads a new plug-in into a new game: with the given settings file, or none.
        /// </summary>
        internal static SelneLixPlugin Load(string? savedSettings = null, Action<SelneLixPlugin>? beforeAwake = null)
        {
            Item.RegisteredItems.Clear();
            BuildPiece.RegisteredPieces.Clear();
            BuildPiece.ConfigurationEnabled = true;
            Location.RegisteredLocations.Clear();
            if (savedSettings == null) File.Delete(SettingsFile);
            else File.WriteAllText(SettingsFile, savedSettings);
            SelneLixPlugin plugin = new();
            beforeAwake?.Invoke(plugin);
            plugin.Awake();
            return plugin;
        }

        internal static ConfigSync ConfigSync =>
            (ConfigSync)typeof(SelneLixPlugin).GetField("ConfigSync", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;

        /// <summary>
        /// The lock entry of the plug-in loaded last.
        /// </summary>
        internal static ConfigEntry<SelneLixPlugin.Toggle> LockEntry => (ConfigEntry<SelneLixPlugin.Toggle>)ConfigSync.LockingConfigEntry!;

        /// <summary>
        /// Calls a private method of the plug-in, as the engine and the file watcher do.
        /// </summary>
        internal static void Call(SelneLixPlugin plugin, string method, params object?[] args) =>
            typeof(SelneLixPlugin).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(plugin, args);

        internal static StringWriter CaptureConsole()
        {
            StringWriter output = new();
            Console.SetOut(TextWriter.Synchronized(output));
            return output;
        }
    }
}
