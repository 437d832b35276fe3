namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// The cloud update state of one device, gathered from DeviceRow or DeviceInfoUi for the update
/// mode badge and its details popup.
/// </summary>
public class CloudUpdateStatusUi
{
    public CloudUpdateModeEnumUi? IntendedMode { get; set; }
    public CloudUpdateModeEnumUi? EffectiveMode { get; set; }
    public CloudUpdateModeEnumUi? ActualMode { get; set; }
    public CloudUpdateTransitionStatusUi? TransitionStatus { get; set; }
    public string TransitionError { get; set; }
    public CloudUpdateReadinessUi Readiness { get; set; }
    public CloudUpdateReadinessReasonsUi ReadinessReasons { get; set; }
    public DateTime? IntuneLastSyncUtc { get; set; }
    public string PrimaryUserPrincipalName { get; set; }

    /// <summary>
    /// The modes in which Intune (Windows Update for Business or Autopatch) drives the updates.
    /// </summary>
    public static bool IsCloud(CloudUpdateModeEnumUi? mode) =>
        mode is CloudUpdateModeEnumUi.WindowsUpdateForBusiness
            or CloudUpdateModeEnumUi.UpdateRing
            or CloudUpdateModeEnumUi.Autopatch;

    /// <summary>
    /// The targeting fell back: the mode in force differs from the one the profile asks for.
    /// </summary>
    public bool IsFallback => IntendedMode.HasValue && EffectiveMode.HasValue && IntendedMode != EffectiveMode;

    /// <summary>
    /// The device reports running cloud updates while it should not, or the other way round.
    /// </summary>
    public bool IsDrift => ActualMode.HasValue && EffectiveMode.HasValue && IsCloud(ActualMode) != IsCloud(EffectiveMode);

    public CloudUpdateStatusKindUi Kind
    {
        get
        {
            if (IntendedMode is null && EffectiveMode is null && ActualMode is null && TransitionStatus is null)
                return CloudUpdateStatusKindUi.NotApplicable;
            if (TransitionStatus == CloudUpdateTransitionStatusUi.Failed)
                return CloudUpdateStatusKindUi.FetchError;
            if (TransitionStatus is CloudUpdateTransitionStatusUi.Pending or CloudUpdateTransitionStatusUi.Applying)
                return CloudUpdateStatusKindUi.TransitionPending;
            if (IsDrift)
                return CloudUpdateStatusKindUi.Drift;
            if (IsCloud(IntendedMode) && !IsCloud(EffectiveMode) && Readiness == CloudUpdateReadinessUi.NotReady)
                return CloudUpdateStatusKindUi.NotReady;

            var mode = EffectiveMode ?? IntendedMode ?? ActualMode;
            if (IsCloud(mode))
                return ActualMode is null ? CloudUpdateStatusKindUi.Ambiguous : CloudUpdateStatusKindUi.WuAuOn;
            return mode is CloudUpdateModeEnumUi.WsusToMicrosoft or CloudUpdateModeEnumUi.WufbDrivenWsus
                ? CloudUpdateStatusKindUi.WsusWuAuOff
                : CloudUpdateStatusKindUi.WuDefaultWuAuOff;
        }
    }
}
