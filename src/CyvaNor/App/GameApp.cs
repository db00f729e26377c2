using UnityEngine;
using CyvaNor.Pattern;

namespace CyvaNor.App
{
    /// <summary>
    /// The start class: level 0 holds one object with it, and its Start asks the state machine for
    /// the first state, the way Unity starts a game by loading that level.
    /// </summary>
    public class GameApp : MonoBehaviour
    {
        void Start()
        {
            MonoSingleton<GameStateManager>.Instance.ChangeState<StartupGameState>();
        }
    }
}
