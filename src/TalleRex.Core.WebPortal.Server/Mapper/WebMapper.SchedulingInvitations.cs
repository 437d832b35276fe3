/*
 * Converts between enterprise-server models and the web portal's UI objects for group-task
 * scheduling settings, scheduling invitations, calendar slots and data, booking requests and
 * several Microsoft 365 security policies. Mapperly generates the bodies of the partial methods at
 * build time from the attributes above them. MapProperty pairs one member with another,
 * MapperIgnoreSource and MapperIgnoreTarget leave members out, and a method with no attributes
 * matches members by identical name. The anti-malware policy works differently: a private
 * generated core copies the plain fields without QuarantineTag. A public wrapper then checks for
 * null, calls the core and converts QuarantineTag between the server's string and the UI enum,
 * falling back to AdminOnlyAccessPolicy when the name is unknown. GetTicketPriorities is the only
 * member that builds data instead of converting it, pairing each TicketPriority value with a
 * localized label.
 */
using Riok.Mapperly.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using TicketPriority = TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups.TicketPriority;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Dto.SchedulingGroups;
using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using TalleRex.EnterpriseServer.Base.SchedulingInvitations;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Azure;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Generated mapping from the UI group task to the server GroupTask, where a null source yields
    /// null. The last two attributes exclude ScheduleOnlyNotCovered and
    /// SendTeamsMessageToAffectedTechsByRequestedTime, so those get no value from the UI object and
    /// keep whatever GroupTask construction gives them. Because nameof yields only the member name
    /// as a string, the type prefix in each attribute does not matter; Mapperly matches the bare
    /// name against the source and target types.
    /// </summary>
    [MapperIgnoreSource(nameof(GroupTaskUi.Task))]
    [MapperIgnoreTarget(nameof(GroupTask.Task))]
    [MapProperty(nameof(GroupTaskUi.Task), nameof(GroupTask.Task))]
    [MapProperty(nameof(GroupTaskUi.Status), nameof(GroupTask.Status))]
    [MapProperty(nameof(GroupTaskUi.Validation), nameof(GroupTask.Validation))]
    [MapProperty(nameof(GroupTaskUi.FailStatus), nameof(GroupTask.FailStatus))]
    [MapProperty(nameof(GroupTaskUi.SchedulingStatus), nameof(GroupTask.SchedulingStatus))]
    
    [MapProperty(nameof(GroupTaskUi.SendTeamsMessageToAffectedTechsBySchedulingPriority), nameof(GroupTask.SendTeamsMessageToAffectedTechsBySchedulingPriority))]
    [MapperIgnoreSource(nameof(GroupTaskUi.SchedulingPriorities))]
    [MapperIgnoreTarget(nameof(GroupTask.SchedulingPriorities))]
    [MapProperty(nameof(GroupTaskUi.SchedulingPriorities), nameof(GroupTask.SchedulingPriorities))]
    
    [MapProperty(nameof(GroupTaskUi.ImmediateWorkStatus), nameof(GroupTask.ImmediateWorkStatus))]
    [MapProperty(nameof(GroupTaskUi.SendTeamsMessageToAffectedTechsByImmediateWorkPriority), nameof(GroupTask.SendTeamsMessageToAffectedTechsByImmediateWorkPriority))]
    [MapperIgnoreSource(nameof(GroupTaskUi.ImmediateWorkPriorities))]
    [MapperIgnoreTarget(nameof(GroupTask.ImmediateWorkPriorities))]
    [MapProperty(nameof(GroupTaskUi.ImmediateWorkPriorities), nameof(GroupTask.ImmediateWorkPriorities))]
    
    [MapProperty(nameof(GroupTaskUi.ScheduleOwnerOnly), nameof(GroupTask.ScheduleOwnerOnly))]
    [MapProperty(nameof(GroupTaskUi.ScheduleOnCalendar), nameof(GroupTask.ScheduleOnCalendar))]
    [MapProperty(nameof(GroupTaskUi.SkillBasedScheduling), nameof(GroupTask.SkillBasedScheduling))]
    [MapProperty(nameof(GroupTaskUi.SendMessageToAffectedTechs), nameof(GroupTask.SendMessageToAffectedTechs))]
    [MapProperty(nameof(GroupTaskUi.AssignOwner), nameof(GroupTask.AssignOwner))]
    [MapProperty(nameof(GroupTaskUi.AssignOwnerIfExists), nameof(GroupTask.AssignOwnerIfExists))]
    [MapProperty(nameof(GroupTaskUi.AssignOwnerMustCheckIn), nameof(GroupTask.AssignOwnerMustCheckIn))]
    [MapProperty(nameof(GroupTaskUi.AssignOwnerWithinBusinessHours), nameof(GroupTask.AssignOwnerWithinBusinessHours))]
    [MapProperty(nameof(GroupTaskUi.SkillBasedOwnerAssignment), nameof(GroupTask.SkillBasedOwnerAssignment))]
    [MapProperty(nameof(GroupTaskUi.AssignOwnerSubgroup), nameof(GroupTask.AssignOwnerSubgroup))]
    [MapProperty(nameof(GroupTaskUi.SkillsetFallbackSubgroupId), nameof(GroupTask.SkillsetFallbackSubgroupId))]
    [MapProperty(nameof(GroupTaskUi.AddAsResource), nameof(GroupTask.AddAsResource))]
    [MapProperty(nameof(GroupTaskUi.OverrideSubgroupId), nameof(GroupTask.OverrideSubgroupId))]
    [MapProperty(nameof(GroupTaskUi.OverrideAfterHoursSubgroup), nameof(GroupTask.OverrideAfterHoursSubgroup))]
    [MapProperty(nameof(GroupTaskUi.SubgroupForSchedulingPriorityId), nameof(GroupTask.SubgroupForSchedulingPriorityId))]
    [MapProperty(nameof(GroupTaskUi.SubgroupForImmediateWorkPriorityId), nameof(GroupTask.SubgroupForImmediateWorkPriorityId))]
    [MapProperty(nameof(GroupTaskUi.SubgroupForAfterHours), nameof(GroupTask.SubgroupForAfterHours))]
    [MapProperty(nameof(GroupTaskUi.SubgroupForNoSkillMatch), nameof(GroupTask.SubgroupForNoSkillMatch))]
    [MapperIgnoreSource(nameof(GroupTaskUi.OverridePriority))]
    [MapperIgnoreTarget(nameof(GroupTask.OverridePriority))]
    [MapProperty(nameof(GroupTaskUi.OverridePriority), nameof(GroupTask.OverridePriority))]
    [MapProperty(nameof(GroupTaskUi.CompanyId), nameof(GroupTask.CompanyId))]
    [MapProperty(nameof(GroupTaskUi.BufferTimeBetweenAppointmentsInMinutes), nameof(GroupTask.BufferTimeBetweenAppointmentsInMinutes))]
    [MapProperty(nameof(GroupTaskUi.AppointmentSlotSizeInMinutes), nameof(GroupTask.AppointmentSlotSizeInMinutes))]
    [MapProperty(nameof(GroupTaskUi.MaxDaysToSchedule), nameof(GroupTask.MaxDaysToSchedule))]
    [MapProperty(nameof(GroupTaskUi.MinimumSkillMatchScore), nameof(GroupTask.MinimumSkillMatchScore))]
    [MapProperty(nameof(GroupTaskUi.MaxAppointmentsPerDayPercent), nameof(GroupTask.MaxAppointmentsPerDayPercent))]
    [MapProperty(nameof(GroupTaskUi.AddNoteToPublicDiscussion), nameof(GroupTask.AddNoteToPublicDiscussion))]
    [MapProperty(nameof(GroupTaskUi.RunDeviceDiagnostics), nameof(GroupTask.RunDeviceDiagnostics))]
    [MapProperty(nameof(GroupTaskUi.DeviceDiagnosticsLevel), nameof(GroupTask.DeviceDiagnosticsLevel))]
    [MapProperty(nameof(GroupTaskUi.PublicNoteContext), nameof(GroupTask.PublicNoteContext))]
    [MapperIgnoreSource(nameof(GroupTaskUi.TestModeActions))]
    [MapperIgnoreTarget(nameof(GroupTask.TestModeActions))]
    [MapProperty(nameof(GroupTaskUi.TestModeActions), nameof(GroupTask.TestModeActions))]
    [MapperIgnoreTarget(nameof(GroupTask.ScheduleOnlyNotCovered))]
    [MapperIgnoreTarget(nameof(GroupTask.SendTeamsMessageToAffectedTechsByRequestedTime))]
    public static partial GroupTask? ToGroupTask(GroupTaskUi? source);

    /// <summary>
    /// Builds the label table for TicketPriority. Enum.GetValues lists the members in ascending
    /// numeric order, and each one becomes a key. Its value comes from LocalizationHelper.Localize,
    /// called with the enum type and the member's name, so a member named X is looked up as
    /// (typeof(TicketPriority), "X").
    /// </summary>
    public static Dictionary<TicketPriority, string> GetTicketPriorities()
    {
        // ToDictionary throws ArgumentException on a repeated key, and GetValues returns one entry
        // per name. This therefore relies on every TicketPriority member having its own numeric
        // value. The dictionary is filled in value order, but the Dictionary type does not promise
        // that order when enumerated.
        return Enum.GetValues<TicketPriority>()
            .ToDictionary(p => p, p => LocalizationHelper.Localize(typeof(TicketPriority),p.ToString()));
    }

    // SchedulingInvitation mapping methods
    [MapProperty(nameof(SchedulingInvitation.SchedulingInvitationId), nameof(SchedulingInvitationUi.SchedulingInvitationId))]
    [MapProperty(nameof(SchedulingInvitation.TicketId), nameof(SchedulingInvitationUi.TicketId))]
    [MapperIgnoreSource(nameof(SchedulingInvitation.AssignedTechnicianMemberId))]
    [MapperIgnoreTarget(nameof(SchedulingInvitationUi.AssignedTechnicianMemberId))]
    [MapProperty(nameof(SchedulingInvitation.AssignedTechnicianMemberId), nameof(SchedulingInvitationUi.AssignedTechnicianMemberId))]
    [MapProperty(nameof(SchedulingInvitation.ScheduledTime), nameof(SchedulingInvitationUi.ScheduledTime))]
    [MapProperty(nameof(SchedulingInvitation.ScheduleDurationInMinutes), nameof(SchedulingInvitationUi.ScheduleDurationInMinutes))]
    [MapProperty(nameof(SchedulingInvitation.ScheduleId), nameof(SchedulingInvitationUi.ScheduleId))]
    [MapProperty(nameof(SchedulingInvitation.ExpiredAt), nameof(SchedulingInvitationUi.ExpiredAt))]
    [MapProperty(nameof(SchedulingInvitation.AlternatePhoneNumber), nameof(SchedulingInvitationUi.AlternatePhoneNumber))]
    [MapperIgnoreSource(nameof(SchedulingInvitation.InvitationUrl))]
    [MapperIgnoreTarget(nameof(SchedulingInvitationUi.InvitationUrl))]
    [MapProperty(nameof(SchedulingInvitation.InvitationUrl), nameof(SchedulingInvitationUi.InvitationUrl))]
    [MapProperty(nameof(SchedulingInvitation.AllowTechnicianChange),nameof(SchedulingInvitationUi.AllowTechnicianChange))]
    [MapProperty(nameof(SchedulingInvitation.Status), nameof(SchedulingInvitationUi.Status))]
    [MapProperty(nameof(SchedulingInvitation.LastInteractionTimestamp), nameof(SchedulingInvitationUi.LastInteractionTimestamp))]
    [MapProperty(nameof(SchedulingInvitation.CreatedDate), nameof(SchedulingInvitationUi.CreatedDate))]
    [MapProperty(nameof(SchedulingInvitation.LinkState), nameof(SchedulingInvitationUi.LinkState))]
    [MapperIgnoreTarget(nameof(SchedulingInvitation.AssignedTechnicianId))]
    [MapperIgnoreTarget(nameof(SchedulingInvitation.AssignedTechnicianName))]
    [MapperIgnoreSource(nameof(SchedulingInvitation.MemberId))]
    [MapperIgnoreSource(nameof(SchedulingInvitation.TechnicianName))]
    public static partial SchedulingInvitationUi? ToSchedulingInvitationUi(SchedulingInvitation? source);
    /// <summary>
    /// Reverse generated mapping from the UI invitation to the server SchedulingInvitation.
    /// MemberId, TechnicianName, AssignedTechnicianId and AssignedTechnicianName are never written
    /// here. A server invitation sent to the UI and back therefore returns with those four at their
    /// defaults. Mapperly reads attributes per method, so none of the pairings declared on
    /// ToSchedulingInvitationUi apply to this direction.
    /// </summary>
    [MapperIgnoreTarget(nameof(SchedulingInvitation.MemberId))]
    [MapperIgnoreTarget(nameof(SchedulingInvitation.TechnicianName))]
    [MapperIgnoreTarget(nameof(SchedulingInvitation.AssignedTechnicianId))]
    [MapperIgnoreTarget(nameof(SchedulingInvitation.AssignedTechnicianName))]
    [MapperIgnoreSource(nameof(SchedulingInvitationUi.MembersAndScoresJson))]
    [MapperIgnoreTarget(nameof(SchedulingInvitation.MembersAndScoresJson))]
    [MapProperty(nameof(SchedulingInvitationUi.MembersAndScoresJson), nameof(SchedulingInvitation.MembersAndScoresJson))]
    public static partial SchedulingInvitation? ToSchedulingInvitation(SchedulingInvitationUi? source);

    /// <summary>
    /// The link state passes by value: the page's enum names no member.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByValue)]
    public static partial SchedulingInvitationLinkStateUi ToSchedulingInvitationLinkStateUi(SchedulingInvitationLinkState source);
    /// <summary>
    /// Reverse of the link-state mapping, also by value: Mapperly emits a numeric cast, so a UI
    /// state whose value is 2 becomes the server member with value 2, whatever its name. A number
    /// that exists in one enum but not the other passes through as an unnamed value instead of
    /// failing. Both directions agree only while the two enums keep the same numbers.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByValue)]
    public static partial SchedulingInvitationLinkState ToSchedulingInvitationLinkState(SchedulingInvitationLinkStateUi source);

    // CalendarSlot mapping methods
    public static partial CalendarSlotUi? ToCalendarSlotUi(CalendarSlot? source);
    /// <summary>
    /// No attributes on either calendar-slot method, so Mapperly pairs CalendarSlotUi and
    /// CalendarSlot members by identical names in both directions, and a null source gives null.
    /// </summary>
    public static partial CalendarSlot? ToCalendarSlot(CalendarSlotUi? source);

    // CalendarData mapping methods
    public static partial CalendarDataUi? ToCalendarDataUi(CalendarData? source);
    /// <summary>
    /// Calendar data uses the same name-based pairing. A member whose name differs between the two
    /// types is carried by neither direction unless an attribute is added to both methods.
    /// </summary>
    public static partial CalendarData? ToCalendarData(CalendarDataUi? source);

    // BookingRequest mapping methods
    [MapProperty(nameof(BookingRequest.InvitationId), nameof(BookingRequestUi.InvitationId))]
    [MapProperty(nameof(BookingRequest.TicketId), nameof(BookingRequestUi.TicketId))]
    [MapProperty(nameof(BookingRequest.TechnicianId), nameof(BookingRequestUi.TechnicianId))]
    [MapProperty(nameof(BookingRequest.SelectedTime), nameof(BookingRequestUi.SelectedTime))]
    [MapProperty(nameof(BookingRequest.CustomerPhone), nameof(BookingRequestUi.AlternatePhoneNumber))]
    [MapProperty(nameof(BookingRequest.TimeZone), nameof(BookingRequestUi.TimeZone))]
    [MapProperty(nameof(BookingRequest.InvitationToken),nameof(BookingRequestUi.InvitationToken))]
    public static partial BookingRequestUi? ToBookingRequestUi(BookingRequest? source);
    /// <summary>
    /// UI booking request to the server BookingRequest, with CustomerName and CustomerEmail left at
    /// their defaults for the caller to fill. The CustomerPhone-to-AlternatePhoneNumber pairing
    /// declared on ToBookingRequestUi is not applied here, because Mapperly binds attributes to one
    /// method only. In this direction only members with equal names, plus none listed below, flow
    /// back.
    /// </summary>
    [MapperIgnoreTarget(nameof(BookingRequest.CustomerName))]
    [MapperIgnoreTarget(nameof(BookingRequest.CustomerEmail))]
    public static partial BookingRequest? ToBookingRequest(BookingRequestUi? source);

    // Microsoft 365 security mapping methods
    
    // Safe Links URLs mapping methods
    [MapProperty(nameof(Microsoft365SecuritySafeLinksUrlsUi.Url), nameof(EsSafeLinksDoNotRewriteUrlsModel.Url))]
    [MapProperty(nameof(Microsoft365SecuritySafeLinksUrlsUi.IsGlobal), nameof(EsSafeLinksDoNotRewriteUrlsModel.IsGlobal))]
    public static partial Microsoft365SecuritySafeLinksUrlsUi? ToMicrosoft365SecuritySafeLinksUrlsUi(EsSafeLinksDoNotRewriteUrlsModel? source);
    /// <summary>
    /// Declared as an extension method on the UI model, so callers can write
    /// ui.ToEsSafeLinksDoNotRewriteUrlsModel(). The two MapProperty lines pair Url and IsGlobal,
    /// whose names already match on both types.
    /// </summary>
    [MapProperty(nameof(Microsoft365SecuritySafeLinksUrlsUi.Url), nameof(EsSafeLinksDoNotRewriteUrlsModel.Url))]
    [MapProperty(nameof(Microsoft365SecuritySafeLinksUrlsUi.IsGlobal), nameof(EsSafeLinksDoNotRewriteUrlsModel.IsGlobal))]
    public static partial EsSafeLinksDoNotRewriteUrlsModel? ToEsSafeLinksDoNotRewriteUrlsModel(this Microsoft365SecuritySafeLinksUrlsUi? source);
    
    // Anti-Malware Policy mapping methods
    [MapperIgnoreSource(nameof(Microsoft365SecurityAntiMalwarePolicy.FileTypes))]
    [MapperIgnoreTarget(nameof(Microsoft365SecurityAntiMalwarePolicyUi.FileTypes))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicy.ZapEnabled), nameof(Microsoft365SecurityAntiMalwarePolicyUi.ZapEnabled))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicy.EnableFileFilter), nameof(Microsoft365SecurityAntiMalwarePolicyUi.EnableFileFilter))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicy.FileTypes), nameof(Microsoft365SecurityAntiMalwarePolicyUi.FileTypes))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicy.FileTypeAction), nameof(Microsoft365SecurityAntiMalwarePolicyUi.FileTypeAction))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicy.EnableInternalSenderAdminNotifications), nameof(Microsoft365SecurityAntiMalwarePolicyUi.EnableInternalSenderAdminNotifications))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicy.InternalSenderAdminAddress), nameof(Microsoft365SecurityAntiMalwarePolicyUi.InternalSenderAdminAddress))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicy.EnableExternalSenderAdminNotifications), nameof(Microsoft365SecurityAntiMalwarePolicyUi.EnableExternalSenderAdminNotifications))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicy.ExternalSenderAdminAddress), nameof(Microsoft365SecurityAntiMalwarePolicyUi.ExternalSenderAdminAddress))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicy.CustomNotifications), nameof(Microsoft365SecurityAntiMalwarePolicyUi.CustomNotifications))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicy.CustomFromName), nameof(Microsoft365SecurityAntiMalwarePolicyUi.CustomFromName))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicy.CustomFromAddress), nameof(Microsoft365SecurityAntiMalwarePolicyUi.CustomFromAddress))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicy.CustomInternalSubject), nameof(Microsoft365SecurityAntiMalwarePolicyUi.CustomInternalSubject))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicy.CustomInternalBody), nameof(Microsoft365SecurityAntiMalwarePolicyUi.CustomInternalBody))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicy.CustomExternalSubject), nameof(Microsoft365SecurityAntiMalwarePolicyUi.CustomExternalSubject))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicy.CustomExternalBody), nameof(Microsoft365SecurityAntiMalwarePolicyUi.CustomExternalBody))]
    [MapperIgnoreTarget(nameof(Microsoft365SecurityAntiMalwarePolicyUi.QuarantineTag))]
    private static partial Microsoft365SecurityAntiMalwarePolicyUi? ToMicrosoft365SecurityAntiMalwarePolicyUiCore(Microsoft365SecurityAntiMalwarePolicy? source);
    /// <summary>
    /// Public server-to-UI converter for the anti-malware policy. The generated core copies every
    /// mapped field but skips QuarantineTag, because the server side holds it as text while the
    /// lambda below yields Microsoft365SecurityQuarantineTagUi. This wrapper fills that one
    /// property afterwards.
    /// </summary>
    public static Microsoft365SecurityAntiMalwarePolicyUi? ToMicrosoft365SecurityAntiMalwarePolicyUi(Microsoft365SecurityAntiMalwarePolicy? source)
    {
        // Returning here keeps a null source away from both the core call and the QuarantineTag
        // step, which dereference the source and the result.
        if(source is null)
            return null;
        // With a non-null source, the generated core builds the result object, and the next line
        // writes the tag into it.
        var result = ToMicrosoft365SecurityAntiMalwarePolicyUiCore(source);
        // The tag conversion runs inside Safe, and whatever Safe returns is stored in
        // QuarantineTag.
        result.QuarantineTag = Safe(() =>
        {
            // Enum.IsDefined with a string matches member names exactly, case included, and
            // Enum.Parse on the next line uses the same case-sensitive rule, so Parse runs only on
            // a name it accepts. A null tag becomes an empty string because IsDefined throws on
            // null. That case, a wrong-cased name and a numeric string such as "1" all fall back
            // to AdminOnlyAccessPolicy.
            return Enum.IsDefined(typeof(Microsoft365SecurityQuarantineTagUi),
                source.QuarantineTag ?? string.Empty)
                ? Enum.Parse<Microsoft365SecurityQuarantineTagUi>(source.QuarantineTag!)
                : Microsoft365SecurityQuarantineTagUi.AdminOnlyAccessPolicy;
        });
        // The object returned is the one the core built, with only QuarantineTag overwritten.
        return result;
    }
    /// <summary>
    /// Generated core for the UI-to-server direction, the mirror of the core above. FileTypes and
    /// QuarantineTag are excluded, and the wrapper below owns QuarantineTag. Being private, it can
    /// be called only inside WebMapper, so outside callers go through
    /// ToMicrosoft365SecurityAntiMalwarePolicy and the tag is always filled.
    /// </summary>
    [MapperIgnoreSource(nameof(Microsoft365SecurityAntiMalwarePolicyUi.FileTypes))]
    [MapperIgnoreTarget(nameof(Microsoft365SecurityAntiMalwarePolicy.FileTypes))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicyUi.ZapEnabled), nameof(Microsoft365SecurityAntiMalwarePolicy.ZapEnabled))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicyUi.EnableFileFilter), nameof(Microsoft365SecurityAntiMalwarePolicy.EnableFileFilter))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicyUi.FileTypes), nameof(Microsoft365SecurityAntiMalwarePolicy.FileTypes))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicyUi.FileTypeAction), nameof(Microsoft365SecurityAntiMalwarePolicy.FileTypeAction))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicyUi.EnableInternalSenderAdminNotifications), nameof(Microsoft365SecurityAntiMalwarePolicy.EnableInternalSenderAdminNotifications))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicyUi.InternalSenderAdminAddress), nameof(Microsoft365SecurityAntiMalwarePolicy.InternalSenderAdminAddress))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicyUi.EnableExternalSenderAdminNotifications), nameof(Microsoft365SecurityAntiMalwarePolicy.EnableExternalSenderAdminNotifications))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicyUi.ExternalSenderAdminAddress), nameof(Microsoft365SecurityAntiMalwarePolicy.ExternalSenderAdminAddress))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicyUi.CustomNotifications), nameof(Microsoft365SecurityAntiMalwarePolicy.CustomNotifications))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicyUi.CustomFromName), nameof(Microsoft365SecurityAntiMalwarePolicy.CustomFromName))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicyUi.CustomFromAddress), nameof(Microsoft365SecurityAntiMalwarePolicy.CustomFromAddress))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicyUi.CustomInternalSubject), nameof(Microsoft365SecurityAntiMalwarePolicy.CustomInternalSubject))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicyUi.CustomInternalBody), nameof(Microsoft365SecurityAntiMalwarePolicy.CustomInternalBody))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicyUi.CustomExternalSubject), nameof(Microsoft365SecurityAntiMalwarePolicy.CustomExternalSubject))]
    [MapProperty(nameof(Microsoft365SecurityAntiMalwarePolicyUi.CustomExternalBody), nameof(Microsoft365SecurityAntiMalwarePolicy.CustomExternalBody))]
    [MapperIgnoreTarget(nameof(Microsoft365SecurityAntiMalwarePolicy.QuarantineTag))]
    private static partial Microsoft365SecurityAntiMalwarePolicy? ToMicrosoft365SecurityAntiMalwarePolicyCore(Microsoft365SecurityAntiMalwarePolicyUi? source);
    /// <summary>
    /// Server-bound counterpart of the wrapper above: null gives null, the core copies the plain
    /// fields, and then QuarantineTag is written as text.
    /// </summary>
    public static Microsoft365SecurityAntiMalwarePolicy? ToMicrosoft365SecurityAntiMalwarePolicy(Microsoft365SecurityAntiMalwarePolicyUi? source)
    {
        // The early return keeps a null source away from the core call and from the QuarantineTag
        // read below.
        if(source is null)
            return null;
        var result = ToMicrosoft365SecurityAntiMalwarePolicyCore(source);
        // Enum ToString yields the member name, which is exactly what the IsDefined and Parse pair
        // on the other path accepts, so a named tag survives a round trip. A value with no name,
        // such as a number cast into the enum, turns into its digits here and comes back to the UI
        // as AdminOnlyAccessPolicy.
        result.QuarantineTag = Safe(() => source.QuarantineTag.ToString());
        return result;
    }

    
    // Anti-Phishing Policy mapping methods
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.AuthenticationFailAction), nameof(Microsoft365SecurityAntiPhishPolicyUi.AuthenticationFailAction))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.DmarcQuarantineAction), nameof(Microsoft365SecurityAntiPhishPolicyUi.DmarcQuarantineAction))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.DmarcRejectAction), nameof(Microsoft365SecurityAntiPhishPolicyUi.DmarcRejectAction))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.ImpersonationProtectionState), nameof(Microsoft365SecurityAntiPhishPolicyUi.ImpersonationProtectionState))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.MailboxIntelligenceProtectionAction), nameof(Microsoft365SecurityAntiPhishPolicyUi.MailboxIntelligenceProtectionAction))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.TargetedDomainProtectionAction), nameof(Microsoft365SecurityAntiPhishPolicyUi.TargetedDomainProtectionAction))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.TargetedUserProtectionAction), nameof(Microsoft365SecurityAntiPhishPolicyUi.TargetedUserProtectionAction))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.EnableFirstContactSafetyTips), nameof(Microsoft365SecurityAntiPhishPolicyUi.EnableFirstContactSafetyTips))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.EnableMailboxIntelligence), nameof(Microsoft365SecurityAntiPhishPolicyUi.EnableMailboxIntelligence))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.EnableMailboxIntelligenceProtection), nameof(Microsoft365SecurityAntiPhishPolicyUi.EnableMailboxIntelligenceProtection))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.EnableOrganizationDomainsProtection), nameof(Microsoft365SecurityAntiPhishPolicyUi.EnableOrganizationDomainsProtection))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.EnableSimilarDomainsSafetyTips), nameof(Microsoft365SecurityAntiPhishPolicyUi.EnableSimilarDomainsSafetyTips))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.EnableSimilarUsersSafetyTips), nameof(Microsoft365SecurityAntiPhishPolicyUi.EnableSimilarUsersSafetyTips))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.EnableSpoofIntelligence), nameof(Microsoft365SecurityAntiPhishPolicyUi.EnableSpoofIntelligence))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.EnableTargetedDomainsProtection), nameof(Microsoft365SecurityAntiPhishPolicyUi.EnableTargetedDomainsProtection))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.EnableTargetedUserProtection), nameof(Microsoft365SecurityAntiPhishPolicyUi.EnableTargetedUserProtection))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.EnableUnauthenticatedSender), nameof(Microsoft365SecurityAntiPhishPolicyUi.EnableUnauthenticatedSender))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.EnableUnusualCharactersSafetyTips), nameof(Microsoft365SecurityAntiPhishPolicyUi.EnableUnusualCharactersSafetyTips))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.EnableViaTag), nameof(Microsoft365SecurityAntiPhishPolicyUi.EnableViaTag))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.HonorDmarcPolicy), nameof(Microsoft365SecurityAntiPhishPolicyUi.HonorDmarcPolicy))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.TargetedUserActionRecipients), nameof(Microsoft365SecurityAntiPhishPolicyUi.TargetedUserActionRecipients))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.TargetedDomainActionRecipients), nameof(Microsoft365SecurityAntiPhishPolicyUi.TargetedDomainActionRecipients))]
    [MapProperty(nameof(Microsoft365SecurityAntiPhishPolicy.MailboxIntelligenceProtectionActionRecipients), nameof(Microsoft365SecurityAntiPhishPolicyUi.MailboxIntelligenceProtectionActionRecipients))]
    private static partial Microsoft365SecurityAntiPhishPolicyUi? ToMicrosoft365SecurityAntiPhishPolicyUiCore(Microsoft365SecurityAntiPhishPolicy? source);
}
