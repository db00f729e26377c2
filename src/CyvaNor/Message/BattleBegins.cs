using CyvaNor.Declarations.Enumeration;

namespace CyvaNor.Message
{
    /// <summary>
    /// The perfect-start tap is judged and the charge begins.
    /// </summary>
    public sealed class BattleBegins : IMessage
    {
        public BoosterType type;
        public float time;
    }
}
