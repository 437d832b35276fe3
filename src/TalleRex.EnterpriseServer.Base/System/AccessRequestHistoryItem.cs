namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// One row of the access request history: a privileged access request or a request for access to a
/// documentation item (note, password, album, certificate, asset) named by ItemName.
/// </summary>
public class AccessRequestHistoryItem : PrivilegedAccessManagementRequestExtended
{
    /// <summary>RequestType of a privileged access request; smaller values name documentation item types.</summary>
    public const int PrivilegedAccessRequestType = 100;

    public bool IsPrivilegedAccess => RequestType == PrivilegedAccessRequestType;
}
