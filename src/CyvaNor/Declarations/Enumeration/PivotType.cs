namespace CyvaNor.Declarations.Enumeration
{
    /// <summary>
    /// Spawn points.
    /// </summary>
    public enum PivotType
    {
        Player  = 0,
        Rival   = 1,
    }
}
