/*
 * Maps one row of ConnectWiseOrganizationLocation, which pairs an OrganizationLocationId with a
 * CompanySiteId for an Exchange organization item. No ticket columns are stored, only the time of
 * the latest update.
 */
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ConnectWiseOrganizationLocation")]
public class ConnectWiseOrganizationLocationEntity
{
    [Key]
    public int Id { get; set; }

    public int ItemId { get; set; }

    public int OrganizationLocationId { get; set; }

    public int CompanySiteId { get; set; }

    /// <summary>
    /// The datetime column keeps no time zone, so only the code that writes it keeps it in UTC, as
    /// the name suggests.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime MostRecentUpdateDateUtc { get; set; }

    [ForeignKey("ItemId")]
    [InverseProperty("ConnectWiseOrganizationLocation")]
    public virtual ExchangeOrganizationsEntity Item { get; set; }
}
