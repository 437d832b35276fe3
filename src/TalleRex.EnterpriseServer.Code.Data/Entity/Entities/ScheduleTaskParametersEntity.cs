/*
 * Maps the parameter definitions of a scheduled task, each with a data type, a default value and a
 * display order. Rows are keyed by task ID and parameter ID together.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// A parameter ID may appear only once per task, but the same ID can recur under other tasks.
/// </summary>
[PrimaryKey("TaskID", "ParameterID")]
[System.ComponentModel.DataAnnotations.Schema.Table("ScheduleTaskParameters")]
public class ScheduleTaskParametersEntity
{
    [System.ComponentModel.DataAnnotations.Key]
    [System.ComponentModel.DataAnnotations.StringLength(100)]
    public string TaskID { get; set; }

    [System.ComponentModel.DataAnnotations.Key]
    [System.ComponentModel.DataAnnotations.StringLength(100)]
    public string ParameterID { get; set; }

    [System.ComponentModel.DataAnnotations.StringLength(50)]
    public string DataTypeID { get; set; }

    [System.ComponentModel.DataAnnotations.StringLength(764)]
    public string DefaultValue { get; set; }

    public int ParameterOrder { get; set; }

    /// <summary>
    /// TaskID is a string, so the principal key on ScheduleTasksEntity must be a matching string
    /// for this relationship to map.
    /// </summary>
    [ForeignKey("TaskID")]
    [InverseProperty("ScheduleTaskParameters")]
    public virtual ScheduleTasksEntity Task { get; set; }
}
