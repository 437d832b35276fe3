/*
 * A map access token with its expiry and an optional error; Token defaults to an empty string.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class AzureMapsTokenUi
{
    public string Token { get; set; } = string.Empty;
    public DateTime ExpiresOn { get; set; }
    public string Error { get; set; }
}
