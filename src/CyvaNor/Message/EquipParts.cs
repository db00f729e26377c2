using CyvaNor.Declarations.Enumeration;

namespace CyvaNor.Message
{
    /// <summary>
    /// Equip the player with an item.
    /// </summary>
    public sealed class EquipParts : IMessage
    {
        public ItemType type;
        public int index;
    }
}
