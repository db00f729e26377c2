namespace CyvaNor.Pattern
{
    /// <summary>
    /// A manager ticked by GameStateManager: every frame, on OnGUI, around level loads and on quit.
    /// </summary>
    public interface IManager
    {
        void Update();
        void OnGUI();
        void OnApplicationLoadScene();
        void OnApplicationUnloadScene();
        void OnApplicationQuit();
    }
}
