namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Ownership of an Intune managed device; members carry the names of Graph's managedDeviceOwnerType,
/// since values are converted by name in both directions.
/// </summary>
public enum AadManagedDeviceOwnerType
{
    Unknown,
    Company,
    Personal
}
