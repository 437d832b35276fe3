namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Bind status of the tenant's managed Google Play account (Graph androidManagedStoreAccountBindStatus).
/// </summary>
public enum IntuneAndroidManagedStoreSettingsStatusEnum
{
    NotBound,
    Bound,
    BoundAndValidated,
    Unbinding
}
