using CyvaNor.Declarations.Enumeration;

namespace CyvaNor.Message
{
    /// <summary>
    /// Load a level in a mode.
    /// </summary>
    public sealed class SelectStage : IMessage
    {
        public SceneType stage;
        public ModeType mode;
    }
}
