// Stand-in for the Google Mobile Ads SDK types the game names (GoogleMobileAds.Api AdSize and
// AdPosition; the Vungle mediation extras): they only carry values to GOS_Helper's ad setup.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");
        private readonly string name;
        private AdSize(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public enum AdPosition { Bottom }
}

namespace GoogleMobileAds.Api.Mediation
{
    public abstract class MediationExtras
    {
        public string[] Placements { get; protected set; }
    }
}

namespace GoogleMobileAds.Api.Mediation.Vungle
{
    public class VungleInterstitialMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements) { Placements = placements; }
    }

    public class VungleRewardedVideoMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements) { Placements = placements; }
    }
}
