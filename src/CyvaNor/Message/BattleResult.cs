using CyvaNor.Declarations.ClassDefine;

namespace CyvaNor.Message
{
    /// <summary>
    /// A round settled, with both fighters' scores.
    /// </summary>
    public sealed class BattleResult : IMessage
    {
        public BattleScore playerScore;
        public BattleScore rivalScore;
    }
}
