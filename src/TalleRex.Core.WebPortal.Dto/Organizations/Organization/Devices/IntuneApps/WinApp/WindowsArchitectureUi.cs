/*
 * Windows architectures: None (0), X86 (1) and X64 (2).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp;
public enum WindowsArchitectureUi
{
    None = 0,
    X86 = 1,
    X64 = 2
}
