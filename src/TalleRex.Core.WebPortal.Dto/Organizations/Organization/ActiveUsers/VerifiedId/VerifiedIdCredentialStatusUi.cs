namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.VerifiedId;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum VerifiedIdCredentialStatusUi
{
    NoCredentialData,
    ScanRequired,
    Loading,
    Expired,
    Confirmed,
    NotRegistered,
    AddRequestSent,
    AddRequestRetrieved,
    Failed,
}
