/*
 * Exposes the ecommerce controller's billing, product catalogue, customer and payment profile,
 * subscription, transaction, tax, file and PDF operations to async callers. The constructor builds
 * one controller from four injected services and keeps it in a read-only field that every method
 * uses. The facade holds no other state and caches nothing, so each call reaches the controller
 * afresh. Control passes from the async method to a pool thread, into the controller, and back at
 * the await, where results the controller gives as sequences are turned into arrays. Some calls
 * belong in pairs, such as a paged data-source query with its count, or a price or surcharge query
 * before the matching change.
 */
using System.Data;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Ecommerce;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin;

/// <summary>
/// Async facade over esEcommerceController. Each member runs the matching synchronous call on the
/// thread pool through Task.Run and passes its arguments through unchanged. This frees the caller's
/// thread but gives no real asynchronous I/O, and each call still holds one pool thread until it
/// finishes. Exceptions from the base call are rethrown at the await.
/// </summary>
public class esEcommerce
{
    /// <summary>
    /// Assigned once in the constructor and read by every method, so all calls on one facade
    /// instance share one controller and its security context. No lock guards it: calls started
    /// without awaiting the previous one run on separate pool threads against this same controller
    /// at the same time.
    /// </summary>
    private readonly esEcommerceController _base;

    /// <summary>
    /// Each argument goes to the controller constructor as it is, and the facade checks none of
    /// them. What a null service leads to is therefore decided there, either at construction or at
    /// first use.
    /// </summary>
    public esEcommerce(IEcommerceController ecommerceController, IWellsFargoController wellsFargoController,
        IUserController userController, SecurityContext securityContext)
    {
        // Each facade instance builds its own controller from the injected services. The facade's
        // lifetime in the container therefore decides how long the security context it carries is
        // reused.
        _base = new esEcommerceController(ecommerceController, wellsFargoController, userController, securityContext);
    }

    /// <summary>
    /// Unlike VerifySettingsAsync, no transaction key is passed here, only the user id, login id
    /// and environment string. A failure inside the base call faults the task rather than producing
    /// false, so callers must handle both outcomes.
    /// </summary>
    public async Task<bool> VerifyStoredSettingsAsync(int userId, string apiLoginId, string environment)
    {
        // The await has no ConfigureAwait(false), so when a synchronization context is present the
        // method resumes on it just to return the value. Every other awaited call in this class
        // behaves the same way.
        return await Task.Run(() => _base.VerifyStoredSettings(userId, apiLoginId, environment));
    }

    /// <summary>
    /// Takes the same credentials and environment as the greeting call further down that has no
    /// user id, plus a userId, and goes to a different base method. The result object is returned
    /// exactly as the base call built it.
    /// </summary>
    public async Task<WellsFargoResultObject> HelloWellsFargoWithStoredSecretAsync(int userId,
        WellsFargoCredentials credentials, WellsFargoEnvironment environment)
    {
        return await Task.Run(() => _base.HelloWellsFargoWithStoredSecret(userId, credentials, environment));
    }

    /// <summary>
    /// The address object is captured by reference in the lambda, not copied. Changes the caller
    /// makes to it before the pool thread runs can therefore be seen by the base call, and the same
    /// holds for every reference-type argument in this class.
    /// </summary>
    public async Task<bool> VerifyStoredTaxJarSettingsAsync(int userId, TaxJarAddress address)
    {
        return await Task.Run(() => _base.VerifyStoredTaxJarSettings(userId, address));
    }

    /// <summary>
    /// All three strings go to the base call untouched, since the facade neither trims nor
    /// validates them. An empty or null value reaches the base call as given.
    /// </summary>
    public async Task<bool> VerifySettingsAsync(string apiLoginId, string apiTransactionKey, string environment)
    {
        return await Task.Run(() => _base.VerifySettings(apiLoginId, apiTransactionKey, environment));
    }

    public async Task<bool> IsEcommerceOwnerAsync(int userId)
    {
        return await Task.Run(() => _base.IsEcommerceOwner(userId));
    }

    /// <summary>
    /// The array is returned as the base call gives it, with no ToArray step. A null from the base
    /// call, or the very array instance it returned, reaches the caller unchanged.
    /// </summary>
    public async Task<int[]> GetHostingPlanIdsWithEnabledBooleanQuotaAsync(string quotaName)
    {
        return await Task.Run(() => _base.GetHostingPlanIdsWithEnabledBooleanQuota(quotaName));
    }

    /// <summary>
    /// This variant takes credentials directly, while the earlier greeting method also passes a
    /// userId to a separate base call.
    /// </summary>
    public async Task<WellsFargoResultObject> HelloWellsFargoAsync(WellsFargoCredentials credentials,
        WellsFargoEnvironment environment)
    {
        return await Task.Run(() => _base.HelloWellsFargo(credentials, environment));
    }

    #region CustomerProfile

    /// <summary>
    /// existingId is a string, unlike the int ids elsewhere in this region, and it reaches the base
    /// call as given, null included.
    /// </summary>
    public async Task CreateCustomerProfileAsync(CustomerProfile customerProfile, string existingId)
    {
        // A block lambda returning nothing selects the Task.Run(Action) overload. The returned
        // task completes when the base call returns and faults if it throws.
        await Task.Run(() => { _base.CreateCustomerProfile(customerProfile, existingId); });
    }

