// Stand-in for the ads service (UnityEngine.Advertisements): ready once initialised; an ad plays for a second of unscaled time, then reports Finished.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static float adLength = 1;
        public static bool isInitialized, isShowing;
        public static int shownCount;
        static float playedFor;
        static ShowOptions current;
        static readonly Action tick = Tick;

        /// <summary>
        /// Ready at once for any placement, ignoring gameId and testMode, while the real service
        /// loads ads asynchronously first.
        /// </summary>
        public static void Initialize(string gameId, bool testMode) => isInitialized = true;

        public static bool IsReady() => isInitialized && !isShowing;
        public static bool IsReady(string placementId) => IsReady();

        public static void Show() => Show(null, null);

        public static void Show(string placementId, ShowOptions options)
        {
            if (!IsReady()) { options?.resultCallback?.Invoke(ShowResult.Failed); return; }
            if (!Engine.tickers.Contains(tick)) Engine.tickers.Add(tick);
            isShowing = true;
            shownCount++;
            playedFor = 0;
            current = options;
        }

        public static void Reset() { isInitialized = isShowing = false; shownCount = 0; current = null; }

        static void Tick()
        {
            if (!isShowing) return;
            playedFor += Time.unscaledDeltaTime;
            if (adLength - playedFor > 1e-4f) return;
            isShowing = false;
            var options = current;
            current = null;
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
