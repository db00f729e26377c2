/*
 * A player character row that CharTable reads from XML.
 */
using System;

namespace CyvaNor.Declarations.ClassDefine
{
    /// <summary>
    /// A player character row.
    /// </summary>
    [Serializable]
    public sealed class CharData
    {
        /// <summary>
        /// CharTable's key comes from the item's key attribute, not this field, so the two can
        /// differ.
        /// </summary>
        public int index;
        public string name;
        public string resPath;
        public int level;
        public float hp;
        public float moveSpeed;
        public float defense;
        public float damage;
        public float criticalRate;
        public float criticalDodgeRate;
    }
}
