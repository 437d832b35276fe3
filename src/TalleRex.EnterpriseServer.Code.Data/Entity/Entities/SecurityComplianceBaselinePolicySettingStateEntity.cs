/*
 * Maps one row that records, for one item, whether a single setting's current value matches its
 * expected value. The row also stores whether remediation is automatic and when the setting was
 * last resolved and last updated.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SecurityComplianceBaselinePolicySettingState")]
public class SecurityComplianceBaselinePolicySettingStateEntity
{
    [Key]
    public int Id { get; set; }

    public int ItemId { get; set; }

    /// <summary>
    /// SettingId is a byte, so it can only hold values from 0 to 255.
    /// </summary>
    public byte SettingId { get; set; }

    public bool IsMatch { get; set; }

    public bool IsAutoRemediation { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LastResolveDate { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime UpdatedDate { get; set; }

    [StringLength(255)]
    public string? CurrentValue { get; set; }

    [StringLength(255)]
    public string? ExpectedValue { get; set; }

    /// <summary>
    /// ItemId links to ExchangeOrganizationsEntity and pairs with that class's
    /// SecurityComplianceBaselinePolicySettingState collection.
    /// </summary>
    [ForeignKey("ItemId")]
    [InverseProperty("SecurityComplianceBaselinePolicySettingState")]
    public virtual ExchangeOrganizationsEntity Item { get; set; }
}
