/*
 * Holds the WordPress rewrite rules as one string, separate from WebPolicyUi's UrlRewriteRules
 * array.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies
{
    public class WebPolicyWordpressSettingsUi
    {
        public string UrlRewriteRules { get; set; } = string.Empty;
    }
}
