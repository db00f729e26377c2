namespace CyvaNor.Message
{
    /// <summary>
    /// The battle countdown began.
    /// </summary>
    public sealed class BattleCountdown : IMessage
    {
        public float startTime;
    }
}
