namespace CyvaNor.Pattern
{
    /// <summary>
    /// Lazily created single instance of a plain class. Both spellings, instance and Instance,
    /// give the same object.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T uniqueInstance = null;

        public static T instance
        {
            get
            {
                if (null == uniqueInstance)
                {
                    uniqueInstance = new T();
                }
                return uniqueInstance;
            }
        }

        public static T Instance
        {
            get { return instance; }
        }
    }
}
