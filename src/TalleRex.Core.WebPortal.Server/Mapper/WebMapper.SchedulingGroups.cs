/*
 * Converts scheduling data between the enterprise server types and the web portal DTOs, with
 * Mapperly generating the bodies of the partial methods. Most conversions are generated pairs, one
 * for each direction. The two scheduling-group wrappers first run a private generated core mapper
 * and then overwrite the type, the id collections and the member list by hand, wrapping each
 * assignment in Safe. Collections become arrays on the portal side and lists on the server side.
 */
using Riok.Mapperly.Abstractions;
using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using UiScheduleStatus = TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleStatusUi;
using EsScheduleStatus = TalleRex.EnterpriseServer.Base.Scheduling.ScheduleStatus;
using UiScheduledTasksCountResult = TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduledTasksCountResultUi;
using EsScheduledTasksCountResult = TalleRex.EnterpriseServer.Base.Scheduling.ScheduledTasksCountResult;
using UiGroupTask = TalleRex.Core.WebPortal.Dto.SchedulingGroups.GroupTaskUi;
using SchedulingGroupExtBase = TalleRex.EnterpriseServer.Base.SchedulingGroups.SchedulingGroupExt;
using SchedulingGroupSettingsModelExt = TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups.SchedulingGroupSettingsModelExt;
using EsSchedulingGroup = TalleRex.EnterpriseServer.Base.SchedulingGroups.SchedulingGroupExt;
using UiSchedulingGroup = TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups.SchedulingGroupSettingsModelExt;
using SchedulingGroupExt= TalleRex.EnterpriseServer.Base.SchedulingGroups.SchedulingGroupExt;
using SchedulingGroupLite= TalleRex.EnterpriseServer.Base.SchedulingGroups.SchedulingGroupLite;
using SchedulingGroupSettingsModel = TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups.SchedulingGroupSettingsModel;
using SchedulingGroupSettingsType = TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups.SchedulingGroupSettingsType;

using SchedulingGroupMember = TalleRex.EnterpriseServer.Base.SchedulingGroups.SchedulingGroupMember;
using SchedulingGroupMemberLite = TalleRex.Core.WebPortal.Dto.SchedulingGroups.SchedulingGroupMemberLiteUi;

using GroupTask =  TalleRex.EnterpriseServer.Base.SchedulingGroups.GroupTask;


namespace TalleRex.Core.WebPortal.Server.Mapper;


public static partial class WebMapper
{
    /// <summary>
    /// Overrides the generated conversion for Planned so that it comes out as Idle; all other
    /// values follow Mapperly's default enum strategy.
    /// </summary>
    [MapEnumValue(EsScheduleStatus.Planned, UiScheduleStatus.Idle)]
    public static partial UiScheduleStatus ToScheduleStatusUi(EsScheduleStatus source);
    /// <summary>
    /// This direction has no value override, so the Planned-to-Idle pairing above is not declared
    /// here.
    /// </summary>
    public static partial EsScheduleStatus ToScheduleStatus(UiScheduleStatus source);
    /// <summary>
    /// As nullable-to-nullable Mapperly methods, these return null for a null source.
    /// </summary>
    public static partial UiScheduledTasksCountResult? ToScheduledTasksCountResultUi(EsScheduledTasksCountResult? source);
    public static partial EsScheduledTasksCountResult? ToScheduledTasksCountResult(UiScheduledTasksCountResult? source);
    /// <summary>
    /// Generated part of the group conversion; the public wrapper below calls it only after its own
    /// null check and then replaces several of the members it set.
    /// </summary>
    private static partial UiSchedulingGroup ToSchedulingGroupSettingsModelExtCore(EsSchedulingGroup? source);

