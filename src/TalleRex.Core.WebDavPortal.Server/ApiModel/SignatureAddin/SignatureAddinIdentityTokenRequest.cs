/*
 * Pairs a token string with an audience string, both settable.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin;

public class SignatureAddinIdentityTokenRequest
{
    public string Token { get; set; }
    public string Audience { get; set; }
}
