namespace TalleRex.EnterpriseServer.Base.WindowsAgent.AzureIoT;

/// <summary>
/// Windows agent: twin property.
/// </summary>
public class TwinProperty
{
}
