namespace CyvaNor.Declarations.Enumeration
{
    /// <summary>
    /// How well a strike was aimed.
    /// </summary>
    public enum AimRangeType
    {
        Miss,
        Bad,
        Normal,
        Perfect,
    }
}