    /// <summary>
    /// The task completes only after the base update returns. Awaiting it before reading the
    /// profile back with GetCustomerProfileAsync orders the two calls, but starting both without
    /// awaiting gives no ordering.
    /// </summary>
    public async Task UpdateCustomerProfileAsync(CustomerProfile customerProfile)
    {
        await Task.Run(() => { _base.UpdateCustomerProfile(customerProfile); });
    }

    /// <summary>
    /// The only argument is a user id, so the profile to delete is identified by that user id
    /// alone.
    /// </summary>
    public async Task DeleteCustomerProfileAsync(int userid)
    {
        await Task.Run(() => { _base.DeleteCustomerProfile(userid); });
    }

    public async Task<CustomerProfile> GetCustomerProfileAsync(int userId)
    {
        return await Task.Run(() => _base.GetCustomerProfile(userId));
    }

    /// <summary>
    /// This method and GetCustomerProfilesForImportAsync both take only userId and return arrays
    /// straight from the base call, with no conversion.
    /// </summary>
    public async Task<CustomerProfile[]> GetFreeCustomerProfilesAsync(int userId)
    {
        return await Task.Run(() => _base.GetFreeCustomerProfiles(userId));
    }

    public async Task<CustomerProfile[]> GetCustomerProfilesForImportAsync(int userId)
    {
        return await Task.Run(() => _base.GetCustomerProfilesForImport(userId));
    }

    /// <summary>
    /// Returns the base answer as is. Nothing in the facade stops a later
    /// UpdateCustomerProfileAsync call when it is false, so callers that must keep the rule have to
    /// check it first.
    /// </summary>
    public async Task<bool> AllowUpdateCustomerProfileAsync(int userId)
    {
        return await Task.Run(() => _base.AllowUpdateCustomerProfile(userId));
    }

    #endregion

    #region ES_API

    public async Task<bool> ECommerceEnabledAsync(int userId)
    {
        return await Task.Run(() => _base.ECommerceEnabled(userId));
    }

    public async Task<bool> IsEcommerceCustomerAsync(int userId)
    {
        return await Task.Run(() => _base.IsEcommerceCustomer(userId));
    }

    /// <summary>
    /// The category object is handed over whole and the method returns no value. Any id the base
    /// call assigns becomes visible only if the base call writes it back into this same object.
    /// </summary>
    public async Task CreateEcProductCategoryAsync(ProductCategory category)
    {
        await Task.Run(() => { _base.CreateEcProductCategory(category); });
    }

    public async Task UpdateEcProductCategoryAsync(ProductCategory category)
    {
        await Task.Run(() => { _base.UpdateEcProductCategory(category); });
    }

    public async Task DeleteEcProductCategoryAsync(int id)
    {
        await Task.Run(() => { _base.DeleteEcProductCategory(id); });
    }

    public async Task<ProductCategory> GetEcProductCategoryAsync(int id)
    {
        return await Task.Run(() => _base.GetEcProductCategory(id));
    }

    public async Task<ProductCategory[]> GetEcProductCategoriesAsync(int userId)
    {
        return await Task.Run(() => _base.GetEcProductCategories(userId));
    }

    /// <summary>
    /// Takes the user id first and then the subscription id, the same order as the other
    /// subscription reads in this class.
    /// </summary>
    public async Task<EcSubscriptionBillingAddress> GetEcSubscriptionBillingAddressAsync(int userId, int subscriptionId)
    {
        return await Task.Run(() => _base.GetEcSubscriptionBillingAddress(userId, subscriptionId));
    }

    /// <summary>
    /// Create and update take the same address type, and the facade does not choose between them,
    /// so the caller must pick the right one.
    /// </summary>
    public async Task CreateEcSubscriptionBillingAddressAsync(EcSubscriptionBillingAddress address)
    {
        await Task.Run(() => { _base.CreateEcSubscriptionBillingAddress(address); });
    }

    public async Task UpdateEcSubscriptionBillingAddressAsync(EcSubscriptionBillingAddress address)
    {
        await Task.Run(() => { _base.UpdateEcSubscriptionBillingAddress(address); });
    }

    public async Task CreateEcInvoiceTermAsync(InvoiceTerm term)
    {
        await Task.Run(() => { _base.CreateEcInvoiceTerm(term); });
    }

    public async Task UpdateEcInvoiceTermAsync(InvoiceTerm term)
    {
        await Task.Run(() => { _base.UpdateEcInvoiceTerm(term); });
    }

    public async Task SetEcDefaultInvoiceTermAsync(int id)
    {
        await Task.Run(() => { _base.SetEcDefaultInvoiceTerm(id); });
    }

    public async Task DeleteEcInvoiceTermAsync(int id)
    {
        await Task.Run(() => { _base.DeleteEcInvoiceTerm(id); });
    }

    public async Task<InvoiceTerm[]> GetEcInvoiceTermsAsync()
    {
        return await Task.Run(() => _base.GetEcInvoiceTerms());
    }

