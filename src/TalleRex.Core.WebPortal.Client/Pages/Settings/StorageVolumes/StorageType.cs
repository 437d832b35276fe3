namespace TalleRex.Core.WebPortal.Client.Pages.Settings.StorageVolumes;

/// <summary>
/// The tier layout chosen for a new storage volume on the Add page: capacity tier only, both
/// tiers, or performance tier only. It decides which tier sizes the page asks for and sends.
/// </summary>
public enum StorageType
{
    CapacityOnly,
    Combined,
    PerformanceOnly
}
