namespace CyvaNor.Message
{
    /// <summary>
    /// The player reached a new level.
    /// </summary>
    public sealed class LevelUp : IMessage
    {
        public int level;
        public int rewardGold;
    }
}
