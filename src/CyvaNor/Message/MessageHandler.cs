using CyvaNor.Pattern;

namespace CyvaNor.Message
{
    /// <summary>
    /// Entry point for game messages. SendMessage is handled at once; PostMessage is queued and
    /// handled on GameStateManager's next Update.
    /// </summary>
    public static class MessageHandler
    {
        // 메세지 발송
        public static bool SendMessage(IMessage msg)
        {
            return MonoSingleton<GameStateManager>.Instance.SendMessage(msg);
        }

        // 메세지 추가
        public static void PostMessage(IMessage msg)
        {
            MonoSingleton<GameStateManager>.Instance.PostMessage(msg);
        }
    }
}