    public async Task<InvoiceTerm> GetEcInvoiceTermAsync(int id)
    {
        return await Task.Run(() => _base.GetEcInvoiceTerm(id));
    }

    /// <summary>
    /// Returns the term for one user, whereas GetEcInvoiceTermAsync takes a term id. Both ids are
    /// int, so passing one in place of the other compiles but asks for something else.
    /// </summary>
    public async Task<InvoiceTerm> GetEcUserInvoiceTermAsync(int userId)
    {
        return await Task.Run(() => _base.GetEcUserInvoiceTerm(userId));
    }

    public async Task CreateEcProductAsync(Product product)
    {
        await Task.Run(() => { _base.CreateEcProduct(product); });
    }

    public async Task UpdateEcProductAsync(Product product)
    {
        await Task.Run(() => { _base.UpdateEcProduct(product); });
    }

    /// <summary>
    /// allowLargeChange defaults to false, and C# writes optional defaults into each call site at
    /// compile time, so a changed default reaches callers only once they are recompiled. If the
    /// base call returns null instead of a sequence, ToArray throws ArgumentNullException after the
    /// await and the task faults.
    /// </summary>
    public async Task<EcPriceChange[]> SetEcProductPricingAsync(int planId, decimal? cost,
        EcPriceUpdate[] prices, bool allowLargeChange = false)
    {
        // The base call returns a sequence, and ToArray materialises it after the await. Any
        // deferred enumeration therefore runs on the calling thread, not inside Task.Run. The same
        // applies to the other ToArray results in this class.
        return (await Task.Run(() => _base.SetEcProductPricing(planId, cost, prices, allowLargeChange))).ToArray();
    }

    /// <summary>
    /// A null planId is passed through as is; the base call decides what null selects.
    /// </summary>
    public async Task<EcMosAddonReconciliation[]> GetEcMosReconciliationAsync(int? planId = null)
    {
        // Enumerable.ToArray always builds a new array, so the caller gets a fresh array even when
        // the base call already returned one.
        return (await Task.Run(() => _base.GetEcMosReconciliation(planId))).ToArray();
    }

    public async Task<EcPriceRowUsage[]> GetEcPriceRowUsageAsync(int planId)
    {
        return (await Task.Run(() => _base.GetEcPriceRowUsage(planId))).ToArray();
    }

    /// <summary>
    /// allowDisableWithActiveSubscriptions defaults to false, under the same compile-time default
    /// rule as SetEcProductPricingAsync. rows is captured by reference, so it should stay unchanged
    /// until the task completes.
    /// </summary>
    public async Task<EcPriceRowChange[]> SetEcPriceRowsEnabledAsync(int planId, EcPriceRowState[] rows,
        bool allowDisableWithActiveSubscriptions = false)
    {
        return (await Task.Run(() => _base.SetEcPriceRowsEnabled(planId, rows, allowDisableWithActiveSubscriptions)))
            .ToArray();
    }

    /// <summary>
    /// Takes a plan id, the same key GetEcProductAsync reads by, so in these calls a product is
    /// addressed through its plan id.
    /// </summary>
    public async Task DeleteEcProductAsync(int planId)
    {
        await Task.Run(() => { _base.DeleteEcProduct(planId); });
    }

    public async Task<Product> GetEcProductAsync(int planId)
    {
        return await Task.Run(() => _base.GetEcProduct(planId));
    }

    public async Task<Product> GetEcProductWitArchivedPricesAsync(int planId)
    {
        return await Task.Run(() => _base.GetEcProductWitArchivedPrices(planId));
    }

    /// <summary>
    /// visibleInMarketPlace defaults to null here, while GetAdminProductsAsync requires it. A null
    /// is forwarded, and what it selects is decided by the base call.
    /// </summary>
    public async Task<Product[]> GetCustomerProductsAsync(int userId, bool isAddon, bool? visibleInMarketPlace = null)
    {
        return await Task.Run(() => _base.GetCustomerProducts(userId, isAddon, visibleInMarketPlace));
    }

    public async Task<Product[]> GetAdminProductsAsync(int userId, bool isAddon, bool? visibleInMarketPlace)
    {
        return await Task.Run(() => _base.GetAdminProducts(userId, isAddon, visibleInMarketPlace));
    }

    /// <summary>
    /// includeDomains and visibleInMarketPlace are forwarded as given, and the array comes back
    /// with no conversion.
    /// </summary>
    public async Task<Product[]> GetAddonProductsAsync(int planId, bool includeDomains, bool? visibleInMarketPlace)
    {
        return await Task.Run(() => _base.GetAddonProducts(planId, includeDomains, visibleInMarketPlace));
    }

    public async Task<bool> IsDomainProductAsync(int planId)
    {
        return await Task.Run(() => _base.IsDomainProduct(planId));
    }

    public async Task<ProductPrice[]> GetProductPricesAsync(int planId, bool includeArchivedPrices)
    {
        return await Task.Run(() => _base.GetProductPrices(planId, includeArchivedPrices));
    }

    public async Task<ProductPrice> GetProductPriceAsync(int priceid)
    {
        return await Task.Run(() => _base.GetProductPrice(priceid));
    }

