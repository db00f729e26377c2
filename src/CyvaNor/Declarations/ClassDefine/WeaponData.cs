using System;

namespace CyvaNor.Declarations.ClassDefine
{
    /// <summary>
    /// A weapon row of the item table. aimMinRange and aimMaxRange bound the aim cursor's random error.
    /// </summary>
    [Serializable]
    public sealed class WeaponData : ItemData
    {
        public float damage;
        public float criticalRate;
        public float aimZoomTime;
        public float aimAccelFactor;
        public int aimMinRange;
        public int aimMaxRange;
    }
}
