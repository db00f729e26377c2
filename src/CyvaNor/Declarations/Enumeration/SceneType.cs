namespace CyvaNor.Declarations.Enumeration
{
    /// <summary>
    /// Levels by build index. SCENE_NONE is Boot, and SCENE_RACE names the battle level too.
    /// </summary>
    public enum SceneType
    {
        SCENE_NONE  = 0,
        Boot        = 0,
        Login       = 1,
        Lobby       = 2,
        WaitingRoom = 3,
        Battle      = 4,
        SCENE_RACE  = 4,
    }
}
