namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;

/// <summary>
/// Unlike AccessAssignmentUi, every child here is nullable and timestamps are DateTime values
/// rather than text.
/// </summary>
public class DelegatedAdminRelationshipUi
{
    public string? Id { get; set; }

    public GdapCustomerUi? Customer { get; set; }

    public AccessDetailsUi? AccessDetails { get; set; }

    public DateTime? ActivatedDateTime { get; set; }

    /// <summary> The date time the relationship was created. </summary>
    public DateTime? CreatedDateTime { get; set; }

    /// <summary> The date time when the relationship is set to expire. </summary>
    public DateTime? EndDateTime { get; set; }

    /// <summary> The last date time the relationship was modified. </summary>
    public DateTime? LastModifiedDateTime { get; set; }
    public string? DisplayName { get; set; }
    public string? Duration { get; set; }
    public DelegatedAdminRelationshipStatus Status { get; set; }
    public string? DataEtag { get; set; }
    /// <summary>
    /// Nullable so an unknown compliance state stays apart from false.
    /// </summary>
    public bool? ComplianceStatus { get; set; }
}

/// <summary>
/// Wrapper whose Data array can be null.
/// </summary>
public class DelegatedAdminRelationshipUiData
{
    public DelegatedAdminRelationshipUi[]? Data { get; set; }
}
