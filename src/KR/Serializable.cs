namespace KR
{
    /// <summary>
    /// One shared instance of T for the whole game.
    /// </summary>
    public class Serializable<T> where T : Serializable<T>, new()
    {
        static T _instance;
        public static T instance { get { return _instance ?? (_instance = new T()); } }
    }
}
