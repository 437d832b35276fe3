using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Validators.Attributes;
using TalleRex.Core.WebPortal.Validators.Organizations.Azure.AzureSettings;

namespace TalleRex.Tests.WebPortalLibraries;

public class ValidatorRulesTests
{
    private static IStringLocalizer<T> Localizer<T>() =>
        new StringLocalizer<T>(new ResourceManagerStringLocalizerFactory(
            Options.Create(new LocalizationOptions()), NullLoggerFactory.Instance));

    private static TenantAddressUi Address(bool external) => new()
    {
        FirstName = "Ann", LastName = "Lee", PhoneNumber = "5550100", PostalCode = "10001",
        IsExternalTenant = external
    };

    [Fact]
    public void TenantAddress_InternalTenantNeedsAddressCountryAndCity_ExternalDoesNot()
    {
        var validator = new TenantAddressUiValidator(Localizer<TenantAddressUiValidator>());

        var failed = validator.Validate(Address(external: false)).Errors.Select(e => e.PropertyName).ToHashSet();
        Assert.Contains("AddressLine1", failed);
        Assert.Contains("Country", failed);
        Assert.Contains("City", failed);

        Assert.True(validator.Validate(Address(external: true)).IsValid);
    }

    private sealed class Recipients
    {
        [LocEmails]
        public string To { get; set; }
    }

    [Fact]
    public void LocEmails_AcceptsSeparatedListAndRejectsBadAddress()
    {
        bool Valid(string to)
        {
            var model = new Recipients { To = to };
            return Validator.TryValidateObject(model, new ValidationContext(model), null, true);
        }

        Assert.True(Valid("a@example.com; b.c@example.org,d@example.net"));
        Assert.False(Valid("a@example.com; not-an-address"));
    }
}
