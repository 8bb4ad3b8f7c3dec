// Stand-in for the LocationManager library, which adds locations to the game's world. The game is
// not rebuilt: each location is kept in a static list.
using System.Collections.Generic;

namespace LocationManager
{
    public class Location
    {
        public static readonly List<Location> RegisteredLocations = new();

        public Location(string assetBundleFileName, string prefabName, string folderName = "assets")
        {
            AssetBundle = assetBundleFileName;
            Prefab = prefabName;
            Folder = folderName;
            RegisteredLocations.Add(this);
        }

        public string AssetBundle { get; }

        public string Prefab { get; }

        public string Folder { get; }

        public bool CanSpawn { get; set; } = true;
    }
}
