namespace CyvaNor.Declarations.Enumeration
{
    /// <summary>
    /// String tables.
    /// </summary>
    public enum StringType
    {
        UI,
    }
}
