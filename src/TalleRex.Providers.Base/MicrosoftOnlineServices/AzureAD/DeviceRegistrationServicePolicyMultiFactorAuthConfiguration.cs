namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Whether the device registration policy requires MFA to join or register a device. Graph writes
/// "notRequired" / "required" (or 0 / 1); NotRequired and Required are the same values under those names.
/// </summary>
public enum DeviceRegistrationServicePolicyMultiFactorAuthConfiguration
{
    Disabled = 0,
    NotRequired = 0,
    Enabled = 1,
    Required = 1
}