    #endregion

    #region Payment profile

    /// <summary>
    /// Needs both the user id and the profile id. Both are int, so passing them in the wrong order
    /// compiles but addresses a different record.
    /// </summary>
    public async Task<EsCustomerPaymentProfile> GetCustomerPaymentProfileAsync(int userId, int id)
    {
        return await Task.Run(() => _base.GetCustomerPaymentProfile(userId, id));
    }

    public async Task<EsCustomerPaymentProfile[]> GetCustomerPaymentProfilesAsync(int userId)
    {
        return await Task.Run(() => _base.GetCustomerPaymentProfiles(userId));
    }

    /// <summary>
    /// The returned int is the base call's result, passed back unchanged.
    /// </summary>
    public async Task<int> CreateCustomerPaymentProfileAsync(int userId, EsCustomerPaymentProfile customerPaymentProfile,
        string attachedCustomerProfileId)
    {
        // attachedCustomerProfileId is a string id, unlike userId, and it is forwarded together
        // with the profile object, which is captured by reference.
        return await Task.Run(() =>
            _base.CreateCustomerPaymentProfile(userId, customerPaymentProfile, attachedCustomerProfileId));
    }

    public async Task UpdateCustomerPaymentProfileAsync(int userId,
        EsCustomerPaymentProfile customerPaymentProfile)
    {
        // userId is passed beside the profile object, as in creation, and the facade does not
        // compare it with anything inside the profile.
        await Task.Run(() => { _base.UpdateCustomerPaymentProfile(userId, customerPaymentProfile); });
    }

    public async Task DeleteCustomerPaymentProfileAsync(int userId, int id)
    {
        await Task.Run(() => { _base.DeleteCustomerPaymentProfile(userId, id); });
    }

    public async Task<PaymentProfileType[]> GetPaymentProfileTypesAsync(int userid)
    {
        return await Task.Run(() => _base.GetPaymentProfileTypes(userid));
    }

    public async Task<PaymentProfileType> GetDefaultPaymentProfileTypeAsync(int userid)
    {
        return await Task.Run(() => _base.GetDefaultPaymentProfileType(userid));
    }

    /// <summary>
    /// startRow and maximumRows are handed to the base query for paging together with sortColumn.
    /// Pair this call with GetPaymentProfileTransactionsDataSourceCountAsync to get the total row
    /// count.
    /// </summary>
    public async Task<DataTable> GetPaymentProfileTransactionsDataSourceAsync(int userId, int paymenProfileId,
        string sortColumn, int startRow, int maximumRows)
    {
        // sortColumn is a free string passed to the base query untouched, and nothing here checks
        // it against known column names.
        return await Task.Run(() =>
            _base.GetPaymentProfileTransactionsDataSource(userId, paymenProfileId, sortColumn, startRow,
                maximumRows));
    }

    public async Task<int> GetPaymentProfileTransactionsDataSourceCountAsync(int userId, int paymenProfileId)
    {
        // Pass the same userId and paymenProfileId as the page query, so that the row count and
        // the pages describe the same set.
        return await Task.Run(() => _base.GetPaymentProfileTransactionsDataSourceCount(userId, paymenProfileId));
    }

    public async Task<DataTable> GetPaymentProfileTransactionsRowAsync(int userId, int transactionId)
    {
        // Returns a DataTable for a single transaction, while the page query above returns a table
        // of many rows.
        return await Task.Run(() => _base.GetPaymentProfileTransactionsRow(userId, transactionId));
    }

    public async Task<decimal> GetPaymentProfileBalanceAsync(int userid, int paymenProfileId)
    {
        return await Task.Run(() => _base.GetPaymentProfileBalance(userid, paymenProfileId));
    }

    public async Task ProcessPaymentProfilePaymentAsync(int userId, int id, int paymentProfileId, decimal amount,
        string comment)
    {
        // paymentProfileId is required here, while the offline variant below accepts null for it.
        await Task.Run(() => { _base.ProcessPaymentProfilePayment(userId, id, paymentProfileId, amount, comment); });
    }

    public async Task ProcessPaymentProfileOfflinePaymentAsync(int userId, int id, int? paymentProfileId,
        decimal amount, string comment, int[] attachmentId)
    {
        // Unlike the online payment, this also forwards attachmentId, an array captured by
        // reference and read only when the base call runs.
        await Task.Run(() =>
        {
            _base.ProcessPaymentProfileOfflinePayment(userId, id, paymentProfileId, amount, comment,
                attachmentId);
        });
    }

    public async Task AdjustPaymentProfileBalanceAsync(int userId, int id, decimal amount, string comment,
        int[] attachmentId)
    {
        // No payment profile id goes in here, because the adjustment is keyed by userId and id
        // only.
        await Task.Run(() => { _base.AdjustPaymentProfileBalance(userId, id, amount, comment, attachmentId); });
    }

    #endregion

    #region Subscription

    public async Task<bool> IsSameBillingDatesAsync(int userid)
    {
        return await Task.Run(() => _base.IsSameBillingDates(userid));
    }

