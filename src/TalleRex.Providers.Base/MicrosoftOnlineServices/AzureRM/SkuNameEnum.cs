namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;

/// <summary>
/// Pricing tier of a Log Analytics workspace, written by name into its "sku" (Azure matches
/// the name without regard to case).
/// </summary>
public enum SkuNameEnum
{
    Free,
    Standard,
    Premium,
    PerNode,
    Pergb2018,
    Standalone,
    CapacityReservation
}
