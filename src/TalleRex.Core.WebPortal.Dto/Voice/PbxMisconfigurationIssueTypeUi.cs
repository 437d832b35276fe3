namespace TalleRex.Core.WebPortal.Dto.Voice;

/// <summary>
/// One row's worth of distinct problem a tenant has on their PBX. A tenant can have
/// any combination of these (caller-ID mismatch + DID pointed somewhere else is a real state).
/// </summary>
public enum PbxMisconfigurationIssueTypeUi
{
    /// <summary>The tenant's outbound (&quot;default&quot;-marked) active session profile isn't using the BRILALIN control's outbound caller profile.</summary>
    OutboundCallerIdMismatch = 1,

    /// <summary>Tenant has at least one number (DID / Feature / Override) on the BRILALIN's PBX whose tenant scope doesn't carry this tenant's code. Probably created on the wrong tenant or before the tenant was set up.</summary>
    DidNotInTenant = 2,

    /// <summary>Tenant has at least one DID / Override that's in this tenant's scope but currently routes somewhere other than what the BRILALIN picked, so calls to those numbers go elsewhere.</summary>
    DidNotRoutedHere = 3,

    /// <summary>The names the PBX pages give the two DID issues.</summary>
    CallerIdDidNotInTenant = DidNotInTenant,
    CallerIdDidNotRoutedToThisExtension = DidNotRoutedHere
}
