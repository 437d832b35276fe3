/*
 * Signup policy settings: an enable switch plus three text values, each defaulting to an empty
 * string rather than null.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class CustomerAutomaticSignupPolicyUi : PolicyUiBase
{
    public bool PolicyEnabled { get; set; }
    public string ThankYouMessage { get; set; } = string.Empty;
    public string CreateCustomerTitle { get; set; } = string.Empty;
    public string DefaultHostingPlan { get; set; } = string.Empty;
}
