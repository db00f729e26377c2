// Stand-in for Google Play Games' GooglePlayGames.BasicApi.SavedGame namespace: the game imports
// it and uses nothing from it, so it holds only this marker.
namespace GooglePlayGames.BasicApi.SavedGame
{
    internal static class SavedGameNamespace
    {
    }
}
