namespace PelsaTor.UI.Models
{
    /// <summary>
    /// Provider tiers of the branding file (BroadbandProvider.Tier); firmwares of tier 0 are the
    /// non-tier ones.
    /// </summary>
    public enum ProvTier
    {
        UNKNOWN = 0
    }
}
