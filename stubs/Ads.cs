// Stand-in for the ad services, Unity Ads (UnityEngine.Advertisements) and AdMob: nothing is
// fetched or shown. An ad is ready unless a test sets it otherwise; showing one ends at once and
// is counted, and Unity Ads then reports ShowResult.Finished.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }
    public static class Advertisement
    {
        public static bool ready = true;
        public static int shown;
        public static bool IsReady(string placementId) { return ready; }
        public static void Show(string placementId, ShowOptions options)
        {
            shown++;
            options.resultCallback(ShowResult.Finished);
        }
    }
}
public static class AdMob
{
    public class Ad
    {
        public bool loaded = true;
        public int shown;
        public bool IsLoaded() { return loaded; }
        public void Show() { shown++; }
    }
    public static Ad rewardVideoAds = new Ad();
    public static Ad interstitialAd = new Ad();
}
