namespace CyvaNor.Declarations.Enumeration
{
    /// <summary>
    /// Action states; the value is written to the Animator int ActionState.
    /// </summary>
    public enum ActionCode
    {
        Null = 0,
        Idle,
        Intro,
        Booster,
        Sprint,
        Aiming,
        AIAiming,
        Battle,
        Emotion,
        AimFadeIn,
        AimFadeOut,
        AttackReady,
        Attack,
        Aimed,
        Draw,
        Defeat,
        KnockDown,
        Victory,
        RoundIdle,
    }
}
