namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// DEX events a Windows agent reports over HTTP. The portal takes the report and keeps nothing of it (the agent sends
/// its DEX events through Azure IoT), so no member is read.
/// </summary>
public class DeviceDexEventReport
{
}
