namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

/// <summary>
/// The remote applications of an RDS collection: those assigned to it (with the full desktop when it is
/// enabled) and all that can be offered (always with the full desktop).
/// </summary>
public class RdsCollectionRemoteApplicationsResponse
{
    public RemoteApplicationUi[] Assigned { get; set; } = [];
    public RemoteApplicationUi[] All { get; set; } = [];
}
