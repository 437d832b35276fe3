using System;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// Windows agent: the policy-driven update source of the update classes. The classes count only with
/// <see cref="UseUpdateClassPolicySource"/>; the short names are the same bits.
/// </summary>
[Flags]
public enum WindowsUpdateClassPolicySource
{
    None = 0,
    UseUpdateClassPolicySource = 1,
    SetPolicyDrivenUpdateSourceForFeatureUpdates = 2,
    SetPolicyDrivenUpdateSourceForQualityUpdates = 4,
    SetPolicyDrivenUpdateSourceForDriverUpdates = 8,
    SetPolicyDrivenUpdateSourceForOtherUpdates = 16,
    Enabled = UseUpdateClassPolicySource,
    Feature = SetPolicyDrivenUpdateSourceForFeatureUpdates,
    Quality = SetPolicyDrivenUpdateSourceForQualityUpdates,
    Driver = SetPolicyDrivenUpdateSourceForDriverUpdates,
    Other = SetPolicyDrivenUpdateSourceForOtherUpdates,
}
