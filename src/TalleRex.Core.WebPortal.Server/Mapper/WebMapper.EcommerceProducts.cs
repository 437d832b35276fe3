/*
 * Converts between enterprise-server types (Intune enrollment profiles, ecommerce products,
 * prices, categories, addresses, bank data) and the web portal's UI and edit models, in both
 * directions where both directions are declared. Mapperly generates the bodies of the partial
 * methods from matching property names plus the MapProperty renames. The two product mappings are
 * written by hand: each calls a private generated core method that skips one property, then sets
 * that property itself. UserMapping(Default = true) marks which method Mapperly uses for a type
 * pair when other generated mappings need that conversion.
 */
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.EnterpriseServer.Base.Intune;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    #region Intune
    public static partial IntuneEspProfileUi? ToIntuneEspProfileUi(IntuneEspProfile? source);
    public static partial IntuneEspProfile? ToIntuneEspProfile(IntuneEspProfileUi? source);

    public static partial IntuneEspOrganizationProfileUi? ToIntuneEspOrganizationProfileUi(IntuneEspOrganizationProfile? source);
    public static partial IntuneEspOrganizationProfile? ToIntuneEspOrganizationProfile(IntuneEspOrganizationProfileUi? source);

    public static partial IntuneEspProfileAssignmentUi? ToIntuneEspProfileAssignmentUi(IntuneEspProfileAssignment? source);

    public static partial IntuneEspProfileAssignment? ToIntuneEspProfileAssignment(IntuneEspProfileAssignmentUi? source);
    #endregion

    public static partial IntuneEnrollmentStatusPageUi? ToIntuneEnrollmentStatusPageUi(IntuneEnrollmentStatusPage? source);

    public static partial IntuneEnrollmentStatusPage? ToIntuneEnrollmentStatusPage(IntuneEnrollmentStatusPageUi? source);

    /// <summary>
    /// Turns text into a nullable bool. Null, empty or unparsable text gives null rather than an
    /// error, so "True" gives true, "false" gives false and "yes" gives null.
    /// </summary>
    private static bool? ConvertToNullableBool(string? value)
    {
        if (string.IsNullOrEmpty(value))
            return null;

        return bool.TryParse(value, out var result) ? result : null;
    }

    public static partial BrilalinFileInfo? ToBrilalinFileInfo(this FileInfoUi? source);

    public static partial FileInfoUi? ToFileInfoUi(this BrilalinFileInfo? source);

    /// <summary>
    /// Only Address and ZipCode need explicit renames (to Street and Zip). Every other property is
    /// matched by name.
    /// </summary>
    [MapProperty(nameof(AddressUi.Address), nameof(TaxJarAddress.Street))]

    [MapProperty(nameof(AddressUi.ZipCode), nameof(TaxJarAddress.Zip))]
    [UserMapping(Default = true)]
    public static partial TaxJarAddress? ToTaxJarAddress(this AddressUi? source);

    /// <summary>
    /// This reverses the TaxJarAddress renames for the identity address form. Id is mapped
    /// explicitly so the record keeps its identity through the edit round trip.
    /// </summary>
    [MapProperty(nameof(TaxJarAddress.Street), nameof(IdentityAddressUi.Address))]
    [MapProperty(nameof(TaxJarAddress.Zip), nameof(IdentityAddressUi.ZipCode))]
    [MapProperty(nameof(TaxJarAddress.Id), nameof(IdentityAddressUi.Id))]
    public static partial IdentityAddressUi? ToIdentityAddressUi(TaxJarAddress? source);

    [MapProperty(nameof(IdentityAddressUi.Address), nameof(TaxJarAddress.Street))]
    [MapProperty(nameof(IdentityAddressUi.ZipCode), nameof(TaxJarAddress.Zip))]
    [MapProperty(nameof(IdentityAddressUi.Id), nameof(TaxJarAddress.Id))]
    public static partial TaxJarAddress? ToTaxJarAddress(this IdentityAddressUi? source);


    public static partial ProductCategoryDropDownModel? ToProductCategoryDropDownModel(ProductCategory? source);

    public static partial TaxJarCategoryUi? ToTaxJarCategoryUi(TaxJarCategory? source);

    public static partial ProductPriceEditModel? ToProductPriceEditModel(this ProductPrice? source);

    public static partial ProductPrice? ToProductPrice(this ProductPriceEditModel? source);

    public static partial ProductPriceQuantityIntervalEditModel? ToProductPriceQuantityIntervalEditModel(ProductPriceQuantityInterval? source);

    public static partial ProductPriceQuantityInterval? ToProductPriceQuantityInterval(this ProductPriceQuantityIntervalEditModel? source);

    public static partial ProductDropDownModel? ToProductDropDownModel(Product? source);

    /// <summary>
    /// Popular is excluded here because the public wrapper below fills it from the nullable source
    /// value.
    /// </summary>
    [MapperIgnoreTarget(nameof(ProductEditModel.Popular))]
    private static partial ProductEditModel? ToProductEditModelCore(Product? source);

    /// <summary>
    /// Being the default, this wrapper rather than the core method is what generated code calls for
    /// any Product-to-ProductEditModel conversion.
    /// </summary>
    [UserMapping(Default = true)]
    public static ProductEditModel? ToProductEditModel(this Product? source)
    {
      if (source == null)
      {
        return null;
      }
      var target = ToProductEditModelCore(source);
        // A null Popular on the product becomes the default value of its underlying type, so the
        // edit model never holds a null.
        target.Popular = Safe(() => source.Popular.GetValueOrDefault());
        return target;    }

    /// <summary>
    /// ImageId is left out of the generated copy because zero needs special handling in the wrapper
    /// below.
    /// </summary>
    [MapperIgnoreTarget(nameof(Product.ImageId))]
    private static partial Product? ToProductCore(ProductEditModel? source);

    [UserMapping(Default = true)]
    public static Product? ToProduct(this ProductEditModel? source)
    {
      if (source == null)
      {
        return null;
      }
      var target = ToProductCore(source);
        // On the edit model, zero means no image and is stored as null. For example, 0 becomes
        // null and 17 stays 17.
        target.ImageId = Safe<int?>(() => source.ImageId != 0 ? source.ImageId : null);
        return target;    }

    public static partial BankInformationUi? ToBankInformationUi(TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo.BankInformation? source);

    public static partial TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo.BankInformation? ToBankInformation(BankInformationUi? source);

    public static partial AddressBankInfoUi? ToAddressBankInfoUi(TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo.Address? source);

    public static partial TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo.Address? ToAddress(AddressBankInfoUi? source);
    /// <summary>
    /// These enum conversions take and return non-nullable values, so unlike the class mappings
    /// above they have no null path.
    /// </summary>
    public static partial CustomerPaymentProfileBankAccountTypeUi ToCustomerPaymentProfileBankAccountTypeUi(CustomerPaymentProfileBankAccountType source);

    public static partial CustomerPaymentProfileBankAccountType ToCustomerPaymentProfileBankAccountType(CustomerPaymentProfileBankAccountTypeUi source);

}
