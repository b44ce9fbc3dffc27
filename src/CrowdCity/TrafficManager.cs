namespace CrowdCity
{
    using KR;

    public class TrafficManager : Singleton<TrafficManager>
    {
        /// <summary>
        /// The stranger prefab that takes a beaten leader's place.
        /// </summary>
        public Stranger stranger;
    }
}
