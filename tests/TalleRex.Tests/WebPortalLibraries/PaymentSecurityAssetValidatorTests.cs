using System.Reflection;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Validators.Documentation;
using TalleRex.Core.WebPortal.Validators.Ecommerce;
using TalleRex.Core.WebPortal.Validators.Organizations.Azure.AzureSecurity;

namespace TalleRex.Tests.WebPortalLibraries;

public class PaymentSecurityAssetValidatorTests
{
    private static IStringLocalizer<T> Localizer<T>() =>
        new StringLocalizer<T>(new ResourceManagerStringLocalizerFactory(
            Options.Create(new LocalizationOptions()), NullLoggerFactory.Instance));

    private static string[] Failed(FluentValidation.Results.ValidationResult r) =>
        r.Errors.Select(e => e.PropertyName).Distinct().Order().ToArray();

    [Fact]
    public void PaymentProfile_NeedsBillingAddress_AndChecksACardOnlyWhenOneIsGiven()
    {
        var validator = new PaymentProfileModelValidator();
        PaymentProfileModel Profile() => new()
        {
            CustomerType = CustomerPaymentProfileTypeUi.Business,
            Address = "1 Main St", ZipCode = "10001", City = "Springfield", Country = "US"
        };

        var noAddress = validator.Validate(new PaymentProfileModel { CustomerType = CustomerPaymentProfileTypeUi.Business });
        var withoutCard = validator.Validate(Profile());
        var badCard = Profile();
        badCard.CreditCard = new CustomerPaymentProfileCreditCardUi
        {
            CardNumber = "12345", CardCode = "1", ExpirationDateMonth = MonthCodeUi.January,
            ExpirationDateYear = DateTime.Now.Year - 1
        };

        Assert.Equal(["Address", "City", "Country", "ZipCode"], Failed(noAddress));
        Assert.True(withoutCard.IsValid);
        Assert.Equal(["CreditCard.CardCode", "CreditCard.CardNumber", "CreditCard.ExpirationDateYear"],
            Failed(validator.Validate(badCard)));
    }

    [Fact]
    public void PaymentProfile_CardNumberAndCodeMustBeDigitsOnly()
    {
        var validator = new PaymentProfileModelValidator();
        var profile = new PaymentProfileModel
        {
            CustomerType = CustomerPaymentProfileTypeUi.Business,
            Address = "1 Main St", ZipCode = "10001", City = "Springfield", Country = "US",
            CreditCard = new CustomerPaymentProfileCreditCardUi
            {
                CardNumber = "card 4111111111111111", CardCode = "12345", ExpirationDateMonth = MonthCodeUi.January,
                ExpirationDateYear = DateTime.Now.Year + 1
            }
        };

        Assert.Equal(["CreditCard.CardCode", "CreditCard.CardNumber"], Failed(validator.Validate(profile)));
    }

    [Fact]
    public void AzureSecuritySettings_CustomerAddressNeededOnlyWithoutNotificationGroups()
    {
        var validator = new AzureSecuritySettingsUiValidator();

        var typed = validator.Validate(new AzureSecuritySettingsUi
        {
            EmsSettingsSendReportToOfficerEnabled = true, EmsSettingsSendReportToOfficer = "officer@example.com; not-an-address",
            EmsSettingsSendReportToCustomerEnabled = true
        });
        var grouped = validator.Validate(new AzureSecuritySettingsUi
        {
            EmsSettingsSendReportToCustomerEnabled = true, NotificationGroupIds = [4]
        });

        Assert.Equal(["EmsSettingsSendReportToCustomer", "EmsSettingsSendReportToOfficer"], Failed(typed));
        Assert.True(grouped.IsValid);
    }

    [Fact]
    public async Task AssetManagerAsset_NewAssetOfATypeRequiringUpload_NeedsADocument()
    {
        var types = DispatchProxy.Create<IAssetManagerAssetTypesController, AssetTypes>();
        var validator = new AssetManagerAssetValidator(Localizer<AssetManagerAssetValidator>(),
            new AssetManagerAssetPropertyValidator(types, new MemoryCache(new MemoryCacheOptions()),
                Localizer<AssetManagerAssetPropertyValidator>()), types);

        async Task<bool> NeedsDocument(AssetManagerAssetUi asset) =>
            (await validator.ValidateAsync(asset)).Errors.Any(e => e.PropertyName == "DocumentsCount");

        Assert.True(await NeedsDocument(new AssetManagerAssetUi { AssetTypeId = 1 }));
        Assert.False(await NeedsDocument(new AssetManagerAssetUi { AssetTypeId = 1, DocumentsCount = 1 }));
        Assert.False(await NeedsDocument(new AssetManagerAssetUi { AssetTypeId = 2 }));
        Assert.False(await NeedsDocument(new AssetManagerAssetUi { Id = 7, AssetTypeId = 1 }));
        Assert.True(await NeedsDocument(new AssetManagerAssetUi { Id = 7, ReplaceId = 5, AssetTypeId = 1 }));
    }

    [Fact]
    public async Task AssetManagerAssetProperty_UnknownPropertyWithABadEmail_GetsAFormatError()
    {
        var validator = new AssetManagerAssetPropertyValidator(DispatchProxy.Create<IAssetManagerAssetTypesController, AssetTypes>(),
            new MemoryCache(new MemoryCacheOptions()), Localizer<AssetManagerAssetPropertyValidator>());

        var result = await validator.ValidateAsync(new AssetManagerAssetPropertyUi
            { PropertyId = 9, ValueType = AssetManagerDataTypeUi.Email, Value = "not-an-email" });

        Assert.Equal(["Value"], Failed(result));
    }

    // Asset types for the test: type 1 requires a documentation upload, type 2 does not; no property has a definition.
    public class AssetTypes : DispatchProxy
    {
        protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name switch
        {
            nameof(IAssetManagerAssetTypesController.GetAssetType) =>
                Task.FromResult<AssetManagerAssetTypeUi?>(new AssetManagerAssetTypeUi { Id = (int)args![0]!, RequireDocumentationUpload = (int)args[0]! == 1 }),
            nameof(IAssetManagerAssetTypesController.GetAssetTypeProperty) => Task.FromResult<AssetManagerAssetTypePropertyUi?>(null),
            _ => throw new NotSupportedException(method.Name)
        };
    }
}
