/*
 * Converts server-side device and diagnosis records into the web portal's row and UI models
 * through Mapperly-generated partial methods. ToDeviceRow runs the generated core mapping first
 * and then fills CurrentUser by hand. The diagnosis and user mappers each take and return nullable
 * values.
 */
using TalleRex.Base;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Providers.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using Riok.Mapperly.Abstractions;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// The source spells these identifiers ID and ItemID while the row uses Id and ItemId, so these
    /// attributes pair them explicitly instead of relying on name matching.
    /// </summary>
    [MapProperty(nameof(DeviceInfo.ID), nameof(DeviceRow.Id))]
    [MapProperty(nameof(DeviceInfo.ItemID), nameof(DeviceRow.ItemId))]
    private static partial DeviceRow ToDeviceRowCore(DeviceInfo source);

    public static DeviceRow ToDeviceRow(this DeviceInfo source)
    {
        // A null device yields null despite the non-nullable return type; the null-forgiving
        // operator only silences the compiler, so callers still need a null check.
        if (source == null) return null!;
        var baseRow = ToDeviceRowCore(source);
        var _src = source;
        // Assigned after the core mapping, so it replaces any value the generated code set for
        // CurrentUser; the display-text call goes through Safe rather than being mapped directly.
        baseRow.CurrentUser = Safe(() => _src.GetCurrentUserDisplayText());
        return baseRow;
    }

    // ── Diagnosis DTO ↔ web UI models ────────────────────────
    // Mapperly generates these by matching property names.
    public static partial DiagnosisCauseUi? ToDiagnosisCauseUi(DiagnosisCause? source);
    public static partial DiagnosisHousekeepingItemUi? ToDiagnosisHousekeepingItemUi(DiagnosisHousekeepingItem? source);
    public static partial DiagnosisPriorCauseStatusUi? ToDiagnosisPriorCauseStatusUi(DiagnosisPriorCauseStatus? source);
    public static partial DiagnosisFleetMatchUi? ToDiagnosisFleetMatchUi(DiagnosisFleetMatch? source);
    public static partial DeviceProcessRingInfoUi? ToDeviceProcessRingInfoUi(DeviceProcessRingInfo? source);
    public static partial DeviceTicketInfoUi? ToDeviceTicketInfoUi(DeviceTicketInfo? source);
    public static partial DiagnosticSignatureFleetUi? ToDiagnosticSignatureFleetUi(DiagnosticSignatureFleet? source);
    public static partial DiagnosticSignatureFleetDeviceUi? ToDiagnosticSignatureFleetDeviceUi(DiagnosticSignatureFleetDevice? source);
    /// <summary>
    /// Mapperly reuses matching user-declared methods for nested members, so the sibling mappers
    /// declared here can handle the nested diagnosis objects inside a result.
    /// </summary>
    public static partial DiagnosisResultUi? ToDiagnosisResultUi(DiagnosticAnalysisResult? source);
    public static partial DeviceDiagnosisUi? ToDeviceDiagnosisUi(DeviceDiagnosticAnalysisInfo? source);
    public static partial DiagnosisFeedbackUi? ToDiagnosisFeedbackUi(DiagnosticAnalysisFeedback? source);
    public static partial DiagnosticBundleArtifactUi? ToDiagnosticBundleArtifactUi(DiagnosticBundleArtifact? source);
    public static partial DiagnosisTimelineItemUi? ToDiagnosisTimelineItemUi(DiagnosisTimelineItemInfo? source);
    public static partial DiagnosticBundleTimelineUi? ToDiagnosticBundleTimelineUi(DeviceDiagnosticTimelineInfo? source);

    public static partial DeviceUserInfoUi? ToDeviceUserInfoUi(DeviceUserInfo? source);
}
