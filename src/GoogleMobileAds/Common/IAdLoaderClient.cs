/*
 * Native ad loader client: LoadAd sends a request, and results return through the failure and
 * custom-template events.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    public interface IAdLoaderClient
    {
        event System.EventHandler<Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event System.EventHandler<Api.CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
}
