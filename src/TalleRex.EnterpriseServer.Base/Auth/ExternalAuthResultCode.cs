namespace TalleRex.EnterpriseServer.Base.Auth;

public enum ExternalAuthResultCode
{
    Success,
    NotAssociated,
    Redirect,
    SelectPeer,
    Error,
    /// <summary>The provider asks for one more round trip to RedirectUrl.</summary>
    RedirectionRequest,
    RedirectRequired = RedirectionRequest
}
