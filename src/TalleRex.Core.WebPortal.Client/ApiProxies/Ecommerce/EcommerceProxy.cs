#pragma warning disable CS0612
#pragma warning disable CS1591

using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Ecommerce
{
    /// <summary>
    /// IEcommerceController is both ProxyBase's type argument and the implemented interface, which
    /// ties this class to the controller contract. An interface member added without a matching
    /// method here stops the build, so each new member needs a method in this class.
    /// </summary>
    public class EcommerceProxy : ProxyBase<IEcommerceController>, IEcommerceController
    {
        /// <summary>
        /// Passes the HTTP client factory and navigation manager straight to ProxyBase without
        /// keeping them here, so any change to how requests are built or sent belongs in the base
        /// class, not in this proxy.
        /// </summary>
        public EcommerceProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// Passes null for both the token and the timeout, so the caller cannot cancel the upload
        /// and it runs under whatever ProxyBase does when neither is given. Use the longer overload
        /// when an abort may be needed.
        /// </summary>
        public async Task<Int32> AddFile(FileInfoUi file)
        {
            return await AddFile(file, null, null);
        }

        /// <summary>
        /// The FileInfoUi is posted unwrapped as the whole body, and the Int32 reply is returned as
        /// is. The route string is not derived from the method name: renaming the method leaves the
        /// server action untouched, and renaming the action means editing the string.
        /// </summary>
        public async Task<Int32> AddFile(FileInfoUi file, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Int32>("Ecommerce/Ecommerce/AddFile", file, cancellationToken, timeout);
        }

        public async Task<FileInfoUi> GetFile(Int32 fileId)
        {
            return await GetFile(fileId, null, null);
        }

        /// <summary>
        /// A lone Int32 becomes the entire body. GetFile(7) posts just the number 7, not an object
        /// with a fileId field, so the parameter name never reaches the server and renaming it
        /// cannot affect binding.
        /// </summary>
        public async Task<FileInfoUi> GetFile(Int32 fileId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<FileInfoUi>("Ecommerce/Ecommerce/GetFile", fileId, cancellationToken, timeout);
        }

        public async Task<Boolean> IsEcommerceOwner(Int32 userId)
        {
            return await IsEcommerceOwner(userId, null, null);
        }

        /// <summary>
        /// Owner and customer status are separate round trips that post the same raw user id to
        /// different routes. A caller needing both answers makes two requests, and nothing in this
        /// class caches either result.
        /// </summary>
        public async Task<Boolean> IsEcommerceOwner(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Ecommerce/Ecommerce/IsEcommerceOwner", userId, cancellationToken, timeout);
        }

        public async Task<Boolean> IsEcommerceCustomer(Int32 userId)
        {
            return await IsEcommerceCustomer(userId, null, null);
        }

        public async Task<Boolean> IsEcommerceCustomer(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Ecommerce/Ecommerce/IsEcommerceCustomer", userId, cancellationToken, timeout);
        }

        public async Task<ProductEditModel> GetEcProduct(Int32 planId)
        {
            return await GetEcProduct(planId, null, null);
        }

        /// <summary>
        /// Uses PostNullable&lt;T&gt;, while GetEcProductWitArchivedPrices, which returns the same
        /// ProductEditModel for a plan id, uses Post&lt;T&gt;. Both helpers live in ProxyBase, so
        /// swapping one for the other changes whatever handling the base gives this route's reply.
        /// </summary>
        public async Task<ProductEditModel> GetEcProduct(Int32 planId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<ProductEditModel>("Ecommerce/Ecommerce/GetEcProduct", planId, cancellationToken, timeout);
        }

        public async Task<ProductCategoryDropDownModel[]> GetProductCategoriesForDropDown(Int32 userId)
        {
            return await GetProductCategoriesForDropDown(userId, null, null);
        }

        /// <summary>
        /// The user id alone selects the categories. The array is returned exactly as Post&lt;T&gt;
        /// yields it, and no sorting or filtering happens in the proxy.
        /// </summary>
        public async Task<ProductCategoryDropDownModel[]> GetProductCategoriesForDropDown(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ProductCategoryDropDownModel[]>("Ecommerce/Ecommerce/GetProductCategoriesForDropDown", userId, cancellationToken, timeout);
        }

        public async Task<Boolean> IsTaxJarEnabled()
        {
            return await IsTaxJarEnabled(null, null);
        }

        /// <summary>
        /// Parameterless calls still post a body. new { } is an empty anonymous object, so even a
        /// flag check like this one goes through the same Post&lt;T&gt; path as every other
        /// operation rather than a separate request style.
        /// </summary>
        public async Task<Boolean> IsTaxJarEnabled(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Ecommerce/Ecommerce/IsTaxJarEnabled", new { }, cancellationToken, timeout);
        }

        public async Task<TaxJarCategoryUi[]> GetTaxJarCategories(Int32 userId)
        {
            return await GetTaxJarCategories(userId, null, null);
        }

        public async Task<TaxJarCategoryUi[]> GetTaxJarCategories(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TaxJarCategoryUi[]>("Ecommerce/Ecommerce/GetTaxJarCategories", userId, cancellationToken, timeout);
        }

        /// <summary>
        /// visibleInMarketPlace defaults to null, the default of Boolean?, only on this overload.
        /// The full overload has no default, so a caller that supplies a token or timeout must pass
        /// the filter explicitly, even if it is just null.
        /// </summary>
        public async Task<ProductEditModel[]> GetCustomerProducts(Int32 userId, Boolean isAddon, Boolean? visibleInMarketPlace = default)
        {
            return await GetCustomerProducts(userId, isAddon, visibleInMarketPlace, null, null);
        }

        /// <summary>
        /// The anonymous object takes its property names from the local identifiers.
        /// GetCustomerProducts(5, true) therefore posts userId = 5, isAddon = true and
        /// visibleInMarketPlace = null. Renaming any of these parameters renames the field the
        /// server receives.
        /// </summary>
        public async Task<ProductEditModel[]> GetCustomerProducts(Int32 userId, Boolean isAddon, Boolean? visibleInMarketPlace, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ProductEditModel[]>("Ecommerce/Ecommerce/GetCustomerProducts", new { userId, isAddon, visibleInMarketPlace }, cancellationToken, timeout);
        }

        public async Task<ProductEditModel[]> GetAdminProducts(Int32 userId, Boolean isAddon, Boolean? visibleInMarketPlace = default)
        {
            return await GetAdminProducts(userId, isAddon, visibleInMarketPlace, null, null);
        }

        /// <summary>
        /// Posts the same three-field body as GetCustomerProducts, only to a different route. The
        /// proxy applies no filtering of its own, so any difference between the customer and admin
        /// lists comes from the server.
        /// </summary>
        public async Task<ProductEditModel[]> GetAdminProducts(Int32 userId, Boolean isAddon, Boolean? visibleInMarketPlace, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ProductEditModel[]>("Ecommerce/Ecommerce/GetAdminProducts", new { userId, isAddon, visibleInMarketPlace }, cancellationToken, timeout);
        }

        public async Task<ProductDropDownModel[]> GetAdminProductsDropDown(Int32 userId, Boolean isAddon, Boolean? visibleInMarketPlace = default)
        {
            return await GetAdminProductsDropDown(userId, isAddon, visibleInMarketPlace, null, null);
        }

        /// <summary>
        /// Takes the same inputs as GetAdminProducts but reads the reply as ProductDropDownModel[].
        /// The route, not the arguments, decides which shape comes back.
        /// </summary>
        public async Task<ProductDropDownModel[]> GetAdminProductsDropDown(Int32 userId, Boolean isAddon, Boolean? visibleInMarketPlace, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ProductDropDownModel[]>("Ecommerce/Ecommerce/GetAdminProductsDropDown", new { userId, isAddon, visibleInMarketPlace }, cancellationToken, timeout);
        }

        public async Task<ProductPriceEditModel> GetProductPrice(Int32 priceId)
        {
            return await GetProductPrice(priceId, null, null);
        }

        /// <summary>
        /// Posts the bare price id and reads a single ProductPriceEditModel. To get every price of
        /// a plan, use GetProductPrices, which keys on the plan id instead.
        /// </summary>
        public async Task<ProductPriceEditModel> GetProductPrice(Int32 priceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ProductPriceEditModel>("Ecommerce/Ecommerce/GetProductPrice", priceId, cancellationToken, timeout);
        }

        public async Task<ProductPriceEditModel[]> GetProductPrices(Int32 planId, Boolean includeArchivedPrices)
        {
            return await GetProductPrices(planId, includeArchivedPrices, null, null);
        }

        /// <summary>
        /// For example, GetProductPrices(12, false) posts planId = 12 and includeArchivedPrices =
        /// false. The flag is a plain Boolean, so there is no null case for it.
        /// </summary>
        public async Task<ProductPriceEditModel[]> GetProductPrices(Int32 planId, Boolean includeArchivedPrices, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ProductPriceEditModel[]>("Ecommerce/Ecommerce/GetProductPrices", new { planId, includeArchivedPrices }, cancellationToken, timeout);
        }

        public async Task<Boolean> VerifyAuthorizeSettings(Int32 userId, String apiLoginId, String apiTransactionKey, Boolean useExistingTransactionKey, String environment)
        {
            return await VerifyAuthorizeSettings(userId, apiLoginId, apiTransactionKey, useExistingTransactionKey, environment, null, null);
        }

        /// <summary>
        /// The login id, transaction key, environment and useExistingTransactionKey flag travel
        /// together in one body. The proxy checks none of them, so null or empty strings are posted
        /// as given, and only the Boolean reply carries the verification result.
        /// </summary>
        public async Task<Boolean> VerifyAuthorizeSettings(Int32 userId, String apiLoginId, String apiTransactionKey, Boolean useExistingTransactionKey, String environment, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Ecommerce/Ecommerce/VerifyAuthorizeSettings", new { userId, apiLoginId, apiTransactionKey, useExistingTransactionKey, environment }, cancellationToken, timeout);
        }

        public async Task<Boolean> VerifyWellsFargoSettings(Int32 userId, String companyId, String consumerKey, String consumerSecret, Boolean useExistingConsumerSecret, String certificateThumbprint, String environment)
        {
            return await VerifyWellsFargoSettings(userId, companyId, consumerKey, consumerSecret, useExistingConsumerSecret, certificateThumbprint, environment, null, null);
        }

        /// <summary>
        /// Like VerifyAuthorizeSettings, posts the secret together with a use-existing flag and
        /// returns only a Boolean. Seven values make up the body, consumerSecret and
        /// certificateThumbprint among them, and none is kept in this class after the call.
        /// </summary>
        public async Task<Boolean> VerifyWellsFargoSettings(Int32 userId, String companyId, String consumerKey, String consumerSecret, Boolean useExistingConsumerSecret, String certificateThumbprint, String environment, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Ecommerce/Ecommerce/VerifyWellsFargoSettings", new { userId, companyId, consumerKey, consumerSecret, useExistingConsumerSecret, certificateThumbprint, environment }, cancellationToken, timeout);
        }

        public async Task<Boolean> VerifyTaxJarSettings(Int32 userId, String apiToken, Boolean useExistingApiToken, AddressUi address)
        {
            return await VerifyTaxJarSettings(userId, apiToken, useExistingApiToken, address, null, null);
        }

        /// <summary>
        /// The AddressUi is nested as an address member inside the body rather than posted on its
        /// own. The server receives one object holding userId, apiToken, useExistingApiToken and
        /// address.
        /// </summary>
        public async Task<Boolean> VerifyTaxJarSettings(Int32 userId, String apiToken, Boolean useExistingApiToken, AddressUi address, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Ecommerce/Ecommerce/VerifyTaxJarSettings", new { userId, apiToken, useExistingApiToken, address }, cancellationToken, timeout);
        }

        public async Task<IdentityAddressUi[]> GetNexusAddresses()
        {
            return await GetNexusAddresses(null, null);
        }

        /// <summary>
        /// Takes no user id and posts an empty object, so which nexus addresses come back is
        /// decided entirely on the server side. AddNexusAddresses, by contrast, names a user.
        /// </summary>
        public async Task<IdentityAddressUi[]> GetNexusAddresses(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<IdentityAddressUi[]>("Ecommerce/Ecommerce/GetNexusAddresses", new { }, cancellationToken, timeout);
        }

        public async Task AddNexusAddresses(Int32 userId, String apiToken, Boolean useExistingApiToken, AddressUi address)
        {
           await AddNexusAddresses(userId, apiToken, useExistingApiToken, address, null, null);
        }

        /// <summary>
        /// Posts through the untyped Post, so the awaited Task yields no value. The caller learns
        /// of a failure only if the base helper raises one, and must call GetNexusAddresses again
        /// to see the stored result.
        /// </summary>
        public async Task AddNexusAddresses(Int32 userId, String apiToken, Boolean useExistingApiToken, AddressUi address, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/AddNexusAddresses", new { userId, apiToken, useExistingApiToken, address }, cancellationToken, timeout);
        }

        public async Task UpdateNexusAddresses(Int32 userId, String apiToken, Boolean useExistingApiToken, IdentityAddressUi address)
        {
           await UpdateNexusAddresses(userId, apiToken, useExistingApiToken, address, null, null);
        }

        /// <summary>
        /// Takes IdentityAddressUi, the element type GetNexusAddresses returns, whereas
        /// AddNexusAddresses takes AddressUi. An address read from that list can therefore be
        /// edited and posted back here without conversion.
        /// </summary>
        public async Task UpdateNexusAddresses(Int32 userId, String apiToken, Boolean useExistingApiToken, IdentityAddressUi address, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/UpdateNexusAddresses", new { userId, apiToken, useExistingApiToken, address }, cancellationToken, timeout);
        }

        public async Task DeleteNexusAddresses(Int32 nexusId)
        {
           await DeleteNexusAddresses(nexusId, null, null);
        }

        /// <summary>
        /// Posts only the bare nexus id. Unlike the add and update calls, it sends no API token and
        /// no user id.
        /// </summary>
        public async Task DeleteNexusAddresses(Int32 nexusId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/DeleteNexusAddresses", nexusId, cancellationToken, timeout);
        }

        public async Task<CustomerProfileUi> GetCustomerProfile(Int32 userId)
        {
            return await GetCustomerProfile(userId, null, null);
        }

        /// <summary>
        /// Reads the profile through PostNullable&lt;T&gt; rather than Post&lt;T&gt;. This is one
        /// of five calls in this class that use that helper; the others are GetEcProduct,
        /// GetHostingPlanIdsWithEnabledBooleanQuota, GetEcSubscriptionBillingAddress and
        /// VerifyTaxJarAddress.
        /// </summary>
        public async Task<CustomerProfileUi> GetCustomerProfile(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<CustomerProfileUi>("Ecommerce/Ecommerce/GetCustomerProfile", userId, cancellationToken, timeout);
        }

        public async Task<Boolean> AllowUpdateCustomerProfile(Int32 userId)
        {
            return await AllowUpdateCustomerProfile(userId, null, null);
        }

        /// <summary>
        /// Nothing links this check to UpdateEmailForCustomerProfile, which posts regardless. A
        /// caller that wants the permission respected must await this first and skip the update
        /// when it returns false.
        /// </summary>
        public async Task<Boolean> AllowUpdateCustomerProfile(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Ecommerce/Ecommerce/AllowUpdateCustomerProfile", userId, cancellationToken, timeout);
        }

        public async Task UpdateEmailForCustomerProfile(String email, Int32 userId)
        {
           await UpdateEmailForCustomerProfile(email, userId, null, null);
        }

        /// <summary>
        /// email and userId are posted as two named fields. The proxy does not validate the address
        /// format, so an empty or malformed email reaches the server unchanged.
        /// </summary>
        public async Task UpdateEmailForCustomerProfile(String email, Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/UpdateEmailForCustomerProfile", new { email, userId }, cancellationToken, timeout);
        }

        public async Task<InvoiceTermUi> GetEcUserInvoiceTerm(Int32 userId)
        {
            return await GetEcUserInvoiceTerm(userId, null, null);
        }

        /// <summary>
        /// Reads the single InvoiceTermUi tied to the given user, whereas GetEcInvoiceTerms posts
        /// an empty object and returns the whole list.
        /// </summary>
        public async Task<InvoiceTermUi> GetEcUserInvoiceTerm(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<InvoiceTermUi>("Ecommerce/Ecommerce/GetEcUserInvoiceTerm", userId, cancellationToken, timeout);
        }

        public async Task<InvoiceTermUi[]> GetEcInvoiceTerms()
        {
            return await GetEcInvoiceTerms(null, null);
        }

        public async Task<InvoiceTermUi[]> GetEcInvoiceTerms(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<InvoiceTermUi[]>("Ecommerce/Ecommerce/GetEcInvoiceTerms", new { }, cancellationToken, timeout);
        }

        public async Task SetEcDefaultInvoiceTerm(Int32 termId)
        {
           await SetEcDefaultInvoiceTerm(termId, null, null);
        }

        /// <summary>
        /// Only the term id is posted, so the request names no user. Nothing is returned, not even
        /// which term was the default before, so callers refresh with GetEcInvoiceTerms to show the
        /// new state.
        /// </summary>
        public async Task SetEcDefaultInvoiceTerm(Int32 termId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/SetEcDefaultInvoiceTerm", termId, cancellationToken, timeout);
        }

        public async Task DeleteEcInvoiceTerm(Int32 termId)
        {
           await DeleteEcInvoiceTerm(termId, null, null);
        }

        public async Task DeleteEcInvoiceTerm(Int32 termId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/DeleteEcInvoiceTerm", termId, cancellationToken, timeout);
        }

        public async Task UpdateInvoiceTerm(InvoiceTermUi term)
        {
           await UpdateInvoiceTerm(term, null, null);
        }

        /// <summary>
        /// UpdateInvoiceTerm and AddInvoiceTerm post the same InvoiceTermUi shape as the body. Only
        /// the route tells the server whether to change an existing term or create a new one.
        /// </summary>
        public async Task UpdateInvoiceTerm(InvoiceTermUi term, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/UpdateInvoiceTerm", term, cancellationToken, timeout);
        }

        public async Task AddInvoiceTerm(InvoiceTermUi term)
        {
           await AddInvoiceTerm(term, null, null);
        }

        /// <summary>
        /// Returns no identifier for the new term, so a caller that needs it must fetch the list
        /// again with GetEcInvoiceTerms.
        /// </summary>
        public async Task AddInvoiceTerm(InvoiceTermUi term, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/AddInvoiceTerm", term, cancellationToken, timeout);
        }

        public async Task<ProductCategoryTree[]> GetEcProductCategoryTree(Int32 userId)
        {
            return await GetEcProductCategoryTree(userId, null, null);
        }

        /// <summary>
        /// The tree array is returned as Post&lt;T&gt; yields it. The proxy does not flatten or
        /// walk it, so the nesting is exactly what the server produced.
        /// </summary>
        public async Task<ProductCategoryTree[]> GetEcProductCategoryTree(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ProductCategoryTree[]>("Ecommerce/Ecommerce/GetEcProductCategoryTree", userId, cancellationToken, timeout);
        }

        public async Task DeleteEcProductCategory(Int32 categoryId)
        {
           await DeleteEcProductCategory(categoryId, null, null);
        }

        /// <summary>
        /// Posts the bare category id without a user id. Because the call returns nothing, a caller
        /// that shows the tree reloads it with GetEcProductCategoryTree afterwards.
        /// </summary>
        public async Task DeleteEcProductCategory(Int32 categoryId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/DeleteEcProductCategory", categoryId, cancellationToken, timeout);
        }

        public async Task<ProductCategoryUi> GetEcProductCategory(Int32 categoryId)
        {
            return await GetEcProductCategory(categoryId, null, null);
        }

        public async Task<ProductCategoryUi> GetEcProductCategory(Int32 categoryId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ProductCategoryUi>("Ecommerce/Ecommerce/GetEcProductCategory", categoryId, cancellationToken, timeout);
        }

        public async Task UpdateEcProductCategory(ProductCategoryUi category)
        {
           await UpdateEcProductCategory(category, null, null);
        }

        /// <summary>
        /// Update and create both post the whole ProductCategoryUi, and the route alone decides
        /// which happens. Calling the wrong one with a populated object is not detected in this
        /// class.
        /// </summary>
        public async Task UpdateEcProductCategory(ProductCategoryUi category, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/UpdateEcProductCategory", category, cancellationToken, timeout);
        }

        public async Task CreateEcProductCategory(ProductCategoryUi category)
        {
           await CreateEcProductCategory(category, null, null);
        }

        public async Task CreateEcProductCategory(ProductCategoryUi category, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/CreateEcProductCategory", category, cancellationToken, timeout);
        }

        public async Task<SubscriptionUi[]> GetEcSubscriptionsByUserId(Int32 userId)
        {
            return await GetEcSubscriptionsByUserId(userId, null, null);
        }

        /// <summary>
        /// Returns the user's subscriptions as full SubscriptionUi objects. For grid rows filtered
        /// by parent and cancellation state, use GetSubscriptionsDataSource.
        /// </summary>
        public async Task<SubscriptionUi[]> GetEcSubscriptionsByUserId(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<SubscriptionUi[]>("Ecommerce/Ecommerce/GetEcSubscriptionsByUserId", userId, cancellationToken, timeout);
        }

        public async Task<Decimal> GetCurrentBalanceForUser(Int32 userId)
        {
            return await GetCurrentBalanceForUser(userId, null, null);
        }

        /// <summary>
        /// The balance comes back as Decimal, so amounts keep decimal precision on the client. No
        /// currency handling or rounding is applied in the proxy.
        /// </summary>
        public async Task<Decimal> GetCurrentBalanceForUser(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Decimal>("Ecommerce/Ecommerce/GetCurrentBalanceForUser", userId, cancellationToken, timeout);
        }

        public async Task<SubscriptionRow[]> GetSubscriptionsDataSource(Int32 userId, Int32? parentId, Boolean isCancelled)
        {
            return await GetSubscriptionsDataSource(userId, parentId, isCancelled, null, null);
        }

        /// <summary>
        /// parentId is nullable and posted as is. GetSubscriptionsDataSource(3, null, false) sends
        /// parentId = null alongside userId = 3 and isCancelled = false, and the server, not the
        /// proxy, decides what a null parent selects.
        /// </summary>
        public async Task<SubscriptionRow[]> GetSubscriptionsDataSource(Int32 userId, Int32? parentId, Boolean isCancelled, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<SubscriptionRow[]>("Ecommerce/Ecommerce/GetSubscriptionsDataSource", new { userId, parentId, isCancelled }, cancellationToken, timeout);
        }

        public async Task<SubscriptionsBriefInfoUi> GetSubscriptionsBriefInfo(Int32 userId)
        {
            return await GetSubscriptionsBriefInfo(userId, null, null);
        }

        public async Task<SubscriptionsBriefInfoUi> GetSubscriptionsBriefInfo(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<SubscriptionsBriefInfoUi>("Ecommerce/Ecommerce/GetSubscriptionsBriefInfo", userId, cancellationToken, timeout);
        }

        public async Task<PaymentProfileRow[]> GetCustomerPaymentProfiles(Int32 userId)
        {
            return await GetCustomerPaymentProfiles(userId, null, null);
        }

        public async Task<PaymentProfileRow[]> GetCustomerPaymentProfiles(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PaymentProfileRow[]>("Ecommerce/Ecommerce/GetCustomerPaymentProfiles", userId, cancellationToken, timeout);
        }

        public async Task DeleteCustomerPaymentProfile(Int32 userId, Int32 id)
        {
           await DeleteCustomerPaymentProfile(userId, id, null, null);
        }

        /// <summary>
        /// Posts the owning user id and the profile id as two named fields. This is the same
        /// pairing GetCustomerPaymentProfile uses to read a single profile.
        /// </summary>
        public async Task DeleteCustomerPaymentProfile(Int32 userId, Int32 id, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/DeleteCustomerPaymentProfile", new { userId, id }, cancellationToken, timeout);
        }

        public async Task<TablePagedDataUi<TransactionRow>> GetTransactionsDataSource(TransactionsFilter filter)
        {
            return await GetTransactionsDataSource(filter, null, null);
        }

        /// <summary>
        /// The whole TransactionsFilter object is the body, and the reply is a
        /// TablePagedDataUi&lt;TransactionRow&gt;. Any change to the filter's fields changes the
        /// request directly, with no mapping in between.
        /// </summary>
        public async Task<TablePagedDataUi<TransactionRow>> GetTransactionsDataSource(TransactionsFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TablePagedDataUi<TransactionRow>>("Ecommerce/Ecommerce/GetTransactionsDataSource", filter, cancellationToken, timeout);
        }

        public async Task<TransactionDetailsUi> GetEcTransactionDetails(Int32 userId, String recordId)
        {
            return await GetEcTransactionDetails(userId, recordId, null, null);
        }

        /// <summary>
        /// recordId is a String here, while the subscription calls below take Int32 record ids. A
        /// transaction record id is posted as text alongside userId.
        /// </summary>
        public async Task<TransactionDetailsUi> GetEcTransactionDetails(Int32 userId, String recordId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TransactionDetailsUi>("Ecommerce/Ecommerce/GetEcTransactionDetails", new { userId, recordId }, cancellationToken, timeout);
        }

        public async Task<String> GetEcSubscriptionCaption(Int32 userId, Int32 recordId)
        {
            return await GetEcSubscriptionCaption(userId, recordId, null, null);
        }

        /// <summary>
        /// Returns only a String caption for the record. This suits cases where the label is needed
        /// rather than the whole SubscriptionUi that GetEcSubscription returns.
        /// </summary>
        public async Task<String> GetEcSubscriptionCaption(Int32 userId, Int32 recordId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<String>("Ecommerce/Ecommerce/GetEcSubscriptionCaption", new { userId, recordId }, cancellationToken, timeout);
        }

        public async Task<SubscriptionUi> GetEcSubscription(Int32 userId, Int32 recordId)
        {
            return await GetEcSubscription(userId, recordId, null, null);
        }

        public async Task<SubscriptionUi> GetEcSubscription(Int32 userId, Int32 recordId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<SubscriptionUi>("Ecommerce/Ecommerce/GetEcSubscription", new { userId, recordId }, cancellationToken, timeout);
        }

        public async Task CancelEcSubscription(Int32 userId, Int32 recordId, SubscriptionCancellationModeUi cancellationMode)
        {
           await CancelEcSubscription(userId, recordId, cancellationMode, null, null);
        }

        /// <summary>
        /// cancellationMode is an enum placed in the body. The serializer used by ProxyBase decides
        /// whether it is written as a name or a number, so if numbers are sent, reordering the
        /// enum's members changes what the server reads.
        /// </summary>
        public async Task CancelEcSubscription(Int32 userId, Int32 recordId, SubscriptionCancellationModeUi cancellationMode, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/CancelEcSubscription", new { userId, recordId, cancellationMode }, cancellationToken, timeout);
        }

        public async Task<Boolean> HasActiveAzureForSubscription(Int32 userId, Int32 recordId)
        {
            return await HasActiveAzureForSubscription(userId, recordId, null, null);
        }

        /// <summary>
        /// HasActiveAzureForSubscription, GetLiveAzureForSubscription and
        /// CancelEcSubscriptionWithAzureRemoval are independent posts. The proxy never runs this
        /// check before a cancel, so a caller choosing between the two cancel calls must await it
        /// first.
        /// </summary>
        public async Task<Boolean> HasActiveAzureForSubscription(Int32 userId, Int32 recordId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Ecommerce/Ecommerce/HasActiveAzureForSubscription", new { userId, recordId }, cancellationToken, timeout);
        }

        public async Task<LiveAzureEntitlementUi[]> GetLiveAzureForSubscription(Int32 userId, Int32 recordId)
        {
            return await GetLiveAzureForSubscription(userId, recordId, null, null);
        }

        public async Task<LiveAzureEntitlementUi[]> GetLiveAzureForSubscription(Int32 userId, Int32 recordId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<LiveAzureEntitlementUi[]>("Ecommerce/Ecommerce/GetLiveAzureForSubscription", new { userId, recordId }, cancellationToken, timeout);
        }

        public async Task CancelEcSubscriptionWithAzureRemoval(Int32 userId, Int32 recordId, SubscriptionCancellationModeUi cancellationMode)
        {
           await CancelEcSubscriptionWithAzureRemoval(userId, recordId, cancellationMode, null, null);
        }

        /// <summary>
        /// Posts the same userId, recordId and cancellationMode body as CancelEcSubscription, only
        /// to the Azure-removal route. Because the shapes are identical, switching between the two
        /// is purely a change of route.
        /// </summary>
        public async Task CancelEcSubscriptionWithAzureRemoval(Int32 userId, Int32 recordId, SubscriptionCancellationModeUi cancellationMode, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/CancelEcSubscriptionWithAzureRemoval", new { userId, recordId, cancellationMode }, cancellationToken, timeout);
        }

        public async Task<ProductEditModel> GetEcProductWitArchivedPrices(Int32 planId)
        {
            return await GetEcProductWitArchivedPrices(planId, null, null);
        }

        public async Task<ProductEditModel> GetEcProductWitArchivedPrices(Int32 planId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ProductEditModel>("Ecommerce/Ecommerce/GetEcProductWitArchivedPrices", planId, cancellationToken, timeout);
        }

        public async Task<PackageDetailsUi[]> GetPackagesWithoutSubscriptions(Int32 userId, Int32 planId)
        {
            return await GetPackagesWithoutSubscriptions(userId, planId, null, null);
        }

        /// <summary>
        /// Posts userId and planId as named fields. Its addon counterpart below swaps userId for
        /// packageId, so the two lookups are keyed differently.
        /// </summary>
        public async Task<PackageDetailsUi[]> GetPackagesWithoutSubscriptions(Int32 userId, Int32 planId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PackageDetailsUi[]>("Ecommerce/Ecommerce/GetPackagesWithoutSubscriptions", new { userId, planId }, cancellationToken, timeout);
        }

        public async Task<PackageAddonInfoUi[]> GetPackageAddonsWithoutSubscriptions(Int32 packageId, Int32 planId)
        {
            return await GetPackageAddonsWithoutSubscriptions(packageId, planId, null, null);
        }

        public async Task<PackageAddonInfoUi[]> GetPackageAddonsWithoutSubscriptions(Int32 packageId, Int32 planId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PackageAddonInfoUi[]>("Ecommerce/Ecommerce/GetPackageAddonsWithoutSubscriptions", new { packageId, planId }, cancellationToken, timeout);
        }

        public async Task<Int32[]> GetHostingPlanIdsWithEnabledBooleanQuota(QuotaUi quota)
        {
            return await GetHostingPlanIdsWithEnabledBooleanQuota(quota, null, null);
        }

        /// <summary>
        /// The QuotaUi object is posted whole. The Int32[] reply is read through
        /// PostNullable&lt;T&gt;, the only array-returning call in this class that uses that
        /// helper.
        /// </summary>
        public async Task<Int32[]> GetHostingPlanIdsWithEnabledBooleanQuota(QuotaUi quota, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<Int32[]>("Ecommerce/Ecommerce/GetHostingPlanIdsWithEnabledBooleanQuota", quota, cancellationToken, timeout);
        }

        public async Task<Int32> GetEcSubscriptionIdByPackageId(Int32 packageId)
        {
            return await GetEcSubscriptionIdByPackageId(packageId, null, null);
        }

        /// <summary>
        /// Maps a package id to a subscription id. The return type is a plain Int32 and cannot be
        /// null, so a package without a subscription has to be expressed by the server as a number
        /// or as an error.
        /// </summary>
        public async Task<Int32> GetEcSubscriptionIdByPackageId(Int32 packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Int32>("Ecommerce/Ecommerce/GetEcSubscriptionIdByPackageId", packageId, cancellationToken, timeout);
        }

        public async Task<ProductEditModel[]> GetAddonProducts(Int32 planId, Boolean includeDomains, Boolean? visibleInMarketPlace = default)
        {
            return await GetAddonProducts(planId, includeDomains, visibleInMarketPlace, null, null);
        }

        /// <summary>
        /// includeDomains sits where the product lists above have isAddon. For example,
        /// GetAddonProducts(4, true) posts planId = 4, includeDomains = true and
        /// visibleInMarketPlace = null.
        /// </summary>
        public async Task<ProductEditModel[]> GetAddonProducts(Int32 planId, Boolean includeDomains, Boolean? visibleInMarketPlace, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ProductEditModel[]>("Ecommerce/Ecommerce/GetAddonProducts", new { planId, includeDomains, visibleInMarketPlace }, cancellationToken, timeout);
        }

        public async Task<ProductCategoryUi[]> GetEcProductCategories(Int32 userId)
        {
            return await GetEcProductCategories(userId, null, null);
        }

        public async Task<ProductCategoryUi[]> GetEcProductCategories(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ProductCategoryUi[]>("Ecommerce/Ecommerce/GetEcProductCategories", userId, cancellationToken, timeout);
        }

        public async Task<Boolean> IsDomainProduct(Int32 planId)
        {
            return await IsDomainProduct(planId, null, null);
        }

        /// <summary>
        /// Posts the bare plan id, the same kind of id that GetEcProduct and GetProductPrices take.
        /// </summary>
        public async Task<Boolean> IsDomainProduct(Int32 planId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Ecommerce/Ecommerce/IsDomainProduct", planId, cancellationToken, timeout);
        }

        public async Task<SubscriptionBillingAddressUi> GetSubscriptionBillingAddress(Int32 userId)
        {
            return await GetSubscriptionBillingAddress(userId, null, null);
        }

        /// <summary>
        /// Takes only a user id and reads through Post&lt;T&gt;. GetEcSubscriptionBillingAddress
        /// also takes a subscription id and reads through PostNullable&lt;T&gt;.
        /// </summary>
        public async Task<SubscriptionBillingAddressUi> GetSubscriptionBillingAddress(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<SubscriptionBillingAddressUi>("Ecommerce/Ecommerce/GetSubscriptionBillingAddress", userId, cancellationToken, timeout);
        }

        public async Task<SubscriptionUi[]> GetEcSubscriptionAddons(Int32 userId, Int32 parentId)
        {
            return await GetEcSubscriptionAddons(userId, parentId, null, null);
        }

        /// <summary>
        /// parentId is a required Int32 here, unlike the nullable parentId of
        /// GetSubscriptionsDataSource. Every call therefore asks for the addons of one specific
        /// subscription.
        /// </summary>
        public async Task<SubscriptionUi[]> GetEcSubscriptionAddons(Int32 userId, Int32 parentId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<SubscriptionUi[]>("Ecommerce/Ecommerce/GetEcSubscriptionAddons", new { userId, parentId }, cancellationToken, timeout);
        }

        public async Task<Int32> GetPackageAddonPrivateDomainsQuantity(Int32 packageAddonId)
        {
            return await GetPackageAddonPrivateDomainsQuantity(packageAddonId, null, null);
        }

        /// <summary>
        /// Posts the bare package addon id and returns its private-domains quantity as a plain
        /// Int32.
        /// </summary>
        public async Task<Int32> GetPackageAddonPrivateDomainsQuantity(Int32 packageAddonId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Int32>("Ecommerce/Ecommerce/GetPackageAddonPrivateDomainsQuantity", packageAddonId, cancellationToken, timeout);
        }

        public async Task<Decimal> GetSubscriptionSurcharge(SubscriptionUi existingAddon, Int32 addonQty)
        {
            return await GetSubscriptionSurcharge(existingAddon, addonQty, null, null);
        }

        /// <summary>
        /// The existing addon is posted as a full SubscriptionUi nested under existingAddon, next
        /// to addonQty. Any edits the caller has made to that object become part of the request.
        /// </summary>
        public async Task<Decimal> GetSubscriptionSurcharge(SubscriptionUi existingAddon, Int32 addonQty, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Decimal>("Ecommerce/Ecommerce/GetSubscriptionSurcharge", new { existingAddon, addonQty }, cancellationToken, timeout);
        }

        public async Task<TaxJarOrderPriceUi> GetNewSubscriptionPrice(NewSubscriptionPriceUi model)
        {
            return await GetNewSubscriptionPrice(model, null, null);
        }

        /// <summary>
        /// GetNewSubscriptionPrice and GetNewSubscriptionSurcharge take the same
        /// NewSubscriptionPriceUi and return the same TaxJarOrderPriceUi. Only the route differs,
        /// so one model instance can be posted to both.
        /// </summary>
        public async Task<TaxJarOrderPriceUi> GetNewSubscriptionPrice(NewSubscriptionPriceUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TaxJarOrderPriceUi>("Ecommerce/Ecommerce/GetNewSubscriptionPrice", model, cancellationToken, timeout);
        }

        public async Task<TaxJarOrderPriceUi> GetNewSubscriptionSurcharge(NewSubscriptionPriceUi model)
        {
            return await GetNewSubscriptionSurcharge(model, null, null);
        }

        public async Task<TaxJarOrderPriceUi> GetNewSubscriptionSurcharge(NewSubscriptionPriceUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TaxJarOrderPriceUi>("Ecommerce/Ecommerce/GetNewSubscriptionSurcharge", model, cancellationToken, timeout);
        }

        public async Task UpdateEcSubscription(SubscriptionUi subscription, Int32? quantity)
        {
           await UpdateEcSubscription(subscription, quantity, null, null);
        }

        /// <summary>
        /// quantity is nullable and posted alongside the whole subscription.
        /// UpdateEcSubscription(sub, null) sends quantity = null, and what null means is left to
        /// the server.
        /// </summary>
        public async Task UpdateEcSubscription(SubscriptionUi subscription, Int32? quantity, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/UpdateEcSubscription", new { subscription, quantity }, cancellationToken, timeout);
        }

        public async Task NewSubscription(NewSubscriptionUi model)
        {
           await NewSubscription(model, null, null);
        }

        /// <summary>
        /// Posts the NewSubscriptionUi unwrapped and returns nothing, so this call does not give
        /// back the new subscription's id. Callers read it back through the subscription list
        /// calls.
        /// </summary>
        public async Task NewSubscription(NewSubscriptionUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/NewSubscription", model, cancellationToken, timeout);
        }

        public async Task<CustomerProfileUi[]> GetCustomerProfilesForImport(Int32 userId)
        {
            return await GetCustomerProfilesForImport(userId, null, null);
        }

        public async Task<CustomerProfileUi[]> GetCustomerProfilesForImport(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<CustomerProfileUi[]>("Ecommerce/Ecommerce/GetCustomerProfilesForImport", userId, cancellationToken, timeout);
        }

        public async Task<PaymentProfileModel> GetUserPaymentProfile(Int32 userId, PaymentProfileTypeUi paymentProfileType)
        {
            return await GetUserPaymentProfile(userId, paymentProfileType, null, null);
        }

        /// <summary>
        /// paymentProfileType travels as an enum field alongside userId.
        /// GetDefaultPaymentProfileType and GetPaymentProfileTypes return values of that type that
        /// can be passed in here.
        /// </summary>
        public async Task<PaymentProfileModel> GetUserPaymentProfile(Int32 userId, PaymentProfileTypeUi paymentProfileType, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PaymentProfileModel>("Ecommerce/Ecommerce/GetUserPaymentProfile", new { userId, paymentProfileType }, cancellationToken, timeout);
        }

        public async Task<PaymentProfileTypeUi> GetDefaultPaymentProfileType(Int32 userId)
        {
            return await GetDefaultPaymentProfileType(userId, null, null);
        }

        public async Task<PaymentProfileTypeUi> GetDefaultPaymentProfileType(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PaymentProfileTypeUi>("Ecommerce/Ecommerce/GetDefaultPaymentProfileType", userId, cancellationToken, timeout);
        }

        public async Task<PaymentProfileModel> GetCustomerPaymentProfile(Int32 userId, Int32 recordId)
        {
            return await GetCustomerPaymentProfile(userId, recordId, null, null);
        }

        public async Task<PaymentProfileModel> GetCustomerPaymentProfile(Int32 userId, Int32 recordId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PaymentProfileModel>("Ecommerce/Ecommerce/GetCustomerPaymentProfile", new { userId, recordId }, cancellationToken, timeout);
        }

        public async Task<PaymentProfileTypeUi[]> GetPaymentProfileTypes(Int32 userId)
        {
            return await GetPaymentProfileTypes(userId, null, null);
        }

        public async Task<PaymentProfileTypeUi[]> GetPaymentProfileTypes(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PaymentProfileTypeUi[]>("Ecommerce/Ecommerce/GetPaymentProfileTypes", userId, cancellationToken, timeout);
        }

        public async Task CreateCustomerPaymentProfile(Int32 userId, PaymentProfileModel paymentProfile, String attachedCustomerProfileId)
        {
           await CreateCustomerPaymentProfile(userId, paymentProfile, attachedCustomerProfileId, null, null);
        }

        /// <summary>
        /// attachedCustomerProfileId is a String posted together with the profile and user id. The
        /// proxy passes null or empty values through unchanged.
        /// </summary>
        public async Task CreateCustomerPaymentProfile(Int32 userId, PaymentProfileModel paymentProfile, String attachedCustomerProfileId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/CreateCustomerPaymentProfile", new { userId, paymentProfile, attachedCustomerProfileId }, cancellationToken, timeout);
        }

        public async Task UpdateCustomerPaymentProfile(Int32 userId, PaymentProfileModel paymentProfile)
        {
           await UpdateCustomerPaymentProfile(userId, paymentProfile, null, null);
        }

        public async Task UpdateCustomerPaymentProfile(Int32 userId, PaymentProfileModel paymentProfile, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/UpdateCustomerPaymentProfile", new { userId, paymentProfile }, cancellationToken, timeout);
        }

        public async Task ProcessPaymentProfilePayment(PaymentModel model)
        {
           await ProcessPaymentProfilePayment(model, null, null);
        }

        /// <summary>
        /// ProcessPaymentProfilePayment and ProcessPaymentProfileOfflinePayment post different
        /// model types to different routes. Neither returns a value, so a caller can read
        /// GetPaymentProfileBalance afterwards to see the effect.
        /// </summary>
        public async Task ProcessPaymentProfilePayment(PaymentModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/ProcessPaymentProfilePayment", model, cancellationToken, timeout);
        }

        public async Task ProcessPaymentProfileOfflinePayment(OfflinePaymentModel model)
        {
           await ProcessPaymentProfileOfflinePayment(model, null, null);
        }

        public async Task ProcessPaymentProfileOfflinePayment(OfflinePaymentModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/ProcessPaymentProfileOfflinePayment", model, cancellationToken, timeout);
        }

        public async Task<Decimal> GetPaymentProfileBalance(Int32 userId, Int32 paymentProfileId)
        {
            return await GetPaymentProfileBalance(userId, paymentProfileId, null, null);
        }

        public async Task<Decimal> GetPaymentProfileBalance(Int32 userId, Int32 paymentProfileId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Decimal>("Ecommerce/Ecommerce/GetPaymentProfileBalance", new { userId, paymentProfileId }, cancellationToken, timeout);
        }

        public async Task AdjustPaymentProfileBalance(AdjustmentModel model)
        {
           await AdjustPaymentProfileBalance(model, null, null);
        }

        /// <summary>
        /// AdjustPaymentProfileBalance and AdjustSubscriptionBalance both take an AdjustmentModel.
        /// The route alone decides whether a profile balance or a subscription balance is changed.
        /// </summary>
        public async Task AdjustPaymentProfileBalance(AdjustmentModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/AdjustPaymentProfileBalance", model, cancellationToken, timeout);
        }

        public async Task<Decimal> GetSubscriptionBalance(Int32 userId, Int32 id)
        {
            return await GetSubscriptionBalance(userId, id, null, null);
        }

        public async Task<Decimal> GetSubscriptionBalance(Int32 userId, Int32 id, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Decimal>("Ecommerce/Ecommerce/GetSubscriptionBalance", new { userId, id }, cancellationToken, timeout);
        }

        public async Task<Decimal> GetSubscriptionRevenue(Int32 userId, Int32 id, Boolean whole)
        {
            return await GetSubscriptionRevenue(userId, id, whole, null, null);
        }

        /// <summary>
        /// whole is a Boolean posted with userId and id. For example, GetSubscriptionRevenue(2, 9,
        /// true) sends userId = 2, id = 9 and whole = true, and the Decimal reply is returned as
        /// is.
        /// </summary>
        public async Task<Decimal> GetSubscriptionRevenue(Int32 userId, Int32 id, Boolean whole, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Decimal>("Ecommerce/Ecommerce/GetSubscriptionRevenue", new { userId, id, whole }, cancellationToken, timeout);
        }

        public async Task<ProductOverridenPriceUi> GetOverriddenPrice(Int32 userId, Int32 subscriptionId)
        {
            return await GetOverriddenPrice(userId, subscriptionId, null, null);
        }

        public async Task<ProductOverridenPriceUi> GetOverriddenPrice(Int32 userId, Int32 subscriptionId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ProductOverridenPriceUi>("Ecommerce/Ecommerce/GetOverriddenPrice", new { userId, subscriptionId }, cancellationToken, timeout);
        }

        public async Task<Boolean> AllowChangeQuantity(Int32 userId, Int32 subscriptionId)
        {
            return await AllowChangeQuantity(userId, subscriptionId, null, null);
        }

        /// <summary>
        /// Reports whether the quantity may change. UpdateEcSubscription does not call this, so the
        /// caller must check it before posting a new quantity.
        /// </summary>
        public async Task<Boolean> AllowChangeQuantity(Int32 userId, Int32 subscriptionId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Ecommerce/Ecommerce/AllowChangeQuantity", new { userId, subscriptionId }, cancellationToken, timeout);
        }

        public async Task SetOverriddenPriceValue(Int32 userId, Int32 subscriptionId, Decimal? price, ProductPriceValueTypeUi productPriceValueType)
        {
           await SetOverriddenPriceValue(userId, subscriptionId, price, productPriceValueType, null, null);
        }

        /// <summary>
        /// price is a nullable Decimal, so SetOverriddenPriceValue(u, s, null, type) posts price =
        /// null together with the value type. The proxy does not reject a null or negative price.
        /// </summary>
        public async Task SetOverriddenPriceValue(Int32 userId, Int32 subscriptionId, Decimal? price, ProductPriceValueTypeUi productPriceValueType, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/SetOverriddenPriceValue", new { userId, subscriptionId, price, productPriceValueType }, cancellationToken, timeout);
        }

        public async Task<SubscriptionBillingAddressUi> GetEcSubscriptionBillingAddress(Int32 userId, Int32 subscriptionId)
        {
            return await GetEcSubscriptionBillingAddress(userId, subscriptionId, null, null);
        }

        public async Task<SubscriptionBillingAddressUi> GetEcSubscriptionBillingAddress(Int32 userId, Int32 subscriptionId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<SubscriptionBillingAddressUi>("Ecommerce/Ecommerce/GetEcSubscriptionBillingAddress", new { userId, subscriptionId }, cancellationToken, timeout);
        }

        public async Task<SubscriptionBillingAddressUi> VerifyTaxJarAddress(Int32 userId, SubscriptionBillingAddressUi address)
        {
            return await VerifyTaxJarAddress(userId, address, null, null);
        }

        /// <summary>
        /// Returns a SubscriptionBillingAddressUi through PostNullable&lt;T&gt; rather than echoing
        /// the argument. Callers that want the server's version of the address should use the
        /// returned object, not the one they passed in.
        /// </summary>
        public async Task<SubscriptionBillingAddressUi> VerifyTaxJarAddress(Int32 userId, SubscriptionBillingAddressUi address, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<SubscriptionBillingAddressUi>("Ecommerce/Ecommerce/VerifyTaxJarAddress", new { userId, address }, cancellationToken, timeout);
        }

        public async Task CreateEcSubscriptionBillingAddress(SubscriptionBillingAddressUi address)
        {
           await CreateEcSubscriptionBillingAddress(address, null, null);
        }

        /// <summary>
        /// Create and update post the billing address unwrapped, with no separate user id. Any
        /// owner information therefore travels inside the SubscriptionBillingAddressUi itself.
        /// </summary>
        public async Task CreateEcSubscriptionBillingAddress(SubscriptionBillingAddressUi address, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/CreateEcSubscriptionBillingAddress", address, cancellationToken, timeout);
        }

        public async Task UpdateEcSubscriptionBillingAddress(SubscriptionBillingAddressUi address)
        {
           await UpdateEcSubscriptionBillingAddress(address, null, null);
        }

        public async Task UpdateEcSubscriptionBillingAddress(SubscriptionBillingAddressUi address, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/UpdateEcSubscriptionBillingAddress", address, cancellationToken, timeout);
        }

        public async Task ProcessEcSubscriptionRefund(RefundModel model)
        {
           await ProcessEcSubscriptionRefund(model, null, null);
        }

        /// <summary>
        /// The RefundModel is posted whole and nothing is returned. A caller checks the outcome
        /// with GetSubscriptionBalance or the transaction list.
        /// </summary>
        public async Task ProcessEcSubscriptionRefund(RefundModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/ProcessEcSubscriptionRefund", model, cancellationToken, timeout);
        }

        public async Task<Boolean> IsSameBillingDates(Int32 userId)
        {
            return await IsSameBillingDates(userId, null, null);
        }

        public async Task<Boolean> IsSameBillingDates(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Ecommerce/Ecommerce/IsSameBillingDates", userId, cancellationToken, timeout);
        }

        public async Task<Decimal> GetReactivationSurcharge(ReactivateModel model)
        {
            return await GetReactivationSurcharge(model, null, null);
        }

        /// <summary>
        /// GetReactivationSurcharge and ReactivateEcSubscription take the same ReactivateModel, so
        /// the object used to quote the surcharge can be posted unchanged to reactivate. The proxy
        /// does not require the quote to be fetched first.
        /// </summary>
        public async Task<Decimal> GetReactivationSurcharge(ReactivateModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Decimal>("Ecommerce/Ecommerce/GetReactivationSurcharge", model, cancellationToken, timeout);
        }

        public async Task ReactivateEcSubscription(ReactivateModel model)
        {
           await ReactivateEcSubscription(model, null, null);
        }

        public async Task ReactivateEcSubscription(ReactivateModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/ReactivateEcSubscription", model, cancellationToken, timeout);
        }

        public async Task AdjustSubscriptionBalance(AdjustmentModel model)
        {
           await AdjustSubscriptionBalance(model, null, null);
        }

        public async Task AdjustSubscriptionBalance(AdjustmentModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/AdjustSubscriptionBalance", model, cancellationToken, timeout);
        }

        public async Task WriteOffBalance(Int32 userId, String comment)
        {
           await WriteOffBalance(userId, comment, null, null);
        }

        /// <summary>
        /// The comment string is posted together with userId. No subscription id or payment profile
        /// id is part of the body.
        /// </summary>
        public async Task WriteOffBalance(Int32 userId, String comment, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/WriteOffBalance", new { userId, comment }, cancellationToken, timeout);
        }

        public async Task<AzureBillingStartDateUi[]> GetAzureBillingStartDates(Int32 userId, Int32 packageId)
        {
            return await GetAzureBillingStartDates(userId, packageId, null, null);
        }

        /// <summary>
        /// Reads the Azure billing start dates for one user and package. SetAzureBillingStartDate
        /// writes one back using its own AzureBillingStartDateModel rather than an element of this
        /// array, so the caller builds that model separately.
        /// </summary>
        public async Task<AzureBillingStartDateUi[]> GetAzureBillingStartDates(Int32 userId, Int32 packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AzureBillingStartDateUi[]>("Ecommerce/Ecommerce/GetAzureBillingStartDates", new { userId, packageId }, cancellationToken, timeout);
        }

        public async Task SetAzureBillingStartDate(AzureBillingStartDateModel model)
        {
           await SetAzureBillingStartDate(model, null, null);
        }

        public async Task SetAzureBillingStartDate(AzureBillingStartDateModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/SetAzureBillingStartDate", model, cancellationToken, timeout);
        }

        public async Task<InvoiceRow[]> GetSubscriptionNotPaidInvoices(Int32 userId, Int32 recordId)
        {
            return await GetSubscriptionNotPaidInvoices(userId, recordId, null, null);
        }

        /// <summary>
        /// Returns the unpaid invoices of one subscription as InvoiceRow[], the same row type that
        /// GetPastDueInvoices returns.
        /// </summary>
        public async Task<InvoiceRow[]> GetSubscriptionNotPaidInvoices(Int32 userId, Int32 recordId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<InvoiceRow[]>("Ecommerce/Ecommerce/GetSubscriptionNotPaidInvoices", new { userId, recordId }, cancellationToken, timeout);
        }

        public async Task ProcessEcSubscriptionOfflinePayment(SubscriptionOfflinePaymentModel model)
        {
           await ProcessEcSubscriptionOfflinePayment(model, null, null);
        }

        /// <summary>
        /// An offline payment against a subscription uses its own SubscriptionOfflinePaymentModel,
        /// distinct from the OfflinePaymentModel used for payment profiles. The two routes cannot
        /// take each other's models.
        /// </summary>
        public async Task ProcessEcSubscriptionOfflinePayment(SubscriptionOfflinePaymentModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
           await Post("Ecommerce/Ecommerce/ProcessEcSubscriptionOfflinePayment", model, cancellationToken, timeout);
        }

        public async Task<Boolean> IsCreditManagementAvailable()
        {
            return await IsCreditManagementAvailable(null, null);
        }

        /// <summary>
        /// Posts an empty object and reads a Boolean, the same shape as IsTaxJarEnabled.
        /// </summary>
        public async Task<Boolean> IsCreditManagementAvailable(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Ecommerce/Ecommerce/IsCreditManagementAvailable", new { }, cancellationToken, timeout);
        }

        public async Task<BalanceReportItemUi[]> GetBalanceReport()
        {
            return await GetBalanceReport(null, null);
        }

        /// <summary>
        /// Posts an empty object and takes no user id, so the scope of the returned report is set
        /// entirely by the server.
        /// </summary>
        public async Task<BalanceReportItemUi[]> GetBalanceReport(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<BalanceReportItemUi[]>("Ecommerce/Ecommerce/GetBalanceReport", new { }, cancellationToken, timeout);
        }

        public async Task<InvoiceRow[]> GetPastDueInvoices(Int32 userId, Int32 daysPastDue)
        {
            return await GetPastDueInvoices(userId, daysPastDue, null, null);
        }

        /// <summary>
        /// daysPastDue is a plain Int32 posted with userId. For example, GetPastDueInvoices(8, 30)
        /// sends userId = 8 and daysPastDue = 30, and zero or negative values pass through
        /// unchecked.
        /// </summary>
        public async Task<InvoiceRow[]> GetPastDueInvoices(Int32 userId, Int32 daysPastDue, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<InvoiceRow[]>("Ecommerce/Ecommerce/GetPastDueInvoices", new { userId, daysPastDue }, cancellationToken, timeout);
        }

        public async Task<Boolean> IsECommerceEnabled(Int32 userId)
        {
            return await IsECommerceEnabled(userId, null, null);
        }

        /// <summary>
        /// Takes a user id, unlike IsEcommerceSubscriptionsAvailable below, which posts an empty
        /// object. The two availability answers therefore come from different inputs.
        /// </summary>
        public async Task<Boolean> IsECommerceEnabled(Int32 userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Ecommerce/Ecommerce/IsECommerceEnabled", userId, cancellationToken, timeout);
        }

        public async Task<Boolean> IsEcommerceSubscriptionsAvailable()
        {
            return await IsEcommerceSubscriptionsAvailable(null, null);
        }

        /// <summary>
        /// Like IsTaxJarEnabled and IsCreditManagementAvailable, carries no user id, so its answer
        /// cannot depend on any user id sent from the client.
        /// </summary>
        public async Task<Boolean> IsEcommerceSubscriptionsAvailable(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Ecommerce/Ecommerce/IsEcommerceSubscriptionsAvailable", new { }, cancellationToken, timeout);
        }
    }
}
