namespace System.Singleton
{
    /// <summary>
    /// Lazily made single instance. The base constructor publishes the instance before the derived
    /// constructor body runs, so that body may reach Instance again.
    /// </summary>
    public abstract class Singleton<T> where T : Singleton<T>, new()
    {
        private static T _instance;

        public static T Instance => _instance ?? new T();

        protected Singleton()
        {
            _instance = (T)this;
        }
    }
}
