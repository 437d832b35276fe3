namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// What is wrong with an extension's numbers; values match the portal's PbxMisconfigurationIssueTypeUi.
/// </summary>
public enum PbxMisconfigurationIssueType
{
    OutboundCallerIdMismatch = 1,
    DidNotInTenant = 2,
    DidNotRoutedHere = 3
}
