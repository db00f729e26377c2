namespace CyvaNor.Message
{
    /// <summary>
    /// Marks a game message, sent or posted through MessageHandler.
    /// </summary>
    public interface IMessage
    {
    }
}
