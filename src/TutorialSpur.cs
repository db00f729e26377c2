/// <summary>
/// The spur gauge tutorial, shown when the gauge has slid in.
/// </summary>
public static class TutorialSpur
{
    public static void OnShow(System.Action callback)
    {
        TutorialManager.Show("spur", callback);
    }
}
