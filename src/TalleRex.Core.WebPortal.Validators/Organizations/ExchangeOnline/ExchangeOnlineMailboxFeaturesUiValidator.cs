/*
 * Validates mailbox unified messaging features against the dial plan of the policy the mailbox
 * currently uses. Each rule first looks that policy up with GetPolicy, matching
 * CurrentUmMailboxPolicy against the model's UmMailboxPolicies; with no match, the field is not
 * checked. The phone number must have exactly the dial plan's digit count, and the SIP resource
 * identifier must suit the plan's URI type.
 */
using System;
using System.Text.RegularExpressions;
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

namespace TalleRex.Core.WebPortal.Validators.Organizations.ExchangeOnline;

public partial class ExchangeOnlineMailBoxFeaturesUiValidator : AbstractValidator<ExchangeOnlineMailBoxFeaturesUi>
{
    public ExchangeOnlineMailBoxFeaturesUiValidator(
        IStringLocalizer<ExchangeOnlineMailBoxFeaturesUiValidator> localize)
    {
        // Registers the rule only for a non-empty phone number, so a blank value is never checked.
        When(model => model is not null && !string.IsNullOrEmpty(model.PhoneNumber), () =>
        {
            RuleFor(model => model.PhoneNumber)
                .Custom((phoneNumber, context) =>
                {
                    var policy = GetPolicy(context);

                    if (policy is not null && !string.IsNullOrEmpty(phoneNumber))
                    {
                        var digits = policy.UmDialPlan.Digits;
                        // The pattern is built per call from the digit count: 4 gives ^[\s\S]{4}$,
                        // so "1234" passes and "12345" fails.
                        var extensionRegex = IsPhoneNumber(digits);
                        if (!extensionRegex.IsMatch(phoneNumber))
                        {
                            // The localized message is a format string that receives the expected
                            // digit count.
                            context.AddFailure(string.Format(localize["ExtensionNumberError"], digits));
                        }
                    }
                });
        });

        When(model => model is not null && !string.IsNullOrEmpty(model.SipResourceIdentifier), () =>
        {
            RuleFor(model => model.SipResourceIdentifier)
                .Custom((sipResourceIdentifier, context) =>
                {
                    var policy = GetPolicy(context);

                    if (policy?.UmDialPlan is not null && !string.IsNullOrEmpty(sipResourceIdentifier))
                    {
                        // URI types other than E164 and SipName add no failure.
                        switch (policy.UmDialPlan.UriType)
                        {
                            case ExchangeOnlineUmDialPlanUriTypesUi.E164:
                                var e164Regex = IsE164ResourceIdentifier();
                                if (!e164Regex.IsMatch(sipResourceIdentifier))
                                {
                                    context.AddFailure(localize["E164Error"]);
                                }
                                break;
                            case ExchangeOnlineUmDialPlanUriTypesUi.SipName:
                                var sipRegex = IsSipResourceIdentifier();

                                if (!sipRegex.IsMatch(sipResourceIdentifier))
                                {
                                    context.AddFailure(localize["SipError"]);
                                }
                                break;
                        }
                    }
                });
        });
    }

    /// <summary>
    /// Returns null when the policy list is missing or no policy Id equals CurrentUmMailboxPolicy;
    /// otherwise the first match.
    /// </summary>
    private static ExchangeOnlineUmMailboxPolicyUi GetPolicy(ValidationContext<ExchangeOnlineMailBoxFeaturesUi> context)
    {
        var policies = context.InstanceToValidate.UmMailboxPolicies;

        return policies == null
            ? null
            : Array.Find(policies,
                y => y.Id == context.InstanceToValidate.CurrentUmMailboxPolicy);
    }

    /// <summary>
    /// Source-generated pattern with a 1000 ms match timeout; a slower match throws
    /// RegexMatchTimeoutException instead of returning false.
    /// </summary>
    [GeneratedRegex(@"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*((([\-\w]+\.)+[a-zA-Z]{2,4})|(([0-9]{1,3}\.){3}[0-9]{1,3}))$", RegexOptions.CultureInvariant, 1000)]
    private static partial Regex IsSipResourceIdentifier();

    /// <summary>
    /// A plus sign followed by 1 to 15 characters, e.g. "+123" matches while "123" without the plus
    /// does not.
    /// </summary>
    [GeneratedRegex(@"^\+[\s\S]{1,15}$", RegexOptions.CultureInvariant, 1000)]
    private static partial Regex IsE164ResourceIdentifier();

    private static Regex IsPhoneNumber(int digits) =>
        new Regex(string.Format(@"^[\s\S]{{{0}}}$", digits), RegexOptions.CultureInvariant, TimeSpan.FromMilliseconds(1000));
}
