/*
 * Maps one scheduler instance, identified by machine name and service path. Each row holds
 * heartbeat and master-lease timestamps and the schedules linked through their SchedulerInstance
 * navigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The unique index UC_SchedulerInstances allows only one row per machine name and service path
/// pair, so the database rejects a duplicate insert.
/// </summary>
[Microsoft.EntityFrameworkCore.Index("MachineName", "ServicePath", Name = "UC_SchedulerInstances", IsUnique = true)]
[System.ComponentModel.DataAnnotations.Schema.Table("SchedulerInstances")]
public class SchedulerInstancesEntity
{
    [System.ComponentModel.DataAnnotations.Key]
    public int Id { get; set; }

    [System.ComponentModel.DataAnnotations.StringLength(128)]
    public string MachineName { get; set; }

    [System.ComponentModel.DataAnnotations.StringLength(512)]
    public string ServicePath { get; set; }

    /// <summary>
    /// Nullable, so a row can exist before any heartbeat or lease time has been written.
    /// </summary>
    public DateTimeOffset? LastHeartbeat { get; set; }

    public bool IsMaster { get; set; }

    public DateTimeOffset? MasterLeaseExpiry { get; set; }

    [InverseProperty("SchedulerInstance")]
    public virtual ICollection<ScheduleEntity> Schedule { get; set; } = new List<ScheduleEntity>();
}