    public async Task<DataTable> GetSubscriptionsDataSourceAsync(int userId, int? parentId, bool canceled)
    {
        // parentId may be null and canceled is forwarded as given. The table is returned straight
        // from the base call.
        return await Task.Run(() => _base.GetSubscriptionsDataSource(userId, parentId, canceled));
    }

    public async Task<Subscription> GetEcSubscriptionAsync(int userId, int id)
    {
        return await Task.Run(() => _base.GetEcSubscription(userId, id));
    }

    public async Task<Subscription[]> GetEcSubscriptionsByUserIdAsync(int userId)
    {
        return await Task.Run(() => _base.GetEcSubscriptionsByUserId(userId));
    }

    public async Task<Subscription[]> GetEcSubscriptionAddonsAsync(int userId, int parentId)
    {
        return await Task.Run(() => _base.GetEcSubscriptionAddons(userId, parentId));
    }

    /// <summary>
    /// A null result means the base call returned no subscription id for the package.
    /// </summary>
    public async Task<int?> GetEcSubscriptionIdByPackageIdAsync(int packageId)
    {
        return await Task.Run(() => _base.GetEcSubscriptionIdByPackageId(packageId));
    }

    public async Task<string> GetEcSubscriptionCaptionAsync(int userId, int id)
    {
        return await Task.Run(() => _base.GetEcSubscriptionCaption(userId, id));
    }

    public async Task<PackageInfo[]> GetPackagesWithoutSubscriptionsAsync(int userId, int planid)
    {
        return await Task.Run(() => _base.GetPackagesWithoutSubscriptions(userId, planid));
    }

    public async Task<PackageAddonInfo[]> GetPackageAddonsWithoutSubscriptionsAsync(int packageId, int planId)
    {
        return await Task.Run(() => _base.GetPackageAddonsWithoutSubscriptions(packageId, planId));
    }

    public async Task<PackageAddonInfo[]> GetPackageAddonsWithSubscriptionsAsync(int packageId, int planId)
    {
        // The with-subscription and without-subscription add-on queries take the same two
        // arguments in the same order, packageId first and then planId.
        return await Task.Run(() => _base.GetPackageAddonsWithSubscriptions(packageId, planId));
    }

    public async Task DeleteEcSubscriptionAsync(int userId, int id)
    {
        await Task.Run(() => { _base.DeleteEcSubscription(userId, id); });
    }

    public async Task UpdateEcSubscriptionAsync(Subscription subscription, int? quantity)
    {
        // quantity may be null and is forwarded as such. The subscription object is captured by
        // reference until the base call reads it.
        await Task.Run(() => { _base.UpdateEcSubscription(subscription, quantity); });
    }

    public async Task<decimal> GetSubscriptionBalanceAsync(int userId, int id)
    {
        return await Task.Run(() => _base.GetSubscriptionBalance(userId, id));
    }

    public async Task<decimal> GetSubscriptionRevenueAsync(int userId, int id, bool whole)
    {
        // whole is a flag the facade forwards without interpreting it, and the decimal result
        // comes back unchanged.
        return await Task.Run(() => _base.GetSubscriptionRevenue(userId, id, whole));
    }

    public async Task<decimal> GetReactivationSurchargeAsync(int userId, int subscriptionId,
        int priceId, DateTime nextBillingAt)
    {
        // nextBillingAt is a DateTime struct, so the lambda captures its value, and its Kind is
        // not changed here. The same four values can be passed to ReactivateEcSubscriptionAsync,
        // which also takes paymentProfileId and quantity.
        return await Task.Run(() =>
            _base.GetReactivationSurcharge(userId, subscriptionId, priceId, nextBillingAt));
    }

    public async Task<decimal> GetSubscriptionSurchargeAsync(Subscription subscription, int? quantity)
    {
        // Takes the same subscription and quantity pair as UpdateEcSubscriptionAsync, so both
        // calls can be given the same values.
        return await Task.Run(() => _base.GetSubscriptionSurcharge(subscription, quantity));
    }

    /// <summary>
    /// atEndOfPeriod and immediatly are forwarded as separate flags; this method does not check
    /// them against each other.
    /// </summary>
    public async Task CancelEcSubscriptionAsync(int userId, int id, bool atEndOfPeriod, bool immediatly)
    {
        await Task.Run(() => { _base.CancelEcSubscription(userId, id, atEndOfPeriod, immediatly); });
    }

    public async Task<bool> HasActiveAzureForSubscriptionAsync(int userId, int id)
    {
        return await Task.Run(() => _base.HasActiveAzureForSubscription(userId, id));
    }

    public async Task<LiveAzureEntitlement[]> GetLiveAzureForSubscriptionAsync(int userId, int id)
    {
        // Returns the entitlement array as the base call gives it, without a ToArray step.
        return await Task.Run(() => _base.GetLiveAzureForSubscription(userId, id));
    }

    /// <summary>
    /// This is the same cancellation as CancelEcSubscriptionAsync with the same flags, but it goes
    /// through the base method that also handles Azure removal.
    /// </summary>
    public async Task CancelEcSubscriptionWithAzureRemovalAsync(int userId, int id, bool atEndOfPeriod, bool immediatly)
    {
        await Task.Run(() => { _base.CancelEcSubscriptionWithAzureRemoval(userId, id, atEndOfPeriod, immediatly); });
    }

