namespace CyvaNor.Message
{
    /// <summary>
    /// Ask for sign-in.
    /// </summary>
    public sealed class AuthReq : IMessage
    {
    }
}
