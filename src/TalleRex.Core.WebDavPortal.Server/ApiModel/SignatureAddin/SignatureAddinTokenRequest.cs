/*
 * Pairs an auth token string with an application id string.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin;

public class SignatureAddinTokenRequest
{
    public string AuthToken { get; set; }

    public string ApplicationId { get; set; }
}
