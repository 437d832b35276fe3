namespace TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum GenerationType
{
    Generation2,
    V1,
    Generation1,
}
