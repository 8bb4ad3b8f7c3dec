/*
 * Tests the settings-file rules behind the lock entry: a value saved before load beats the
 * default, an unreadable value is handled, a file gone before reload is left alone, and loading
 * with saving on set turned off writes nothing. Each test starts from Host.Load and drives the
 * private reload handler through Host.Call with a hand-made watcher event.
 */
using System.IO;
using Xunit;
using static SelneLix.Tests.Host;

namespace SelneLix.Tests
{
    /// <summary>
    /// The rules and error paths that the lock setting, the reload and the saving rest on.
    /// </summary>
    public class SettingsFileTests
    {
        private const string LockedOff = "[1 - General]\nLock Configuration = Off\n";

        [Fact]
        public void ValueSavedBeforeLoadWinsOverTheDefault()
        {
            Load(LockedOff);

            Assert.Equal(SelneLixPlugin.Toggle.Off, LockEntry.Value);
            // Bind saves right after reading the file, so the rewritten file keeps Off rather than
            // the default.
            Assert.Contains("Lock Configuration = Off", File.ReadAllText(SettingsFile));
        }

        [Fact]
        public void UnreadableValueLogsTwoErrorsAndKeepsTheValue()
        {
            SelneLixPlugin plugin = Load();
            File.WriteAllText(SettingsFile, "[1 - General]\nLock Configuration = Maybe\n");
            StringWriter output = CaptureConsole();

            // The null is the event's sender. "Maybe" names no Toggle member, so the stub's
            // SetSerializedValue throws before Value changes.
            Call(plugin, "ReadConfigValues", null, new FileSystemEventArgs(WatcherChangeTypes.Changed, BepInEx.Paths.ConfigPath, "Seldavel.SelneLix.cfg"));

            Assert.Contains("There was an issue loading your Seldavel.SelneLix.cfg", output.ToString());
            Assert.Contains("Please check your config entries for spelling and format!", output.ToString());
            Assert.Equal(SelneLixPlugin.Toggle.On, LockEntry.Value);
        }

        [Fact]
        public void NothingIsReloadedWhenTheFileIsGone()
        {
            SelneLixPlugin plugin = Load();
            File.Delete(SettingsFile);
            StringWriter output = CaptureConsole();

            // A reload on a file that is gone must neither log the load error nor write a new
            // file.
            Call(plugin, "ReadConfigValues", null, new FileSystemEventArgs(WatcherChangeTypes.Renamed, BepInEx.Paths.ConfigPath, "Seldavel.SelneLix.cfg"));

            Assert.DoesNotContain("There was an issue loading", output.ToString());
            Assert.False(File.Exists(SettingsFile));
        }

        [Fact]
        public void AwakeDoesNotSaveWhenSavingOnSetWasOff()
        {
            // The callback runs between construction and Awake, so Bind in Awake sees saving on
            // set turned off and writes nothing.
            SelneLixPlugin plugin = Load(beforeAwake: loaded => loaded.Config.SaveOnConfigSet = false);

            Assert.False(File.Exists(SettingsFile));
            Assert.False(plugin.Config.SaveOnConfigSet);
        }
    }
}
