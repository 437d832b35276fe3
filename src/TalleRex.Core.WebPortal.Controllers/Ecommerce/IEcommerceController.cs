namespace TalleRex.Core.WebPortal.Controllers.Ecommerce
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Ecommerce;
    using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;
    using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
    using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
    using TalleRex.Core.WebPortal.Dto.Packages;
    using TalleRex.Core.WebPortal.Dto.Shared.Address;
    using TalleRex.Core.WebPortal.Dto.Shared.Quota;

    /// <summary>
    /// Actions of the WebPortal server's EcommerceController, called by the client through its proxy.
    /// </summary>
    public interface IEcommerceController
    {
        Task<Int32> AddFile(FileInfoUi file);

        Task<FileInfoUi> GetFile(Int32 fileId);

        Task<Boolean> IsEcommerceOwner(Int32 userId);

        Task<Boolean> IsEcommerceCustomer(Int32 userId);

        Task<ProductEditModel> GetEcProduct(Int32 planId);

        Task<ProductCategoryDropDownModel[]> GetProductCategoriesForDropDown(Int32 userId);

        Task<Boolean> IsTaxJarEnabled();

        Task<TaxJarCategoryUi[]> GetTaxJarCategories(Int32 userId);

        Task<ProductEditModel[]> GetCustomerProducts(Int32 userId, Boolean isAddon, Boolean? visibleInMarketPlace = default);

        Task<ProductEditModel[]> GetAdminProducts(Int32 userId, Boolean isAddon, Boolean? visibleInMarketPlace = default);

        Task<ProductDropDownModel[]> GetAdminProductsDropDown(Int32 userId, Boolean isAddon, Boolean? visibleInMarketPlace = default);

        Task<ProductPriceEditModel> GetProductPrice(Int32 priceId);

        /// <summary>Most callers (carts, plan lists) leave includeArchivedPrices out: they offer only current prices.</summary>
        Task<ProductPriceEditModel[]> GetProductPrices(Int32 planId, Boolean includeArchivedPrices = false);

        Task<Boolean> VerifyAuthorizeSettings(Int32 userId, String apiLoginId, String apiTransactionKey, Boolean useExistingTransactionKey, String environment);

        Task<Boolean> VerifyWellsFargoSettings(Int32 userId, String companyId, String consumerKey, String consumerSecret, Boolean useExistingConsumerSecret, String certificateThumbprint, String environment);

        Task<Boolean> VerifyTaxJarSettings(Int32 userId, String apiToken, Boolean useExistingApiToken, AddressUi address);

        Task<IdentityAddressUi[]> GetNexusAddresses();

        Task AddNexusAddresses(Int32 userId, String apiToken, Boolean useExistingApiToken, AddressUi address);

        Task UpdateNexusAddresses(Int32 userId, String apiToken, Boolean useExistingApiToken, IdentityAddressUi address);

        Task DeleteNexusAddresses(Int32 nexusId);

        Task<CustomerProfileUi> GetCustomerProfile(Int32 userId);

        Task<Boolean> AllowUpdateCustomerProfile(Int32 userId);

        Task UpdateEmailForCustomerProfile(String email, Int32 userId);

        Task<InvoiceTermUi> GetEcUserInvoiceTerm(Int32 userId);

        Task<InvoiceTermUi[]> GetEcInvoiceTerms();

        Task SetEcDefaultInvoiceTerm(Int32 termId);

        Task DeleteEcInvoiceTerm(Int32 termId);

        Task UpdateInvoiceTerm(InvoiceTermUi term);

        Task AddInvoiceTerm(InvoiceTermUi term);

        Task<ProductCategoryTree[]> GetEcProductCategoryTree(Int32 userId);

        Task DeleteEcProductCategory(Int32 categoryId);

        Task<ProductCategoryUi> GetEcProductCategory(Int32 categoryId);

        Task UpdateEcProductCategory(ProductCategoryUi category);

        Task CreateEcProductCategory(ProductCategoryUi category);

        Task<SubscriptionUi[]> GetEcSubscriptionsByUserId(Int32 userId);

        Task<Decimal> GetCurrentBalanceForUser(Int32 userId);

        Task<SubscriptionRow[]> GetSubscriptionsDataSource(Int32 userId, Int32? parentId, Boolean isCancelled = false);

        Task<SubscriptionsBriefInfoUi> GetSubscriptionsBriefInfo(Int32 userId);

        Task<PaymentProfileRow[]> GetCustomerPaymentProfiles(Int32 userId);

        Task DeleteCustomerPaymentProfile(Int32 userId, Int32 id);

        Task<TablePagedDataUi<TransactionRow>> GetTransactionsDataSource(TransactionsFilter filter);

        Task<TransactionDetailsUi> GetEcTransactionDetails(Int32 userId, String recordId);

        Task<String> GetEcSubscriptionCaption(Int32 userId, Int32 recordId);

        Task<SubscriptionUi> GetEcSubscription(Int32 userId, Int32 recordId);

        Task CancelEcSubscription(Int32 userId, Int32 recordId, SubscriptionCancellationModeUi cancellationMode);

        Task<Boolean> HasActiveAzureForSubscription(Int32 userId, Int32 recordId);

        Task<LiveAzureEntitlementUi[]> GetLiveAzureForSubscription(Int32 userId, Int32 recordId);

        Task CancelEcSubscriptionWithAzureRemoval(Int32 userId, Int32 recordId, SubscriptionCancellationModeUi cancellationMode);

        Task<ProductEditModel> GetEcProductWitArchivedPrices(Int32 planId);

        Task<PackageDetailsUi[]> GetPackagesWithoutSubscriptions(Int32 userId, Int32 planId);

        Task<PackageAddonInfoUi[]> GetPackageAddonsWithoutSubscriptions(Int32 packageId, Int32 planId);

        Task<Int32[]> GetHostingPlanIdsWithEnabledBooleanQuota(QuotaUi quota);

        Task<Int32> GetEcSubscriptionIdByPackageId(Int32 packageId);

        Task<ProductEditModel[]> GetAddonProducts(Int32 planId, Boolean includeDomains, Boolean? visibleInMarketPlace = default);

        Task<ProductCategoryUi[]> GetEcProductCategories(Int32 userId);

        Task<Boolean> IsDomainProduct(Int32 planId);

        Task<SubscriptionBillingAddressUi> GetSubscriptionBillingAddress(Int32 userId);

        Task<SubscriptionUi[]> GetEcSubscriptionAddons(Int32 userId, Int32 parentId);

        Task<Int32> GetPackageAddonPrivateDomainsQuantity(Int32 packageAddonId);

        Task<Decimal> GetSubscriptionSurcharge(SubscriptionUi existingAddon, Int32 addonQty);

        Task<TaxJarOrderPriceUi> GetNewSubscriptionPrice(NewSubscriptionPriceUi model);

        Task<TaxJarOrderPriceUi> GetNewSubscriptionSurcharge(NewSubscriptionPriceUi model);

        Task UpdateEcSubscription(SubscriptionUi subscription, Int32? quantity);

        Task NewSubscription(NewSubscriptionUi model);

        Task<CustomerProfileUi[]> GetCustomerProfilesForImport(Int32 userId);

        Task<PaymentProfileModel> GetUserPaymentProfile(Int32 userId, PaymentProfileTypeUi paymentProfileType);

        Task<PaymentProfileTypeUi> GetDefaultPaymentProfileType(Int32 userId);

        Task<PaymentProfileModel> GetCustomerPaymentProfile(Int32 userId, Int32 recordId);

        Task<PaymentProfileTypeUi[]> GetPaymentProfileTypes(Int32 userId);

        Task CreateCustomerPaymentProfile(Int32 userId, PaymentProfileModel paymentProfile, String attachedCustomerProfileId);

        Task UpdateCustomerPaymentProfile(Int32 userId, PaymentProfileModel paymentProfile);

        Task ProcessPaymentProfilePayment(PaymentModel model);

        Task ProcessPaymentProfileOfflinePayment(OfflinePaymentModel model);

        Task<Decimal> GetPaymentProfileBalance(Int32 userId, Int32 paymentProfileId);

        Task AdjustPaymentProfileBalance(AdjustmentModel model);

        Task<Decimal> GetSubscriptionBalance(Int32 userId, Int32 id);

        Task<Decimal> GetSubscriptionRevenue(Int32 userId, Int32 id, Boolean whole);

        Task<ProductOverridenPriceUi> GetOverriddenPrice(Int32 userId, Int32 subscriptionId);

        Task<Boolean> AllowChangeQuantity(Int32 userId, Int32 subscriptionId);

        Task SetOverriddenPriceValue(Int32 userId, Int32 subscriptionId, Decimal? price, ProductPriceValueTypeUi productPriceValueType);

        Task<SubscriptionBillingAddressUi> GetEcSubscriptionBillingAddress(Int32 userId, Int32 subscriptionId);

        Task<SubscriptionBillingAddressUi> VerifyTaxJarAddress(Int32 userId, SubscriptionBillingAddressUi address);

        Task CreateEcSubscriptionBillingAddress(SubscriptionBillingAddressUi address);

        Task UpdateEcSubscriptionBillingAddress(SubscriptionBillingAddressUi address);

        Task ProcessEcSubscriptionRefund(RefundModel model);

        Task<Boolean> IsSameBillingDates(Int32 userId);

        Task<Decimal> GetReactivationSurcharge(ReactivateModel model);

        Task ReactivateEcSubscription(ReactivateModel model);

        Task AdjustSubscriptionBalance(AdjustmentModel model);

        Task WriteOffBalance(Int32 userId, String comment);

        Task<AzureBillingStartDateUi[]> GetAzureBillingStartDates(Int32 userId, Int32 packageId);

        Task SetAzureBillingStartDate(AzureBillingStartDateModel model);

        Task<InvoiceRow[]> GetSubscriptionNotPaidInvoices(Int32 userId, Int32 recordId);

        Task ProcessEcSubscriptionOfflinePayment(SubscriptionOfflinePaymentModel model);

        Task<Boolean> IsCreditManagementAvailable();

        Task<BalanceReportItemUi[]> GetBalanceReport();

        Task<InvoiceRow[]> GetPastDueInvoices(Int32 userId, Int32 daysPastDue);

        Task<Boolean> IsECommerceEnabled(Int32 userId);

        Task<Boolean> IsEcommerceSubscriptionsAvailable();
    }
}
