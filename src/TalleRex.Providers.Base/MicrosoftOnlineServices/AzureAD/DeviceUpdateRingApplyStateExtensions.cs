namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

public static class DeviceUpdateRingApplyStateExtensions
{
    /// <summary>
    /// How far a state confirms that the update ring is applied; when several configuration states
    /// match one ring, the lowest rank wins, so the ring shows its least-confirmed state:
    /// 0 failed (Error, Conflict), 1 NonCompliant, 2 not confirmed yet (Unknown, NotApplicable,
    /// NotAssigned), 3 applied (Remediated, Compliant).
    /// </summary>
    public static int GetConfirmationRank(this DeviceUpdateRingApplyState state) => state switch
    {
        DeviceUpdateRingApplyState.Error or DeviceUpdateRingApplyState.Conflict => 0,
        DeviceUpdateRingApplyState.NonCompliant => 1,
        DeviceUpdateRingApplyState.Compliant or DeviceUpdateRingApplyState.Remediated => 3,
        _ => 2
    };
}
