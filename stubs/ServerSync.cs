// Stand-in for ServerSync, which syncs settings with a game's server. The server is not rebuilt:
// this keeps what the plug-in hands it, readable, and does no networking.
using System.Collections.Generic;
using BepInEx.Configuration;

namespace ServerSync
{
    public class ConfigSync
    {
        private readonly List<SyncedConfigEntry> _configEntries = new();

        public ConfigSync(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string? DisplayName { get; set; }

        public string? CurrentVersion { get; set; }

        public string? MinimumRequiredVersion { get; set; }

        /// <summary>
        /// While this entry is on, only admins may change synced settings.
        /// </summary>
        public ConfigEntryBase? LockingConfigEntry { get; private set; }

        public IReadOnlyList<SyncedConfigEntry> ConfigEntries => _configEntries;

        public void AddLockingConfigEntry<T>(ConfigEntry<T> lockingConfig) => LockingConfigEntry = lockingConfig;

        public SyncedConfigEntry<T> AddConfigEntry<T>(ConfigEntry<T> configEntry)
        {
            SyncedConfigEntry<T> syncedEntry = new(configEntry);
            _configEntries.Add(syncedEntry);
            return syncedEntry;
        }
    }

    public class SyncedConfigEntry
    {
        protected SyncedConfigEntry(ConfigEntryBase sourceConfig)
        {
            SourceConfig = sourceConfig;
        }

        public ConfigEntryBase SourceConfig { get; }

        /// <summary>
        /// When false, the entry keeps its local value and takes none from the server.
        /// </summary>
        public bool SynchronizedConfig { get; set; } = true;
    }

    public class SyncedConfigEntry<T> : SyncedConfigEntry
    {
        public SyncedConfigEntry(ConfigEntry<T> sourceConfig) : base(sourceConfig)
        {
        }
    }
}
