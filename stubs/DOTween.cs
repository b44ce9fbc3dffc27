// Stand-in for DOTween (DG.Tweening): DOScale moves a transform's localScale to its end value over
// the given time on the engine stand-in's frame step. It is not DOTween.
namespace DG.Tweening
{
    using System.Collections;
    using UnityEngine;

    public static class ShortcutExtensions
    {
        public static void DOScale(this Transform target, float endValue, float duration)
        {
            Engine.Run(target, Scale(target, target.localScale, Vector3.one * endValue, duration));
        }
        static IEnumerator Scale(Transform target, Vector3 from, Vector3 to, float duration)
        {
            var start = Time.realtimeSinceStartup;
            float progress;
            do
            {
                yield return null;
                progress = System.Math.Min(1, (Time.realtimeSinceStartup - start) / duration);
                target.localScale = from + (to - from) * progress;
            } while (progress < 1);
        }
    }
}
namespace DG.Tweening.Core
{
}
namespace DG.Tweening.Plugins.Options
{
}
