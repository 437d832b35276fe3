/*
 * Maps a view configuration of a scheduled task, pairing a configuration ID with a task ID and
 * holding an environment and a description.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The attribute lists ConfigurationID first, so the composite key leads with that column even
/// though TaskID is declared first. A duplicate ID pair is rejected, while one configuration ID may
/// repeat across different tasks.
/// </summary>
[PrimaryKey("ConfigurationID", "TaskID")]
[System.ComponentModel.DataAnnotations.Schema.Table("ScheduleTaskViewConfiguration")]
public class ScheduleTaskViewConfigurationEntity
{
    [System.ComponentModel.DataAnnotations.Key]
    [System.ComponentModel.DataAnnotations.StringLength(100)]
    public string TaskID { get; set; }

    [System.ComponentModel.DataAnnotations.Key]
    [System.ComponentModel.DataAnnotations.StringLength(100)]
    public string ConfigurationID { get; set; }

    [System.ComponentModel.DataAnnotations.StringLength(100)]
    public string Environment { get; set; }

    [System.ComponentModel.DataAnnotations.StringLength(100)]
    public string Description { get; set; }

    [ForeignKey("TaskID")]
    [InverseProperty("ScheduleTaskViewConfiguration")]
    public virtual ScheduleTasksEntity Task { get; set; }
}
