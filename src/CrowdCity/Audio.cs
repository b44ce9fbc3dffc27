namespace CrowdCity
{
    using UnityEngine;
    using KR;

    public enum AudioList
    {
        Hit
    }
    /// <summary>
    /// Plays the game's sounds through its AudioSource; clips are indexed by AudioList.
    /// </summary>
    public class Audio : Singleton<Audio>
    {
        public AudioClip[] clips;
        AudioSource _source;
        AudioSource source { get { return _source ?? (_source = GetComponent<AudioSource>()); } }
        public static void Play(AudioList clip)
        {
            instance.source.PlayOneShot(instance.clips[(int)clip]);
        }
    }
}
