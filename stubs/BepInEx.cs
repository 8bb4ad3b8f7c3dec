// Stand-in for the BepInEx mod loader's core types, which cannot be had here. It does the loader's
// part for one plug-in: the plug-in's settings file is named after the GUID of its BepInPlugin.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
        }

        public string GUID { get; }
    }

    public abstract class BaseUnityPlugin
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>()!;
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, info.GUID + ".cfg"));
        }

        public ConfigFile Config { get; }
    }

    public static class Paths
    {
        /// <summary>
        /// Set by the host before any plug-in is made.
        /// </summary>
        public static string ConfigPath { get; set; } = "";
    }

    public static class ThreadingHelper
    {
        public static ISynchronizeInvoke SynchronizingObject { get; } = new ImmediateInvoke();

        /// <summary>
        /// There is no main loop here, so every call runs at once on the caller's thread.
        /// </summary>
        private class ImmediateInvoke : ISynchronizeInvoke
        {
            public bool InvokeRequired => false;

            public IAsyncResult BeginInvoke(Delegate method, object?[]? args)
            {
                method.DynamicInvoke(args);
                return Task.CompletedTask;
            }

            public object? EndInvoke(IAsyncResult result) => null;

            public object? Invoke(Delegate method, object?[]? args) => method.DynamicInvoke(args);
        }
    }

    public class UnityInput
    {
        public static UnityInput Current { get; } = new();

        public IEnumerable<KeyCode> SupportedKeyCodes => Enum.GetValues<KeyCode>();
    }
}
