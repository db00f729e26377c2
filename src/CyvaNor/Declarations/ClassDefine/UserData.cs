using System;

namespace CyvaNor.Declarations.ClassDefine
{
    /// <summary>
    /// Saved by its public field names, so renaming a field loses stored values. New instances
    /// start at level 1, with nickName and equipItems null until assigned.
    /// </summary>
    [Serializable]
    public sealed class UserData
    {
        /// <summary>
        /// 头像
        /// </summary>
        public int index;
        /// <summary>
        /// 经验
        /// </summary>
        public int exp;
        /// <summary>
        /// 等级
        /// </summary>
        public int level = 1;
        /// <summary>
        /// 昵称
        /// </summary>
        public string nickName;
        /// <summary>
        /// 胜利场次
        /// </summary>
        public int winCount;
        /// <summary>
        /// 历史最高连胜
        /// </summary>
        public int highestWinCount;
        /// <summary>
        /// 最高积分
        /// </summary>
        public int highestScore;
        /// <summary>
        /// 总积分
        /// </summary>
        public long totalScore;

        /// <summary>
        /// 装备列表
        /// </summary>
        public int[] equipItems;
    }
}
