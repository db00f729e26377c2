namespace CyvaNor.Message
{
    /// <summary>
    /// Log in and go on to the lobby.
    /// </summary>
    public sealed class Login : IMessage
    {
    }
}
