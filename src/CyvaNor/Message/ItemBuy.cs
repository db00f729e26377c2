using CyvaNor.Declarations.Enumeration;

namespace CyvaNor.Message
{
    /// <summary>
    /// Buy an item.
    /// </summary>
    public sealed class ItemBuy : IMessage
    {
        public ItemType type;
        public int index;
    }
}
