namespace CyvaNor.Message
{
    /// <summary>
    /// A round ended.
    /// </summary>
    public sealed class RoundFinished : IMessage
    {
    }
}
