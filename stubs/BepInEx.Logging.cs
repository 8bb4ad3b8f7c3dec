// Stand-in for BepInEx's logging: each message is one line on the console with its level and source.
using System;

namespace BepInEx.Logging
{
    public static class Logger
    {
        public static ManualLogSource CreateLogSource(string sourceName) => new(sourceName);
    }

    public class ManualLogSource
    {
        public ManualLogSource(string sourceName)
        {
            SourceName = sourceName;
        }

        public string SourceName { get; }

        public void LogDebug(object data) => Console.WriteLine($"[Debug:{SourceName}] {data}");

        public void LogError(object data) => Console.WriteLine($"[Error:{SourceName}] {data}");
    }
}
