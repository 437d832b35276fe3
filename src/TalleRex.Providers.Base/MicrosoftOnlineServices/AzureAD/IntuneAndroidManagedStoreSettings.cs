using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The Intune managed Google Play binding of a tenant: its status, the Google account and
/// organization it is bound to and when.
/// </summary>
public class IntuneAndroidManagedStoreSettings
{
    public IntuneAndroidManagedStoreSettingsStatusEnum Status { get; set; }
    public string GoogleAccount { get; set; }
    public string Organization { get; set; }
    public DateTime? RegistrationDate { get; set; }
}
