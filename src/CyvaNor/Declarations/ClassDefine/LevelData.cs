using System;

namespace CyvaNor.Declarations.ClassDefine
{
    /// <summary>
    /// A level row: the exp needed and the gold rewarded on reaching it.
    /// </summary>
    [Serializable]
    public sealed class LevelData
    {
        public int lvExp;
        public int rewardGold;
    }
}
