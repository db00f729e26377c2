using CyvaNor.Declarations.Enumeration;

namespace CyvaNor.Message
{
    /// <summary>
    /// A fighter's strike is aimed.
    /// </summary>
    public sealed class AimResult : IMessage
    {
        public int id;
        public AimRangeType range;
        public AimZoomState zoom;
    }
}