    public async Task ReactivateEcSubscriptionAsync(int userId, int id, int priceId, int paymentProfileId,
        int? quantity, DateTime nextBillingAt)
    {
        // paymentProfileId is a plain int here rather than nullable as in the refund and offline
        // payment calls, so a profile must be given.
        await Task.Run(() =>
        {
            _base.ReactivateEcSubscription(userId, id, priceId, paymentProfileId, quantity, nextBillingAt);
        });
    }

    public async Task ProcessEcSubscriptionRefundAsync(int userId, int id, int? paymentProfileId, decimal amount,
        string comment)
    {
        // paymentProfileId may be null. The amount is a decimal forwarded with no sign or range
        // check in this method.
        await Task.Run(() => { _base.ProcessEcSubscriptionRefund(userId, id, paymentProfileId, amount, comment); });
    }

    /// <summary>
    /// All ten arguments are forwarded in the same order. Only invoiceAmount is converted, from an
    /// array to a list.
    /// </summary>
    public async Task ProcessEcSubscriptionOfflinePaymentAsync(int userId, int id, int? paymentProfileId,
        decimal amount, EcInvoicePayments[] invoiceAmount, string comment, int[] attachmentId,
        EsTransactionType transactionType, string checkNumber, bool offlineMode)
    {
        await Task.Run(() =>
        {
            // The array is converted to a list inside the lambda. A null invoiceAmount therefore
            // throws ArgumentNullException from ToList on the worker thread, and the exception
            // reaches the caller when the task is awaited. It is not thrown synchronously at the
            // call site.
            _base.ProcessEcSubscriptionOfflinePayment(userId, id, paymentProfileId, amount, invoiceAmount.ToList(),
                comment,
                attachmentId, transactionType, checkNumber, offlineMode);
        });
    }

    public async Task AdjustSubscriptionBalanceAsync(int userId, int id, decimal amount, string comment,
        int[] attachmentId)
    {
        // Has the same argument shape as AdjustPaymentProfileBalanceAsync, but here id goes to the
        // subscription adjustment instead.
        await Task.Run(() => { _base.AdjustSubscriptionBalance(userId, id, amount, comment, attachmentId); });
    }

    public async Task WriteOffUserBalanceAsync(int userId, string comment)
    {
        // Takes only the user and a comment. No amount is passed, so the amount written off comes
        // from the base call.
        await Task.Run(() => { _base.WriteOffUserBalance(userId, comment); });
    }

    public async Task<EcAzureBillingStartDate[]> GetAzureBillingStartDatesAsync(int userId, int packageId)
    {
        return await Task.Run(() => _base.GetAzureBillingStartDates(userId, packageId));
    }

    public async Task SetAzureBillingStartDateAsync(int userId, int itemId, DateTime startDate, string reason)
    {
        // startDate and reason go to the base call unchanged. itemId is an item key, not the
        // packageId used by GetAzureBillingStartDatesAsync.
        await Task.Run(() => { _base.SetAzureBillingStartDate(userId, itemId, startDate, reason); });
    }

    /// <summary>
    /// The result may be null, as the nullable return type shows. Callers must handle a missing
    /// price.
    /// </summary>
    public async Task<TaxJarOrderPrice?> GetNewSubscriptionPriceAsync(int userId, int planId, int priceId,
        ProductOverriddenPrice? overridenPrice, EcAddonInfo[] addons, int? subscriptionId, TaxJarAddress address)
    {
        // address here is of the tax address type, while NewSubscriptionAsync takes the billing
        // address type. A caller that prices a subscription and then creates it therefore needs
        // both address objects.
        return await Task.Run(() =>
            _base.GetNewSubscriptionPrice(userId, planId, priceId, overridenPrice, addons, subscriptionId, address)
        );
    }

    /// <summary>
    /// The result may be null, as the nullable return type shows. Callers must check it before use.
    /// </summary>
    public async Task<TaxJarOrderPrice?> GetNewSubscriptionSurchargeAsync(int userId, int planId,
        int priceId, ProductOverriddenPrice? overridenPrice, DateTime nextBillingAt, int packageId,
        EcAddonInfo[] addons, int? subscriptionId, TaxJarAddress address)
    {
        // Takes everything the price query takes plus nextBillingAt and packageId, but in a
        // different order: those two sit between overridenPrice and addons.
        return await Task.Run(() => _base.GetNewSubscriptionSurcharge(userId, planId, priceId, overridenPrice,
            nextBillingAt,
            packageId, addons, subscriptionId, address));
    }

    /// <summary>
    /// paymentProfileId, overriddenPrice and subscriptionId may be null and are forwarded as such.
    /// </summary>
    public async Task NewSubscriptionAsync(int userId, int planId, int priceId,
        ProductOverriddenPrice? overriddenPrice, int? paymentProfileId, DateTime nextBillingAt,
        int packageId, EcAddonInfo[] addons, int? subscriptionId, EcSubscriptionBillingAddress address)
    {
        // The addons array and the address object are captured by reference, so they should stay
        // unchanged until the task completes. A null addons array is forwarded without a ToList
        // step, unlike the offline payment call.
        await Task.Run(() =>
        {
            _base.NewSubscription(userId, planId, priceId, overriddenPrice, paymentProfileId, nextBillingAt,
                packageId, addons, subscriptionId, address);
        });
    }

