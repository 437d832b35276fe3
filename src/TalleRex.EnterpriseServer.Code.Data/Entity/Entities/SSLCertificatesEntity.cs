/*
 * Maps each row of the SSLCertificates table to one object for Entity Framework Core. Because the
 * class is keyless, EF Core can read these rows in queries but does not track, insert, update or
 * delete them through the context.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// ID exists, but [Keyless] tells EF Core that no property is the key, so ID is treated as an
/// ordinary column.
/// </summary>
[Keyless]
[Table("SSLCertificates")]
[Index("SiteID", Name = "IX_SSLCertificates_SiteID")]
[Index("UserID", Name = "IX_SSLCertificates_UserID")]
public class SSLCertificatesEntity
{
    public int ID { get; set; }

    public int UserID { get; set; }

    public int SiteID { get; set; }

    [StringLength(255)]
    public string FriendlyName { get; set; }

    [StringLength(255)]
    public string Hostname { get; set; }

    public string DistinguishedName { get; set; }

    /// <summary>
    /// ntext is SQL Server's unbounded text type, and CSR, Certificate, Hash and Pfx all use it to
    /// hold text of any length.
    /// </summary>
    [Column(TypeName = "ntext")]
    public string CSR { get; set; }

    public int? CSRLength { get; set; }

    [Column(TypeName = "ntext")]
    public string Certificate { get; set; }

    [Column(TypeName = "ntext")]
    public string Hash { get; set; }

    public bool? Installed { get; set; }

    public bool? IsRenewal { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? ValidFrom { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? ExpiryDate { get; set; }

    public string SerialNumber { get; set; }

    [Column(TypeName = "ntext")]
    public string Pfx { get; set; }

    public int? PreviousId { get; set; }

    public bool IsLetsEncryptCertificate { get; set; }

    public string SAN { get; set; }
}
