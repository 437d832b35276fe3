using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Validators.Ecommerce;

namespace TalleRex.Tests.WebPortalLibraries;

public class EcommerceValidatorTests
{
    [Fact]
    public void NewSubscription_BillingAddressSet_ChecksTheAddressOnlyWhenOneIsGiven()
    {
        var validator = new NewSubscriptionValidator();
        var address = new SubscriptionBillingAddressUi { Address = "1 Main St", ZipCode = "10001", City = "Springfield", Country = "US" };

        var withAddress = validator.Validate(new NewSubscriptionUi { Address = address },
            o => o.IncludeRuleSets("SubscriptionBillingAddress"));
        var noAddress = validator.Validate(new NewSubscriptionUi(), o => o.IncludeRuleSets("SubscriptionBillingAddress"));

        Assert.Equal(["Address.Email"], withAddress.Errors.Select(e => e.PropertyName));
        Assert.True(noAddress.IsValid);
    }

    [Fact]
    public void NewSubscription_PurchaseSummarySet_NeedsBillingDateAndPaymentProfile()
    {
        var validator = new NewSubscriptionValidator();

        var invalid = validator.Validate(new NewSubscriptionUi(), o => o.IncludeRuleSets("PurchaseSummary"));
        var valid = validator.Validate(new NewSubscriptionUi { NextBillingDateAt = new DateTime(2026, 1, 1), PaymentProfileId = 3 },
            o => o.IncludeRuleSets("PurchaseSummary"));

        Assert.Equal(["NextBillingDateAt", "PaymentProfileId"], invalid.Errors.Select(e => e.PropertyName).Order());
        Assert.True(valid.IsValid);
    }

    [Fact]
    public void OfflinePayment_CheckNeedsNumber_OtherTypesDoNot_AmountMustBePositive()
    {
        var validator = new SubscriptionOfflinePaymentModelValidator();

        var check = validator.Validate(new SubscriptionOfflinePaymentModel { Amount = 0m });
        var other = validator.Validate(new SubscriptionOfflinePaymentModel { Amount = 10m, TransactionType = TransactionTypeUi.WireTransfer });

        Assert.Equal(["Amount", "CheckNumber"], check.Errors.Select(e => e.PropertyName).Order());
        Assert.True(other.IsValid);
    }
}
