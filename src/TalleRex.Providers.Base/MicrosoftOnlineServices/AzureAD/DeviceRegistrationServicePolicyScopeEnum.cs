namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Who may join or register devices: nobody, everybody, or the selected users and groups. The
/// portal names the selected scope Some, the provider Selected; both are the same value.
/// </summary>
public enum DeviceRegistrationServicePolicyScopeEnum
{
    None,
    All,
    Selected,
    Some = Selected
}
