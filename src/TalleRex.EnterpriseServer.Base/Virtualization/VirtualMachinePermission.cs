namespace TalleRex.EnterpriseServer.Base.Virtualization;

public class VirtualMachinePermission
{
}
