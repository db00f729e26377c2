using System;

namespace CyvaNor.Declarations.ClassDefine
{
    /// <summary>
    /// A mount row of the item table.
    /// </summary>
    [Serializable]
    public sealed class MountData : ItemData
    {
        public float moveSpeed;
        public float hp;
        public float damage;
        public float defense;
        public float criticalRate;
        public float criticalDodgeRate;
        public float dodgeMinDist;
        public float dodgeMaxDist;
    }
}
