using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.SchedulingGroups;

/// <summary>
/// Settings for one scheduling group task, covering owner assignment, appointments, device
/// diagnostics and the statuses used for success, failure and scheduling. Strings, arrays and the
/// list start empty rather than null, so readers need no null checks on them; CompanyId is the one
/// exception.
/// </summary>
public class GroupTaskUi
{
    #region Common Properties
    //
    // Summary:
    //     * Gets or sets the public note context for teams messages.
    public string PublicNoteContext { get; set; } = string.Empty;
    #endregion

    #region Assign Owner
    /// <summary>
    /// This flag and the immediate-work flag below are stored apart from
    /// SendMessageToAffectedTechs, and nothing here makes one imply another.
    /// </summary>
    public bool SendTeamsMessageToAffectedTechsBySchedulingPriority { get; set; }
    //
    // Summary:
    //     * Gets or sets a value indicating whether to send a notification message
    //     to affected techs by immediate work priority.
    public bool SendTeamsMessageToAffectedTechsByImmediateWorkPriority { get; set; }
    //
    // Summary:
    //     * Gets or sets a value indicating whether to schedule only the owner.
    public bool ScheduleOwnerOnly { get; set; }
    //
    // Summary:
    //     * Gets or sets a value indicating whether to schedule on calendar.
    public bool ScheduleOnCalendar { get; set; }
    //
    // Summary:
    //     * Gets or sets a value indicating whether to perform skill-based scheduling.
    public bool SkillBasedScheduling { get; set; }
    //
    // Summary:
    //     * Gets or sets a value indicating whether to send a notification message to
    //     affected techs.
    public bool SendMessageToAffectedTechs { get; set; }
    //
    // Summary:
    //     Gets or sets a value indicating whether to assign an owner.
    public bool AssignOwner { get; set; }
    /// <summary>
    /// The owner flags below are independent booleans; this type does not check that they are
    /// consistent with AssignOwner.
    /// </summary>
    public bool AssignOwnerIfExists { get; set; }
    public bool AssignOwnerMustCheckIn { get; set; }
    public bool AssignOwnerWithinBusinessHours { get; set; }
    public bool SkillBasedOwnerAssignment { get; set; }
    /// <summary>
    /// The nullable subgroup ids hold null when no subgroup is chosen, which is distinct from any
    /// real id, including 0.
    /// </summary>
    public int? AssignOwnerSubgroup { get; set; }
    public int? SkillsetFallbackSubgroupId { get; set; }
    public bool AddAsResource { get; set; }
    public int? OverrideSubgroupId { get; set; }
    public int? OverrideAfterHoursSubgroup { get; set; }
    public int? SubgroupForSchedulingPriorityId { get; set; }
    public int? SubgroupForImmediateWorkPriorityId { get; set; }
    public int? SubgroupForAfterHours { get; set; }
    public int? SubgroupForNoSkillMatch { get; set; }
    /// <summary>
    /// The null! initializer only silences the nullable warning, so the value is still null until
    /// assigned. Code that reads it before the caller sets it gets null despite the non-nullable
    /// type.
    /// </summary>
    public string CompanyId { get; set; } = null!;
    /// <summary>
    /// A null priority means no override value was given.
    /// </summary>
    public TicketPriority? OverridePriority { get; set; }
    #endregion

    #region Schedule Appointments

    //
    // Summary:
    //     * Gets or sets the buffer time between calendar appointments.
    public int BufferTimeBetweenAppointmentsInMinutes { get; set; }
    //
    // Summary:
    //     * Gets or sets the calendar slot size.
    public int AppointmentSlotSizeInMinutes { get; set; }
    //
    // Summary:
    //     * Gets or sets the maximum number of days for scheduling appointments.
    public int MaxDaysToSchedule { get; set; }
    //
    // Summary:
    //     * Gets or sets the minimum skill match score.
    public int MinimumSkillMatchScore { get; set; }
    //
    // Summary:
    //     * Gets or sets the maximum percentage of appointments per day.
    public int MaxAppointmentsPerDayPercent { get; set; }
    /// <summary>
    /// This flag sits with the appointment settings but is stored apart from PublicNoteContext; a
    /// note context can be set while this stays false.
    /// </summary>
    public bool AddNoteToPublicDiscussion { get; set; }
    #endregion

    #region Run Device Diagnostics

    //
    // Summary:
    //     * Gets or sets a value indicating whether to run device diagnostics.
    public bool RunDeviceDiagnostics { get; set; }
    /// <summary>
    /// When this is not assigned, it holds the enum's zero value, whatever member that is.
    /// </summary>
    public TicketDiagnosticsLevelUi DeviceDiagnosticsLevel { get; set; }
    #endregion

   
    //
    // Summary:
    //     Gets or sets the task.
    public string Task { get; set; } = string.Empty;
    //
    // Summary:
    //     * Gets or sets the status for success.
    public string Status { get; set; } = string.Empty;
    //
    // Summary:
    //     * Gets or sets the validation status.
    public string Validation { get; set; } = string.Empty;
    //
    // Summary:
    //     * Gets or sets the status for failure.
    public string FailStatus { get; set; } = string.Empty;
    //
    // Summary:
    //     * Gets or sets the scheduling status.
    public string SchedulingStatus { get; set; } = string.Empty;
    //
    // Summary:
    //     * Gets or sets the scheduling priorities.
    public TicketPriority[] SchedulingPriorities { get; set; } = Array.Empty<TicketPriority>();
    //
    // Summary:
    //     * Gets or sets the status for immediate work.
    public string ImmediateWorkStatus { get; set; } = string.Empty;
    //
    // Summary:
    //     * Gets or sets the immediate work priorities.
    public TicketPriority[] ImmediateWorkPriorities { get; set; } = Array.Empty<TicketPriority>();
    // 
    // Summary:
    //     * Test mode actions.
    public List<string> TestModeActions { get; set; } = new();
}
