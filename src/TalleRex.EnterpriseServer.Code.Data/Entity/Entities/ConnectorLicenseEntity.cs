/*
 * Maps one row of ConnectorLicenses, which holds a captured SKU name, count, price and currency
 * for one connection. A unique index on ConnectionId and Sku makes a second row for the same pair
 * fail on save.
 */
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>CYNEDEX Account Portal captured SKU catalogue per Connection. One row per (ConnectionId, Sku).</summary>
[Table("ConnectorLicenses")]
[Index(nameof(ConnectionId), nameof(Sku), IsUnique = true, Name = "ConnectorLicenses_Connection_Sku_IX")]
public class ConnectorLicenseEntity
{
    [Key]
    public int Id { get; set; }

    public int ConnectionId { get; set; }

    [Required]
    [MaxLength(256)]
    public string Sku { get; set; }

    [Required]
    [MaxLength(256)]
    public string Name { get; set; }

    /// <summary>
    /// Nullable, so an unknown total is stored as NULL, while Assigned is non-nullable and defaults
    /// to 0.
    /// </summary>
    public int? Total { get; set; }

    public int Assigned { get; set; }

    /// <summary>
    /// decimal(18, 2) keeps two decimal places, so the database rounds a value like 4.995 to two
    /// places.
    /// </summary>
    [Column(TypeName = "decimal(18, 2)")]
    public decimal? UnitCostMonthly { get; set; }

    /// <summary>
    /// The column is required and at most 8 characters.
    /// </summary>
    [Required]
    [MaxLength(8)]
    public string Currency { get; set; }

    public DateTimeOffset CapturedAt { get; set; }
}
