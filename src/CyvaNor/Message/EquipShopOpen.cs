namespace CyvaNor.Message
{
    /// <summary>
    /// The equipment shop opened or closed.
    /// </summary>
    public sealed class EquipShopOpen : IMessage
    {
        public bool open;
    }
}
