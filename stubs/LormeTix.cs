// LormeTix services: plain stand-ins for the maker's ad, store, rating and cross-promotion
// services, which are not rebuilt. They print what would happen. A rewarded ad counts as
// watched; a purchase is never paid unless a test's own call sets `paid`.
using UnityEngine;
using UnityEngine.Events;

namespace LormeTix.Bridge
{
    public class UnityStringEvent : UnityEvent<string> { }

    public class BridgeController
    {
        internal static BridgeController _instance;

        public static BridgeController instance
        {
            get { return _instance ?? (_instance = new BridgeController()); }
        }

        /// <summary>Set only by a test's own call; the store never pays on its own.</summary>
        public bool paid;

        public void ShowBannerAd() { Debug.Log("Ads: a banner ad would show"); }

        public void ShowIntersitialAd() { Debug.Log("Ads: an interstitial ad would show"); }

        public void ShowRewardedAd(UnityEvent onRewarded)
        {
            Debug.Log("Ads: a rewarded ad would show; counted as watched");
            onRewarded.Invoke();
        }

        public void RateGame(UnityEvent onDone)
        {
            Debug.Log("Store: the rating page would open");
            onDone.Invoke();
        }

        public void ShowFacebook(UnityEvent onDone)
        {
            Debug.Log("Facebook: the page would open");
            onDone.Invoke();
        }

        public void PurchaseProduct(string productId, UnityStringEvent onPurchased)
        {
            if (!paid)
            {
                Debug.Log("Store: " + productId + " is not paid");
                return;
            }
            Debug.Log("Store: " + productId + " paid");
            onPurchased.Invoke(productId);
        }
    }
}

namespace LormeTix.CrossPromotion
{
    /// <summary>Init keeps the app id; its content is already at hand, so Init raises both events.
    /// Pictures are blank placeholders and the video a placeholder address.</summary>
    public class Controller
    {
        internal static Controller _instance;
        private string _AppId;
        public UnityEvent bannerReady = new UnityEvent();
        public UnityEvent videoReady = new UnityEvent();

        public static Controller instance
        {
            get { return _instance ?? (_instance = new Controller()); }
        }

        public void Init(string appId)
        {
            _AppId = appId;
            bannerReady.Invoke();
            videoReady.Invoke();
        }

        public Texture2D GetIcon() { return new Texture2D(128, 128); }

        public Texture2D GetBanner() { return new Texture2D(600, 200); }

        public string GetVideo() { return "https://promotion.example/" + _AppId + "/video.mp4"; }

        public string GetStoreURL() { return "market://details?id=" + _AppId; }
    }
}
