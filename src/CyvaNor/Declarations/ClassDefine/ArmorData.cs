using System;

namespace CyvaNor.Declarations.ClassDefine
{
    /// <summary>
    /// An armor row of the item table.
    /// </summary>
    [Serializable]
    public sealed class ArmorData : ItemData
    {
        public float hp;
        public float defense;
        public float criticalDodgeRate;
    }
}
