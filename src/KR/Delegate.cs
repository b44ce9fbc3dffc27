namespace KR
{
    using System.Collections;
    using UnityEngine;

    public static class Delegate
    {
        /// <summary>
        /// Runs action after that many seconds, by a coroutine on owner.
        /// </summary>
        public static void Schedule(MonoBehaviour owner, float seconds, System.Action action)
        {
            owner.StartCoroutine(Wait(seconds, action));
        }
        static IEnumerator Wait(float seconds, System.Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }
    }
}
