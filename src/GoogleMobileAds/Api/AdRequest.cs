/*
 * Gender and native ad type values, with Unknown at 0 as the default gender.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    };

    public enum NativeAdType
    {
        CustomTemplate,
    }
}
