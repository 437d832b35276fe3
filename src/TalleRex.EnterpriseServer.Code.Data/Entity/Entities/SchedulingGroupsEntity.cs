/*
 * Maps one row of the SchedulingGroups table to a mutable Entity Framework Core entity that holds
 * a scheduling group's settings, owned by one user through UserID. Most columns are flat flags,
 * counts and nullable limits. Several ntext columns hold free-form text; this class puts no format
 * on that text, so the code that reads and writes it decides the format. The many nullable int
 * subgroup columns get no foreign-key attribute or navigation here, so within this class they are
 * plain numbers.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SchedulingGroups")]
public class SchedulingGroupsEntity
{
    [Key]
    public int SchedulingGroupId { get; set; }

    /// <summary>
    /// StringLength sets the column's maximum length in the mapped schema, here 100 characters.
    /// </summary>
    [StringLength(100)]
    public string Name { get; set; }

    public bool UseAllBoards { get; set; }

    /// <summary>
    /// ntext fixes the column to SQL Server's large Unicode text type, so the stored board list has
    /// no length cap from this mapping.
    /// </summary>
    [Column(TypeName = "ntext")]
    public string ConnectWiseBoardIds { get; set; }

    [Column(TypeName = "ntext")]
    public string ConnectWiseMembersData { get; set; }

    public int Type { get; set; }

    public int MaxNumberOfLunchesAtOneTime { get; set; }

    public int UserID { get; set; }

    [StringLength(1000)]
    public string? Description { get; set; }

    [Column(TypeName = "ntext")]
    public string RestrictedConnectWiseBoardsIds { get; set; }

    public bool PreferSameOwnerForContactTickets { get; set; }

    [Column(TypeName = "ntext")]
    public string? GroupTasks { get; set; }

    public bool RouteAll { get; set; }

    public bool ResolutionNoteIfClosed { get; set; }

    [StringLength(100)]
    public string? SchedulingStatus { get; set; }

    [Column(TypeName = "ntext")]
    public string? SchedulingPriorities { get; set; }

    [StringLength(100)]
    public string? ImmediateWorkStatus { get; set; }

    [Column(TypeName = "ntext")]
    public string? ImmediateWorkPriorities { get; set; }

    public bool AssignOwner { get; set; }

    public bool ScheduleOnCalendar { get; set; }

    public bool SendMessageToAffectedTechs { get; set; }

    public bool AddInternalNoteToTicket { get; set; }

    public bool SendToSocProcessor { get; set; }

    public bool RunDeviceDiagnostics { get; set; }

    public int DeviceDiagnosticsLevel { get; set; }

    public bool SendNotificationToTeamsChat { get; set; }

    [StringLength(500)]
    public string? TeamsChatConversationId { get; set; }

    public bool SendTeamsMessageToAffectedTechsByImmediateWorkPriority { get; set; }

    public bool SendTeamsMessageToAffectedTechsBySchedulingPriority { get; set; }

    public bool ScheduleOwnerOnly { get; set; }

    [Column(TypeName = "ntext")]
    public string? ProcessTheFollowingStatuses { get; set; }

    public bool IsSubgroup { get; set; }

    /// <summary>
    /// Null means no subgroup is set. No foreign key or navigation is declared for this or the
    /// other subgroup ids in this class, so nothing here checks that a referenced group exists.
    /// </summary>
    public int? DefaultSubgroupId { get; set; }

    public int? SubgroupForSchedulingPriorityId { get; set; }

    public int? SubgroupForImmediateWorkPriorityId { get; set; }

    public int? SubgroupForAfterHours { get; set; }

    public bool AddAsResource { get; set; }

    public int? DefaultAfterHoursSubgroup { get; set; }

    public bool AssignOwnerIfExists { get; set; }

    public int? BufferTimeBetweenAppointmentsInMinutes { get; set; }

    public int? AppointmentSlotSizeInMinutes { get; set; }

    public int? MaxDaysToSchedule { get; set; }

    public int? MinimumSkillMatchScore { get; set; }

    public bool SkillBasedScheduling { get; set; }

    public bool AssignOwnerMustCheckIn { get; set; }

    public int? AssignOwnerSubgroup { get; set; }

    /// <summary>
    /// The lunch range bounds are nullable TimeSpan values, so each one can be unset on its own.
    /// This class does not check that the start comes before the end.
    /// </summary>
    public TimeSpan? LunchRangeStartTime { get; set; }

    public TimeSpan? LunchRangeEndTime { get; set; }

    public int? LunchIntervalInMinutes { get; set; }

    public int? LunchDurationInMinutes { get; set; }

    public int? SubgroupForNoSkillMatch { get; set; }

    [Column(TypeName = "ntext")]
    public string? NotificationPeerIds { get; set; }

    public bool AddSchedulingNoteToExternalNotes { get; set; }

    public bool IncludeReschedulingLinkInNote { get; set; }

    /// <summary>
    /// ReschedulingMessage and TestModeActions have no length or column-type attribute, so the
    /// provider's default unbounded string mapping applies.
    /// </summary>
    public string? ReschedulingMessage { get; set; }

    public bool AssignOwnerWithinBusinessHours { get; set; }

    public bool SkillBasedOwnerAssignment { get; set; }

    public int? SkillsetFallbackSubgroupId { get; set; }

    public int? MaxAppointmentsPerDayPercent { get; set; }

    public string? TestModeActions { get; set; }

    /// <summary>
    /// UserID is the foreign key for User. InverseProperty pairs this navigation with
    /// UsersEntity.SchedulingGroups, so EF Core builds one relationship rather than two. Because
    /// UserID is a non-nullable int, every group needs a user.
    /// </summary>
    [ForeignKey("UserID")]
    [InverseProperty("SchedulingGroups")]
    public virtual UsersEntity User { get; set; }
}
