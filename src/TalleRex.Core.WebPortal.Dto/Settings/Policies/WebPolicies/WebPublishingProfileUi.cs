/*
 * Holds one publishing profile string, empty by default.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies
{
    public class WebPublishingProfileUi
    {
        public string PublishingProfile { get; set; } = string.Empty;
    }
}
