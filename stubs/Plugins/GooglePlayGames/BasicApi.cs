// Stand-in for Google Play Games' GooglePlayGames.BasicApi namespace: the game imports it and
// uses nothing from it, so it holds only this marker.
namespace GooglePlayGames.BasicApi
{
    internal static class BasicApiNamespace
    {
    }
}
