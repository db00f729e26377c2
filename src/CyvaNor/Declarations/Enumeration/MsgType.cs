namespace CyvaNor.Declarations.Enumeration
{
    /// <summary>
    /// Message box buttons and answers.
    /// </summary>
    public enum MsgType
    {
        Ok,
        Cancel,
        OkCancel,
    }
}
