// Stand-in for the Google Mobile Ads and Google Play Games plug-ins: the banner writes a line when shown or
// hidden; the games platform only takes its setup (sign-in itself is Social.localUser's).
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        readonly AdPosition position;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { this.position = position; }
        public void LoadAd(AdRequest request) => Debug.Log("ad: banner shown at the " + position.ToString().ToLower());
        public void Hide() => Debug.Log("ad: banner hidden");
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration config) { }
        public static void Activate() { }
    }
}
