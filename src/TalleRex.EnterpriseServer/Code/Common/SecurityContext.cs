namespace TalleRex.EnterpriseServer.Code.Common
{
    /// <summary>
    /// The security context of one Enterprise Server scope (one request), handed to the es* facades
    /// and their controllers.
    /// </summary>
    public class SecurityContext
    {
        /// <summary>
        /// Set once at start-up, process-wide, when the Enterprise Server layer runs inside the
        /// WebDav portal (<c>AddEsClient</c>).
        /// </summary>
        public static bool IsWebDav { get; set; }
    }
}
