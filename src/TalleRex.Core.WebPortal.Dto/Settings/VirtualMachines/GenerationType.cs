namespace TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name; the values are the
/// host's generation numbers (the mapper reads the host's 1 or 2 into it and the machine's settings send it back).
/// </summary>
public enum GenerationType
{
    Generation2 = 2,
    V1 = 0,
    Generation1 = 1,
}
