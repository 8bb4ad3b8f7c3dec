// Stand-in for the Unity engine's types that the plug-in names. Types only: the engine is not rebuilt.
namespace UnityEngine
{
    public class Texture2D
    {
    }

    public enum KeyCode
    {
        None = 0
    }
}
