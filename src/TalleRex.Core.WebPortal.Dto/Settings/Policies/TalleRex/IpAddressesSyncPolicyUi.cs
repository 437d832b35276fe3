/*
 * IP ban sync policy: ban server connection details with a secret password and a keep-existing
 * flag defaulting to true, plus sync and expiry switches.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class IpAddressesSyncPolicyUi : PolicyUiBase
{
    public bool EnableIpBan { get; set; }
    public string? IpBanServerAddress { get; set; }
    public string? IpBanUserName { get; set; }

    [WriteOnlySecret]
    public string? IpBanPassword { get; set; }
    public bool UseExistingIpBanPassword { get; set; } = true;
    public bool SyncAllocatedIp { get; set; }
    public bool SyncUnallocatedIp { get; set; }
    public bool SendNewDeviceIpAddressesToIpBanRealtime { get; set; }
    public bool IpAddressExpirationEnabled { get; set; }
    /// <summary>
    /// A plain int defaulting to 0, with no bounds applied on this type.
    /// </summary>
    public int DaysToExpire { get; set; }
}