    public async Task<EcInvoiceExtended[]> GetSubscriptionNotPaidInvoicesAsync(int userId, int subscriptionId)
    {
        return await Task.Run(() => _base.GetSubscriptionNotPaidInvoices(userId, subscriptionId));
    }

    public async Task<SubscriptionsBriefInfo> GetSubscriptionBriefInfoAsync(int userid, int subscriptionId)
    {
        // Returns the brief info for one subscription, while GetSubscriptionsBriefInfoAsync
        // returns the same type for the user alone, with no subscription id.
        return await Task.Run(() => _base.GetSubscriptionBriefInfo(userid, subscriptionId));
    }

    public async Task<SubscriptionsBriefInfo> GetSubscriptionsBriefInfoAsync(int userid)
    {
        return await Task.Run(() => _base.GetSubscriptionsBriefInfo(userid));
    }

    public async Task<bool> AllowChangeQuantityAsync(int userId, int subscriptionId)
    {
        // UpdateEcSubscriptionAsync does not enforce this answer on the facade side, so check it
        // before sending a new quantity.
        return await Task.Run(() => _base.AllowChangeQuantity(userId, subscriptionId));
    }

    #endregion

    #region Transaction

    /// <summary>
    /// The paging arguments are passed through unchanged. Use GetTransactionsDataSourceCountAsync
    /// with the same subscriptionId and openInvoices values, so that the count matches this page.
    /// </summary>
    public async Task<DataTable> GetTransactionsDataSourceAsync(int userId, int? subscriptionId, string sortColumn,
        int startRow, int maximumRows, bool openInvoices)
    {
        return await Task.Run(() =>
            _base.GetTransactionsDataSource(userId, subscriptionId, sortColumn, startRow, maximumRows, openInvoices));
    }

    /// <summary>
    /// A null fromDate and a null subscriptionId are passed as null; the base call decides how they
    /// filter.
    /// </summary>
    public async Task<EcTransactionItem[]> GetEcTransactionsAsync(int userId, int? subscriptionId, bool openInvoices,
        DateTime? fromDate)
    {
        // Returns a typed array where GetTransactionsDataSourceAsync returns a DataTable, and only
        // this method takes a fromDate.
        return (await Task.Run(() =>
            _base.GetEcTransactions(userId, subscriptionId, openInvoices, fromDate))).ToArray();
    }

    public async Task<int> GetTransactionsDataSourceCountAsync(int userId, int? subscriptionId, bool openInvoices)
    {
        return await Task.Run(() => _base.GetTransactionsDataSourceCount(userId, subscriptionId, openInvoices));
    }

    public async Task<DataTable> GetTransactionsRowAsync(int userId, int transactionId)
    {
        return await Task.Run(() => _base.GetTransactionsRow(userId, transactionId));
    }

    public async Task<TransactionDetails> GetEcTransactionDetailsAsync(int userId, string id)
    {
        // id is a string here, not an int as in GetTransactionsRowAsync, so the two calls take
        // different keys.
        return await Task.Run(() => _base.GetEcTransactionDetails(userId, id));
    }

    public async Task<int> AddFileAsync(BrilalinFileInfo file)
    {
        // Returns the base call's int. GetFileAsync, GetFileNameAsync and GetFileNameSizeAsync all
        // take an int id.
        return await Task.Run(() => _base.AddFile(file));
    }

    public async Task<BrilalinFileInfo> GetFileAsync(int id)
    {
        return await Task.Run(() => _base.GetFile(id));
    }

    public async Task<string> GetFileNameAsync(int id)
    {
        return await Task.Run(() => _base.GetFileName(id));
    }

    public async Task<BrilalinFileInfo> GetFileNameSizeAsync(int id)
    {
        // Returns the same file info type as GetFileAsync, but through a separate base method.
        return await Task.Run(() => _base.GetFileNameSize(id));
    }

    #endregion

    #region Balance report

    public async Task<decimal> GetCurrentBalanceForUserAsync(int userId)
    {
        return await Task.Run(() => _base.GetCurrentBalanceForUser(userId));
    }

    public async Task<BalanceReportItem[]> GetBalanceReportAsync()
    {
        // Takes no user or date filter, and since nothing is cached here, each call runs the full
        // base query.
        return (await Task.Run(() => _base.GetBalanceReport())).ToArray();
    }

    #endregion

    #region past due

    public async Task<EcInvoice[]> GetPastDueInvoicesAsync(int daysPastDue)
    {
        // daysPastDue is forwarded with no range check, so a zero or negative value reaches the
        // base call as given.
        return (await Task.Run(() => _base.GetPastDueInvoices(daysPastDue))).ToArray();
    }

    #endregion

    #region Get invoice pdf

