namespace CyvaNor.Declarations.Enumeration
{
    /// <summary>
    /// Spur tap grades.
    /// </summary>
    public enum SpurType
    {
        None,
        Bad,
        Good,
        Perfect,
    }
}
