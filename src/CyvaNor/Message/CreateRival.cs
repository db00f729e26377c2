using CyvaNor.Declarations.ClassDefine;

namespace CyvaNor.Message
{
    /// <summary>
    /// Build the rival's object from its user data (index is an NPC index).
    /// </summary>
    public sealed class CreateRival : IMessage
    {
        public UserData userData;
    }
}
