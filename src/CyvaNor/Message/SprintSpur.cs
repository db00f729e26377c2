using CyvaNor.Declarations.Enumeration;

namespace CyvaNor.Message
{
    /// <summary>
    /// A spur tap is judged.
    /// </summary>
    public sealed class SprintSpur : IMessage
    {
        public SpurType type;
    }
}
