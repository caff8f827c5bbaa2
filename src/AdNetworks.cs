namespace AlienFrontier
{
    /// <summary>
    /// The networks an AdSequence can name. EMPTY shows nothing.
    /// </summary>
    public enum AdNetwork
    {
        EMPTY,
        ADMOBINTERSTITIAL,
        ADMOBREWARDEDVIDEO,
        CROSSPROMOINTERSTITIAL,
        UNITYADS,
        APPLOVIN,
    }

    public enum BannerSize
    {
        Banner,
        IABBanner,
        Leaderboard,
        MediumRectangle,
        SmartBanner,
    }

    public enum AndroidStore
    {
        GooglePlay,
    }
}
