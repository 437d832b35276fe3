namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// The kind of device an agent record stands for.
/// </summary>
public enum DeviceType
{
    AzureVM,
    Windows,
    AndroidPhone,
    /// <summary>A device signed in through the portal's device code flow (AuthController.CompleteDeviceAuth).</summary>
    Agent,
}
