using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// A day's use of one resource of an organization's Azure plan, as Partner Center's utilization records give it (the
/// plan utilization records update keeps them; the Azure charts and reports add them up).
/// </summary>
[Table("AzurePlanUtilizationRecords")]
public class AzurePlanUtilizationRecordsEntity
{
    [Key]
    public int Id { get; set; }

    public int ItemId { get; set; }
    public DateTime UsageDate { get; set; }
    public string? SubscriptionId { get; set; }
    public string? ResourceGroup { get; set; }
    public string? ResourceName { get; set; }
    public string? ResourceCategory { get; set; }
    public double Quantity { get; set; }
    public double Cost { get; set; }
    public string? Currency { get; set; }
}
