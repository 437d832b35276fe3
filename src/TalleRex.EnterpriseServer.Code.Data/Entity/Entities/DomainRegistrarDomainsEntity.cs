/*
 * Entity Framework Core entity mirroring a domain held at a registrar. It stores registrar status,
 * expiry and renewal data, protection flags, name servers, order IDs and contact details, and
 * links to a package and optionally to a local domain. Most registrar-side values are nullable
 * bools or dates, so null stays distinct from false.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("DomainRegistrarDomains")]
public class DomainRegistrarDomainsEntity
{
    [Key]
    public int Id { get; set; }

    /// <summary>
    /// Non-nullable foreign key, so each row must belong to a package.
    /// </summary>
    public int PackageId { get; set; }

    /// <summary>
    /// DomainId is the registrar's string id, separate from CynedexDomainId, which is the local domain
    /// key.
    /// </summary>
    [StringLength(256)]
    public string DomainId { get; set; }

    [StringLength(256)]
    public string Name { get; set; }

    [StringLength(256)]
    public string Status { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? Expires { get; set; }

    /// <summary>
    /// These nullable flags read as null when the value was never stored, which differs from false.
    /// </summary>
    public bool? ExpirationProtected { get; set; }

    public bool? HoldRegistrar { get; set; }

    public bool? Locked { get; set; }

    public bool? Privacy { get; set; }

    public bool? RenewAuto { get; set; }

    public bool? Renewable { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? RenewDeadline { get; set; }

    public bool? TransferProtected { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? CreatedAt { get; set; }

    [StringLength(256)]
    public string AuthCode { get; set; }

    /// <summary>
    /// All name servers share one 1024-character string column.
    /// </summary>
    [StringLength(1024)]
    public string NameServers { get; set; }

    public bool Active { get; set; }

    public int PeriodYears { get; set; }

    [StringLength(256)]
    public string OrderId { get; set; }

    [StringLength(256)]
    public string PrivacyOrderId { get; set; }

    [StringLength(256)]
    public string ContactAddress1 { get; set; }

    [StringLength(256)]
    public string ContactAddress2 { get; set; }

    [StringLength(256)]
    public string ContactCity { get; set; }

    [StringLength(256)]
    public string ContactCountry { get; set; }

    [StringLength(256)]
    public string ContactEmail { get; set; }

    [StringLength(256)]
    public string ContactFax { get; set; }

    [StringLength(256)]
    public string ContactFirstName { get; set; }

    [StringLength(256)]
    public string ContactLastName { get; set; }

    [StringLength(256)]
    public string ContactOrg { get; set; }

    [StringLength(256)]
    public string ContactPhone { get; set; }

    [StringLength(256)]
    public string ContactState { get; set; }

    [StringLength(256)]
    public string ContactZip { get; set; }

    /// <summary>
    /// A non-nullable bool kept in a separate column from RenewAuto.
    /// </summary>
    public bool AutoRenew { get; set; }

    [StringLength(256)]
    public string ContactJobTitle { get; set; }

    [StringLength(256)]
    public string ContactMiddleName { get; set; }

    public bool DnsRefreshed { get; set; }

    public int? SubscriptionId { get; set; }

    /// <summary>
    /// Nullable, so a registrar domain can exist with no local domain linked.
    /// </summary>
    public int? CynedexDomainId { get; set; }

    /// <summary>
    /// CynedexDomainId is the foreign key to DomainsEntity, whose inverse collection is
    /// DomainRegistrarDomains.
    /// </summary>
    [ForeignKey("CynedexDomainId")]
    [InverseProperty("DomainRegistrarDomains")]
    public virtual DomainsEntity CynedexDomain { get; set; }

    /// <summary>
    /// PackageId is the foreign key to PackagesEntity, through the same-named inverse collection.
    /// </summary>
    [ForeignKey("PackageId")]
    [InverseProperty("DomainRegistrarDomains")]
    public virtual PackagesEntity Package { get; set; }
}
