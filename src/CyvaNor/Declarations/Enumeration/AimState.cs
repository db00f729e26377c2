namespace CyvaNor.Declarations.Enumeration
{
    /// <summary>
    /// Steps of the aiming.
    /// </summary>
    public enum AimState
    {
        None = 0,
        FadeIn,
        Aiming,
        Aimed,
        FadeOut,
    }
}
