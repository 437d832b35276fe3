namespace TalleRex.Core.Server.Models;

/// <summary>
/// The "Security" section of the server's settings. Password is the server password that
/// BasicAuthenticationHandler accepts, either as it is typed or as its SHA1 hash (Base64).
/// Without one, every request that carries credentials is refused.
/// </summary>
public class SecuritySettings
{
	public const string SectionName = "Security";

	public string Password { get; set; }
}
