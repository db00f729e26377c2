namespace CyvaNor.Declarations.Enumeration
{
    /// <summary>
    /// UI string ids.
    /// </summary>
    public enum UIMessageString
    {
        QuitMessageTitle    = 10,
        QuitMessage         = 11,
    }
}
