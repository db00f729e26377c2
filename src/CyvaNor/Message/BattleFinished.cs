using CyvaNor.Declarations.Enumeration;

namespace CyvaNor.Message
{
    /// <summary>
    /// The battle ended.
    /// </summary>
    public sealed class BattleFinished : IMessage
    {
        public float startTime;
        public BattleState state;
    }
}
