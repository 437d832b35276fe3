/*
 * Ties an app to an org item and stores its app GUID, the GUIDs of its assigned and company portal
 * groups, and the last update time.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;

public class IntuneAppOrgUi
{
    public int Id { get; set; }
    public int OrgItemId { get; set; }
    public int IntuneAppId { get; set; }
    public Guid AppId { get; set; }
    public Guid AssignedGroupId { get; set; }
    public Guid CompanyPortalGroupId { get; set; }
    public DateTimeOffset LastUpdated { get; set; }
}
