namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// How a Windows update ring applies on a device; parsed by name from Graph's complianceStatus
/// of the device configuration state (a value that does not parse becomes Unknown).
/// </summary>
public enum DeviceUpdateRingApplyState
{
    Unknown,
    NotApplicable,
    Compliant,
    Remediated,
    NonCompliant,
    Error,
    Conflict,
    NotAssigned
}
