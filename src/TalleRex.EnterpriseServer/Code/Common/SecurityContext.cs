namespace TalleRex.EnterpriseServer.Code.Common;

/// <summary>
/// The security context of the current scope, handed to the es* controllers.
/// </summary>
public class SecurityContext
{
    /// <summary>
    /// Set once at start-up when the Enterprise Server layer runs inside the WebDAV portal; applies process-wide.
    /// </summary>
    public static bool IsWebDav { get; set; }
}
