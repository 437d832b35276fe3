/*
 * Maps MailboxLicenseOpportunities rows, each pairing an AccountId with an OpportunityId under one
 * organization.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// IsUnique lets each AccountId appear in only one row, so inserting a second row for the same
/// account fails in the database.
/// </summary>
[Index(nameof(AccountId), Name = "MailboxLicenseOpportunities_IX", IsUnique = true)]
[Table("MailboxLicenseOpportunities")]
public class MailboxLicenseOpportunitiesEntity
{
    [Key]
    public int Id { get; set; }

    public int AccountId { get; set; }

    public int OpportunityId { get; set; }

    public int OrgItemId { get; set; }

    [ForeignKey("OrgItemId")]
    [InverseProperty("MailboxLicenseOpportunities")]
    public virtual ExchangeOrganizationsEntity OrgItem { get; set; }
}
