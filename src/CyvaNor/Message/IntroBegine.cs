namespace CyvaNor.Message
{
    /// <summary>
    /// The battle intro began.
    /// </summary>
    public sealed class IntroBegine : IMessage
    {
        public float startTime;
    }
}
