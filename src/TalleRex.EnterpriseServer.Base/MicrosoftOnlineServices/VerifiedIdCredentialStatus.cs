namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

/// <summary>
/// State of a user's Microsoft Entra Verified ID credential (Verified names the confirmed state).
/// </summary>
public enum VerifiedIdCredentialStatus
{
    NoCredentialData,
    ScanRequired,
    Loading,
    Expired,
    Confirmed,
    Verified = Confirmed,
    NotRegistered,
    AddRequestSent,
    AddRequestRetrieved,
    Failed,
}
