using System;

namespace CyvaNor.Declarations.ClassDefine
{
    /// <summary>
    /// A rival (NPC) row: its model, its equipment by item index and its stats.
    /// </summary>
    [Serializable]
    public sealed class NpcData
    {
        public int index;
        public string name;
        public int level;
        public string resPath;
        public int mountIndex;
        public int helmetIndex;
        public int armorIndex;
        public int weaponIndex;
        public float hp;
        public float moveSpeed;
        public float defense;
        public float minDamage;
        public float maxDamage;
        public float criticalRate;
        public float criticalDodgeRate;
        public int getExp;
    }
}
