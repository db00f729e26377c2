/// <summary>
/// The strike tutorial, shown by TutorialManager.ShowAttackTutorial.
/// </summary>
public static class TutorialAttack
{
    public static bool AlreadyCompleted()
    {
        return TutorialManager.Completed("attack");
    }
}
