/// <summary>
/// The perfect-start tutorial, shown when the player's intro ends.
/// </summary>
public static class TutorialBoost
{
    public static void OnShow(System.Action callback)
    {
        TutorialManager.Show("boost", callback);
    }
}
