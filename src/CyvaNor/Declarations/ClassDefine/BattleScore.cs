using System;
using CyvaNor.Declarations.Enumeration;

namespace CyvaNor.Declarations.ClassDefine
{
    /// <summary>
    /// A fighter's result of a round.
    /// </summary>
    [Serializable]
    public sealed class BattleScore
    {
        public BattleState state;
        public float totalHp;
        public int totalScore;
        public bool critical;
    }
}
