namespace CyvaNor.Declarations.Enumeration
{
    /// <summary>
    /// Perfect-start grades.
    /// </summary>
    public enum BoosterType
    {
        Miss,
        Bad,
        Good,
        Perfect,
    }
}
