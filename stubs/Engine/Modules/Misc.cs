// Stand-in for small engine pieces: Caching, and the namespaces the game names only in using lines
// (UnityEngine.Assertions, UnityEngine.Tilemaps, UnityEngine.TextCore, UnityEngine.SocialPlatforms).
namespace UnityEngine
{
    public static class Caching
    {
        // There is no asset bundle cache on this player, so clearing it always succeeds.
        public static bool ClearCache() => true;
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}

namespace UnityEngine.Tilemaps
{
    public class Tilemap
    {
    }
}

namespace UnityEngine.TextCore
{
    public struct FaceInfo
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
    }
}
