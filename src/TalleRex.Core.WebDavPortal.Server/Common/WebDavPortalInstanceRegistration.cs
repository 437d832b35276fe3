/*
 * Holds one access token per instance, fixed at construction: 48 random bytes encoded as 64 base64
 * characters.
 */
namespace TalleRex.Core.WebDavPortal.Server.Common;

public class WebDavPortalInstanceRegistration
{
    public string AccessToken { get; } = Convert.ToBase64String(System.Security.Cryptography.RandomNumberGenerator.GetBytes(48));
}
