using CyvaNor.Declarations.ClassDefine;

namespace CyvaNor.Message
{
    /// <summary>
    /// Build the player's object from its user data.
    /// </summary>
    public sealed class CreateUser : IMessage
    {
        public UserData userData;
    }
}
