using UnityEngine;

namespace CyvaNor.Pattern
{
    /// <summary>
    /// Single live component of T. Instance finds the one in the level, or creates a GameObject
    /// named after T holding it; either way it is kept across level loads. Declares no Unity
    /// message methods, so the derived class's own Awake and Update are the ones that run.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T uniqueInstance = null;

        public static T Instance
        {
            get
            {
                // Unity null: a destroyed component is looked up again.
                if (uniqueInstance == null)
                {
                    uniqueInstance = Object.FindObjectOfType<T>();
                    if (uniqueInstance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        uniqueInstance = go.AddComponent<T>();
                    }

                    // 삭제 불가능하게 변경.
                    Object.DontDestroyOnLoad(uniqueInstance.gameObject);
                }
                return uniqueInstance;
            }
        }
    }
}
