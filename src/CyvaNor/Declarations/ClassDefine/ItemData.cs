using System;
using CyvaNor.Declarations.Enumeration;

namespace CyvaNor.Declarations.ClassDefine
{
    /// <summary>
    /// Fields every equipment item has. Type is its slot.
    /// </summary>
    [Serializable]
    public class ItemData
    {
        public int index;
        public ItemType Type;
        public string name;
        public string desc;
        public string icon;
        public string resPath;
        public int equipLevel;
        public int enchantLevel;
        public int buyCost;
    }
}