    /// <summary>
    /// The parameter order is invoiceId first, then userId. This is the reverse of
    /// GetAccountStatementPdfAsync, so keep positional calls aligned.
    /// </summary>
    public async Task<byte[]> GetInvoicePdfAsync(int invoiceId, int userId)
    {
        return await Task.Run(() => _base.GetInvoicePdf(invoiceId, userId));
    }

    public async Task<byte[]> GetAccountStatementPdfAsync(int userId, int subscriptionId)
    {
        // The byte array is returned as the base call produced it, so an empty or null array
        // passes through unchanged.
        return await Task.Run(() => _base.GetAccountStatementPdf(userId, subscriptionId));
    }

    /// <summary>
    /// The parameter order is transactionId first, then userId.
    /// </summary>
    public async Task<byte[]> GetPaymentReceiptPdfAsync(int transactionId, int userId)
    {
        return await Task.Run(() => _base.GetPaymentReceiptPdf(transactionId, userId));
    }

    #endregion

    #region Taxjar

    public async Task<bool> IsTaxJarEnabledAsync()
    {
        // Takes no arguments and is not cached, so each call asks the base call again.
        return await Task.Run(() => _base.IsTaxJarEnabled());
    }

    public async Task<bool> EcommerceServiceExistsAsync()
    {
        return await Task.Run(() => _base.EcommerceServiceExists());
    }

    public async Task<bool> VerifyTaxJarSettingsAsync(string apiToken, TaxJarAddress address)
    {
        return await Task.Run(() => _base.VerifyTaxJarSettings(apiToken, address));
    }

    public async Task<TaxJarAddress> VerifyTaxJarAddressAsync(int userId, TaxJarAddress address)
    {
        // Returns an address object from the base call, which may be a different instance from the
        // one passed in. The facade copies nothing between them.
        return await Task.Run(() => _base.VerifyTaxJarAddress(userId, address));
    }

    public async Task<TaxJarCategory[]> GetTaxJarCategoriesAsync(int userId)
    {
        return await Task.Run(() => _base.GetTaxJarCategories(userId));
    }

    public async Task<int> GetPackageAddonPrivateDomainsQuantityAsync(int packageAddonId)
    {
        return await Task.Run(() => _base.GetPackageAddonPrivateDomainsQuantity(packageAddonId));
    }

    public async Task CreateEcNexusAddressAsync(TaxJarAddress address)
    {
        // Create and update both take the full address object, while DeleteEcNexusAddressAsync and
        // GetEcNexusAddressAsync take only its int id.
        await Task.Run(() => { _base.CreateEcNexusAddress(address); });
    }

    public async Task UpdateEcNexusAddressAsync(TaxJarAddress address)
    {
        await Task.Run(() => { _base.UpdateEcNexusAddress(address); });
    }

    public async Task DeleteEcNexusAddressAsync(int id)
    {
        await Task.Run(() => { _base.DeleteEcNexusAddress(id); });
    }

    public async Task<TaxJarAddress[]> GetEcNexusAddressesAsync()
    {
        // Takes no user id, unlike GetTaxJarCategoriesAsync, and returns the array without
        // conversion.
        return await Task.Run(() => _base.GetEcNexusAddresses());
    }

    public async Task<TaxJarAddress> GetEcNexusAddressAsync(int id)
    {
        return await Task.Run(() => _base.GetEcNexusAddress(id));
    }

    #endregion

    #region Prices

    /// <summary>
    /// A null result means the base call returned no value for that valueType.
    /// </summary>
    public async Task<decimal?> GetOverriddenPriceValueAsync(int userId, int subscriptionId,
        ProductPriceValueType valueType)
    {
        return await Task.Run(() => _base.GetOverriddenPriceValue(userId, subscriptionId, valueType));
    }

    public async Task<ProductOverriddenPrice> GetOverriddenPriceAsync(int userId, int subscriptionId)
    {
        return await Task.Run(() => _base.GetOverriddenPrice(userId, subscriptionId));
    }

    /// <summary>
    /// A null price is forwarded unchanged to the base call.
    /// </summary>
    public async Task SetOverriddenPriceValueAsync(int userId, int subscriptionId, decimal? price,
        ProductPriceValueType valueType)
    {
        await Task.Run(() => { _base.SetOverriddenPriceValue(userId, subscriptionId, price, valueType); });
    }

    public async Task<bool> AllowChangeOverriddenPriceAsync()
    {
        // Takes no arguments, so its answer does not depend on a user or subscription passed here.
        // It does not gate SetOverriddenPriceValueAsync on the facade side.
        return await Task.Run(() => _base.AllowChangeOverriddenPrice());
    }

    #endregion

    #region ConnectWise

    /// <summary>
    /// Because this method is async, the synchronous part of the base call runs on the caller's
    /// thread up to its first await. An exception thrown even before a task is returned is caught
    /// into this method's task and rethrown at the caller's await.
    /// </summary>
    public async Task<byte[]> GetConnectWiseInvoicePdfAsync(string invoiceId)
    {
        // This call is awaited directly, with no Task.Run, because the base method already returns
        // a task. Wrapping it in Task.Run would only add a thread-pool hop.
        return await _base.GetConnectWiseInvoicePdf(invoiceId);
    }

    #endregion
}
