// Stand-in for the Google Mobile Ads plugin's AdFailedToLoadEventArgs, CustomNativeEventArgs and AdRequest: named in src only as types.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }

    public class AdRequest { }
}
