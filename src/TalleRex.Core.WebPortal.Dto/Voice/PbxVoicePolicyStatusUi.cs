namespace TalleRex.Core.WebPortal.Dto.Voice;

/// <summary>
/// Result of reading the PBX tenant's <c>_PBX Voice - {OwnerNumber}</c> custom data.
/// One row per role managed-vs-peer lives on the parent <see cref="CustomerPbxVoicePolicyOverviewUi" />;
/// <see cref="Missing" /> / <see cref="Unreachable" /> are settled at the policy-row level (same answer for both rows).
/// <see cref="Misconfigured" /> applies per role: an BRILALIN's outbound profile not picked, or a Peer not in the policy at all.
/// </summary>
public enum PbxVoicePolicyStatusUi
{
    /// <summary>The custom data wasn't on the tenant — never managed here, or someone cleared it on the box.</summary>
    Missing = 0,

    /// <summary>The custom data is there and references the same number the tenant's created in this system.</summary>
    Present = 1,

    /// <summary>Custom data exists but is off — wrong outbound profile on the BRILALIN's row or a Peer that isn't in the policy.</summary>
    Misconfigured = 2,

    /// <summary>Controller call failed (network error, the PBX was down, etc.). Status is unknown until the next load completes.</summary>
    Unreachable = 3
}
