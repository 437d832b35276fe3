/*
 * Maps one named parameter value of a schedule, keyed by the schedule ID and parameter ID
 * together.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The composite PrimaryKey makes each parameter ID unique within one schedule. The Key attributes
/// on both properties mark the same two columns.
/// </summary>
[PrimaryKey("ScheduleID", "ParameterID")]
[System.ComponentModel.DataAnnotations.Schema.Table("ScheduleParameters")]
public class ScheduleParametersEntity
{
    [System.ComponentModel.DataAnnotations.Key]
    public int ScheduleID { get; set; }

    [System.ComponentModel.DataAnnotations.Key]
    [System.ComponentModel.DataAnnotations.StringLength(100)]
    public string ParameterID { get; set; }

    public string ParameterValue { get; set; }

    [ForeignKey("ScheduleID")]
    [InverseProperty("ScheduleParameters")]
    public virtual ScheduleEntity Schedule { get; set; }
}
