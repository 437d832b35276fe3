namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// Windows agent: cloud update mode enum.
/// </summary>
public enum CloudUpdateModeEnum
{
    WindowsUpdateForBusiness,
    Autopatch,
    WsusToMicrosoft,
    MicrosoftToWufb,
    WufbDrivenWsus,
    SystemDefault,
    WufbAndAutopatchAndDriverUpdates,
    UserChoice,
    UpdateRing,
}
