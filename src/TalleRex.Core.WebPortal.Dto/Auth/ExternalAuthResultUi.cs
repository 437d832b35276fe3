/*
 * Result of an external sign-in: outcome code, user name and identity, external token, login type,
 * logout URL and any peer accounts, which stay null unless assigned.
 */
namespace TalleRex.Core.WebPortal.Dto.Auth
{
    public class ExternalAuthResultUi
    {
        public ExternalAuthResultCodeUi Result { get; set; }
        public string? UserName { get; set; }
        public string? Identity { get; set; }

        public string? ExternalToken { get; set; }

        public ExternalLoginTypeUi LoginType { get; set; }

        public string? LogoutUrl { get; set; }
        
        public ExternalAuthResultPeerUi[]? Peers { get; set; }
    }
}
