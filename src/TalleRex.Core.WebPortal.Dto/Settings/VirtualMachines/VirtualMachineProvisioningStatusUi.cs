namespace TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name. No mapper sets a
/// machine's status, so the default (0) is a machine whose setup didn't fail: the errors count from 1.
/// </summary>
public enum VirtualMachineProvisioningStatusUi
{
    CertificateError = 1,
    Failed,
}
