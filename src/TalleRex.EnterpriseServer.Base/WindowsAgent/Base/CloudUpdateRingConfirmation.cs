namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// Windows agent: cloud update ring confirmation.
/// </summary>
public class CloudUpdateRingConfirmation
{
}
