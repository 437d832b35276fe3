/*
 * Records membership results for one app's assigned group and company portal group, with the
 * missing group names, a resolved flag and a note.
 */
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;

public class IntuneAppMembershipStatusUi
{
    public int AccountId { get; set; }
    public int ProfileId { get; set; }

    public int SettingId { get; set; }
    public int IntuneAppId { get; set; }

    public Guid AssignedGroupId { get; set; }
    public Guid CompanyPortalGroupId { get; set; }

    public bool IsRequiredGroupMember { get; set; }
    public bool IsCompanyPortalGroupMember { get; set; }

    /// <summary>
    /// Starts as an empty list, not null, so callers can add names without a null check.
    /// </summary>
    public List<string> MissingGroupNames { get; set; } = [];

    public bool IsResolved { get; set; }
    public string Note { get; set; }
}
