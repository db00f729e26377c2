namespace CyvaNor.Declarations.Enumeration
{
    /// <summary>
    /// Battle modes.
    /// </summary>
    public enum ModeType
    {
        HeroBattle,
        BossBattle,
        Practice,
    }
}
