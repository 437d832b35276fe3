/*
 * Maps SmileBackDataHistory rows, each holding review counts, a rated percentage and a score for
 * one company name over the period from StartDate to EndDate.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SmileBackDataHistory")]
public class SmileBackDataHistoryEntity
{
    [Key]
    public int Id { get; set; }

    public DateTimeOffset StartDate { get; set; }

    public DateTimeOffset EndDate { get; set; }

    [StringLength(255)]
    public string CompanyName { get; set; }

    public DateTimeOffset FetchedDate { get; set; }

    public int RatedReviewsCount { get; set; }

    public int TotalReviewsCount { get; set; }

    public double RatedPercentage { get; set; }

    public double Score { get; set; }

    /// <summary>
    /// [Required] makes the column non-nullable even though the property is bool?, so a null here
    /// blocks saving the row.
    /// </summary>
    [Required]
    public bool? IsDataComplete { get; set; }
}