    public static UiSchedulingGroup? ToSchedulingGroupSettingsModelExt(EsSchedulingGroup? source)
    {
        if (source == null)
        {
            return null;
        }

        var dst = ToSchedulingGroupSettingsModelExtCore(source);

        // Casts between the two enum types by underlying numeric value, into the nullable portal
        // type.
        dst.Type = (global::TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups.SchedulingGroupSettingsType?)(Safe(() => source.Type));
        // ToArray builds a new array, so the DTO gets its own copy of each id collection.
        dst.RestrictedConnectWiseBoardsIds = Safe(() => source.RestrictedConnectWiseBoardsIds.ToArray());
        dst.ConnectWiseBoardsIds = Safe(() => source.ConnectWiseBoardsIds.ToArray());
        dst.NotificationPeerIds = Safe(() => source.NotificationPeerIds.ToArray());
        // Select keeps the member order, mapping ConnectWiseMemberId to Identifier and carrying
        // DistributionFactor across unchanged.
        dst.SchedulingGroupMembers = Safe(() => source.SchedulingGroupMembers
            .Select(m => new SchedulingGroupMemberLite
            {
                Identifier = m.ConnectWiseMemberId,
                DistributionFactor = m.DistributionFactor
            })
            .ToArray());

        // Priorities are not read from the source; GetTicketPriorities supplies them for every
        // converted group.
        dst.TicketPriorities = Safe(() => GetTicketPriorities());
        return dst;
    }
    /// <summary>
    /// Generated core for the reverse direction, used only by ToSchedulingGroupExt after its null
    /// check.
    /// </summary>
    private static partial EsSchedulingGroup ToSchedulingGroupExtCore(UiSchedulingGroup? source);

    public static SchedulingGroupExt? ToSchedulingGroupExt(SchedulingGroupSettingsModelExt? source)
    {
        if (source == null)
        {
            return null;
        }

        var dst = ToSchedulingGroupExtCore(source);
        // Reads the nullable Type through Value, then casts it by numeric value to the server
        // enum.
        dst.Type = (global::TalleRex.EnterpriseServer.Base.SchedulingGroups.SchedulingGroupSettingsType)(Safe(() => source.Type!.Value));
        // ToList builds new lists, so the server object does not share the DTO's arrays.
        dst.ConnectWiseBoardsIds = Safe(() => source.ConnectWiseBoardsIds.ToList());
        dst.RestrictedConnectWiseBoardsIds = Safe(() => source.RestrictedConnectWiseBoardsIds.ToList());
        dst.SchedulingGroupMembers = Safe(() => source.SchedulingGroupMembers
            .Select(m => new SchedulingGroupMember
            {
                ConnectWiseMemberId = m.Identifier, DistributionFactor = m.DistributionFactor
            })
            .ToList());


        // NotificationPeerIds and TicketPriorities are not reassigned here, so they keep whatever
        // the core mapper produced.
        return dst;
    }
    public static partial SchedulingGroupSettingsModel? ToSchedulingGroupSettingsModel(SchedulingGroupLite? source);
    public static partial SchedulingGroupLite? ToSchedulingGroupLite(SchedulingGroupSettingsModel? source);

    /// <summary>
    /// The group wrappers above build their member entries inline instead of calling this pair.
    /// </summary>
    public static partial SchedulingGroupMemberLite? ToSchedulingGroupMemberLiteUi(SchedulingGroupMember? source);
    public static partial SchedulingGroupMember? ToSchedulingGroupMember(SchedulingGroupMemberLite? source);
    
    public static partial UiGroupTask? ToGroupTaskUi(GroupTask? source);

    /// <summary>
    /// The diagnostics level of a group or task passes by value: the two enums name no member.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByValue)]
    public static partial TicketDiagnosticsLevelUi ToTicketDiagnosticsLevelUi(TicketDiagnosticsLevel source);
    /// <summary>
    /// This is the reverse of the method above and also casts by numeric value.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByValue)]
    public static partial TicketDiagnosticsLevel ToTicketDiagnosticsLevel(TicketDiagnosticsLevelUi source);



}
