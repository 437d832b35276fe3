/*
 * Records what is known about one catalog application in one organization item: configured and
 * granted permissions, consent state and the latest consent decision, risk and sign-in activity.
 * The unique index on ApplicationId and ItemId allows one link per application and item. Both
 * foreign keys are required and appear in the inverse collections on AzureApplicationCatalogEntity
 * and ExchangeOrganizationsEntity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureApplicationTenantLink")]
[Index("ApplicationId", "ItemId", Name = "UQ_AzureApplicationTenantLink_App_Item", IsUnique = true)]
public partial class AzureApplicationTenantLinkEntity
{
    [Key]
    public int Id { get; set; }

    public int ApplicationId { get; set; }

    public int ItemId { get; set; }

    public byte ResourceType { get; set; }

    public string? ConfiguredPermissions { get; set; }

    public string? GrantedPermissions { get; set; }

    public bool AdminConsented { get; set; }

    public DateTime? EarliestCredentialExpirationUtc { get; set; }

    public string? InternalNotes { get; set; }

    public byte Status { get; set; }

    public string? Justification { get; set; }

    public DateTime FirstSeenUtc { get; set; }

    public DateTime LastSeenUtc { get; set; }

    public byte? LastConsentDecision { get; set; }

    public int? LastConsentDecidedByUserId { get; set; }

    public DateTime? LastConsentDecidedDateUtc { get; set; }

    public string? LastConsentDecisionComment { get; set; }

    /// <summary>
    /// LastConsentRequestId is a plain column with no foreign key or navigation declared here, so
    /// this mapping does not tie it to a request row.
    /// </summary>
    public int? LastConsentRequestId { get; set; }

    public byte? ConsentRiskLevel { get; set; }

    public string? HighRiskPermissionsJson { get; set; }

    public bool IsThirdParty { get; set; }

    [StringLength(64)]
    public string? AppOwnerOrganizationId { get; set; }

    /// <summary>
    /// AccountEnabled is bool?, unlike the other flags, so it can be null as well as true or false.
    /// </summary>
    public bool? AccountEnabled { get; set; }

    public bool HasAllPrincipalsGrant { get; set; }

    public DateTime? LastSignInDateUtc { get; set; }

    /// <summary>
    /// The sign-in dates below are nullable and stored independently of this flag; nothing in this
    /// class keeps them consistent with it.
    /// </summary>
    public bool SignInActivityKnown { get; set; }

    public DateTime? LastSignInOverallDateUtc { get; set; }

    public DateTime? LastSignInDelegatedDateUtc { get; set; }

    public DateTime? LastSignInAppAuthDateUtc { get; set; }

    public string? RequestedPermissionsJson { get; set; }

    public bool RequiresAdminConsent { get; set; }

    [ForeignKey("ApplicationId")]
    [InverseProperty("AzureApplicationTenantLink")]
    public virtual AzureApplicationCatalogEntity Application { get; set; } = null!;

    [ForeignKey("ItemId")]
    [InverseProperty("AzureApplicationTenantLink")]
    public virtual ExchangeOrganizationsEntity Item { get; set; } = null!;
}
