/*
 * Maps one billing-period statement for an organization item, with an amount, currency, closed
 * flag and adding time. An index on period start then period end serves billing-period range
 * queries. It owns the utilization account-data rows that point back to it through
 * AccountStatement.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureAccountStatements")]
[Index("BillingPeriodStartDate", "BillingPeriodEndDate", Name = "IX_AzureAccountStatements_Periods")]
public partial class AzureAccountStatementsEntity
{
    [Key]
    public int Id { get; set; }

    public int OrganizationItemId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime BillingPeriodStartDate { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime BillingPeriodEndDate { get; set; }

    /// <summary>
    /// Stored as the SQL money type, which keeps four decimal places.
    /// </summary>
    [Column(TypeName = "money")]
    public decimal Amount { get; set; }

    [StringLength(10)]
    public string Currency { get; set; } = null!;

    public bool IsClosed { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime AddingTime { get; set; }

    [InverseProperty("AccountStatement")]
    public virtual ICollection<AzureUtilizationRecordAccountsDataEntity> AzureUtilizationRecordAccountsData { get; set; } = new List<AzureUtilizationRecordAccountsDataEntity>();
}
