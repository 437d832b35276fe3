using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Validators.Organizations.ExchangeOnline;

namespace TalleRex.Tests.WebPortalLibraries;

public class ExchangeOnlineMailboxFeaturesValidatorTests
{
    private static readonly ExchangeOnlineMailBoxFeaturesUiValidator Validator = new(
        new StringLocalizer<ExchangeOnlineMailBoxFeaturesUiValidator>(new ResourceManagerStringLocalizerFactory(
            Options.Create(new LocalizationOptions()), NullLoggerFactory.Instance)));

    private static ExchangeOnlineMailBoxFeaturesUi Mailbox(ExchangeOnlineUmDialPlanUriTypesUi uriType) => new()
    {
        CurrentUmMailboxPolicy = "UM-1",
        UmMailboxPolicies =
        [
            new ExchangeOnlineUmMailboxPolicyUi { Id = "UM-0", UmDialPlan = new ExchangeOnlineUmDialPlanUi { Digits = 6 } },
            new ExchangeOnlineUmMailboxPolicyUi { Id = "UM-1", UmDialPlan = new ExchangeOnlineUmDialPlanUi { Digits = 4, UriType = uriType } },
        ],
    };

    [Fact]
    public void PhoneNumber_MustHaveTheDigitsOfTheSelectedPolicysDialPlan()
    {
        var mailbox = Mailbox(ExchangeOnlineUmDialPlanUriTypesUi.TelExtn);
        mailbox.PhoneNumber = "1234";
        Assert.True(Validator.Validate(mailbox).IsValid);

        mailbox.PhoneNumber = "123456";
        Assert.Equal("PhoneNumber", Assert.Single(Validator.Validate(mailbox).Errors).PropertyName);

        mailbox.CurrentUmMailboxPolicy = "UM-0";
        Assert.True(Validator.Validate(mailbox).IsValid);
    }

    [Fact]
    public void SipResourceIdentifier_FollowsTheDialPlansUriType()
    {
        var e164 = Mailbox(ExchangeOnlineUmDialPlanUriTypesUi.E164);
        e164.SipResourceIdentifier = "+4930123456";
        Assert.True(Validator.Validate(e164).IsValid);
        e164.SipResourceIdentifier = "4930123456";
        Assert.False(Validator.Validate(e164).IsValid);

        var sip = Mailbox(ExchangeOnlineUmDialPlanUriTypesUi.SipName);
        sip.SipResourceIdentifier = "jane doe";
        Assert.Equal("SipResourceIdentifier", Assert.Single(Validator.Validate(sip).Errors).PropertyName);
    }
}
