/*
 * Holds the default hostname and the default documents as strings that start empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies
{
    public class WebPolicyDefaultSettingsUi
    {
        public string DefaultHostname { get; set; } = string.Empty;

        public string DefaultDocuments { get; set; } = string.Empty;
    }
}
