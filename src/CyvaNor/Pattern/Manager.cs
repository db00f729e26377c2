namespace CyvaNor.Pattern
{
    /// <summary>
    /// Plain single-instance manager. The callbacks do nothing here; a manager overrides the ones
    /// it needs.
    /// </summary>
    public class Manager<T> : Singleton<T>, IManager where T : class, new()
    {
        #region IManager Members
        public virtual void Update()
        {
        }

        public virtual void OnGUI()
        {
        }

        public virtual void OnApplicationLoadScene()
        {
        }

        public virtual void OnApplicationUnloadScene()
        {
        }

        public virtual void OnApplicationQuit()
        {
        }
        #endregion IManager Members
    }
}
