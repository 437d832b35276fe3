using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

/// <summary>
/// Written from its callers: the personal, job and location details of an organization user that the
/// user edit form shows (the server's mapper fills it from the organization user).
/// </summary>
public class OrgUserDetailModel
{
    public string? FirstName { get; set; }
    public string? Initials { get; set; }
    public string? LastName { get; set; }
    public string? ExternalEmail { get; set; }
    public bool ExternalEmailAddressEnabled { get; set; }

    public string? JobTitle { get; set; }
    public string? Company { get; set; }
    public string? Department { get; set; }
    public string? Office { get; set; }
    public int ManagerAccountId { get; set; }

    public string? HomePhone { get; set; }
    public string? Pager { get; set; }
    public string? WebPage { get; set; }
    public string? Notes { get; set; }

    public string? Custom1 { get; set; }
    public string? Custom2 { get; set; }
    public string? Custom3 { get; set; }
    public string? Custom4 { get; set; }
    public string? Custom5 { get; set; }
    public string? Custom6 { get; set; }
    public string? Custom7 { get; set; }
    public string? Custom8 { get; set; }
    public string? Custom9 { get; set; }
    public string? Custom10 { get; set; }

    public DateTime? BirthDate { get; set; }
    public DateTime? HireDate { get; set; }

    public int? OrganizationLocationId { get; set; }
    public bool LocationExcludeFromManagerRequirement { get; set; }
    public LocationAddressModel LocationAddressModel { get; set; } = new();

    /// <summary>The support service level chosen; ServiceLevel is that level as loaded for display.</summary>
    public int LevelId { get; set; }
    public ServiceLevelUi? ServiceLevel { get; set; }
    public bool ServiceLevelRequired { get; set; }
    public bool IsVip { get; set; }

    public int? DeviceProfileOverride { get; set; }
    public int? PeerId { get; set; }

    public bool IsRemoteAdAllowed { get; set; }
    public int? CreateInRemoteAdDeviceId { get; set; }
    public List<UserRemoteAdUserCreationModel> NewRemoteAdMappedUsers { get; set; } = [];
    public bool SendPasswordReset { get; set; }
}
