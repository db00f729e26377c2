namespace CyvaNor.Message
{
    /// <summary>
    /// A new round starts.
    /// </summary>
    public sealed class RoundRestart : IMessage
    {
        public int roundCount;
    }
}
