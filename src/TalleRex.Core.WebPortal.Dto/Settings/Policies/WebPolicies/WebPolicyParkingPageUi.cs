/*
 * Parking page settings: whether to add a page, its name and content, which both start empty, and
 * whether tokens are allowed.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies
{
    public class WebPolicyParkingPageUi
    {
        public bool AddParkingPage { get; set; }

        public string PageName { get; set; } = string.Empty;

        public string PageContent { get; set; } = string.Empty;

        public bool AllowTokens { get; set; }
    }
}
