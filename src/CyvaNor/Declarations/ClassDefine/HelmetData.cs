using System;

namespace CyvaNor.Declarations.ClassDefine
{
    /// <summary>
    /// A helmet row of the item table.
    /// </summary>
    [Serializable]
    public sealed class HelmetData : ItemData
    {
        public float hp;
        public float defense;
        public float criticalDodgeRate;
    }
}
