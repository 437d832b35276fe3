using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// organization/{id}/branding/localizations/default: the sign-in page branding of the tenant.
    /// </summary>
    public class GraphOrganizationBranding
    {
        [JsonProperty("id")]
        public string? Id { get; set; }
        [JsonProperty("backgroundColor")]
        public string? BackgroundColor { get; set; }
        [JsonProperty("backgroundImageRelativeUrl")]
        public string? BackgroundImageRelativeUrl { get; set; }
        [JsonProperty("bannerLogoRelativeUrl")]
        public string? BannerLogoRelativeUrl { get; set; }
        [JsonProperty("signInPageText")]
        public string? SignInPageText { get; set; }
        [JsonProperty("squareLogoRelativeUrl")]
        public string? SquareLogoRelativeUrl { get; set; }
        [JsonProperty("squareLogoDarkRelativeUrl")]
        public string? SquareLogoDarkRelativeUrl { get; set; }
        [JsonProperty("usernameHintText")]
        public string? UsernameHintText { get; set; }
    }
}
