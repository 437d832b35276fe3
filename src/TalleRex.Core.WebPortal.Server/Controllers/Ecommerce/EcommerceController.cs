/*
 * Serves the portal's e-commerce features as ASP.NET Core web API actions: files, customer
 * profiles, products and categories, invoice terms, TaxJar nexus addresses, subscriptions, payment
 * profiles, balances and transactions. Nearly every action hands its parameters to one call on
 * Proxies.Ecommerce or Proxies.Users, awaits it, and turns the result into a UI DTO with a
 * WebMapper conversion. The controller keeps no per-request state of its own. The private helpers
 * VerifyTaxJarSettings and NormalizePaymentProfileId are shared by several actions. Only the two
 * permission checks near the end use the injected PeerRoleService.
 */
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using TalleRex.EnterpriseServer.Base.Users;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Base;
using TalleRex.Base.Access;

namespace TalleRex.Core.WebPortal.Server.Controllers.Ecommerce
{
    /// <summary>
    /// Because of [ApiController] and the route template, each action is reached at
    /// api/Ecommerce/Ecommerce/{ActionName}, with the [controller] token taken from the class name
    /// minus its "Controller" suffix. Simple parameters such as int, bool and string are bound from
    /// the route or query string. Complex DTO parameters such as AddressUi or PaymentProfileModel
    /// are read from the request body. Invalid model state is answered with a 400 before the action
    /// runs.
    /// </summary>
    [ApiController]
    [Route("api/Ecommerce/[controller]/[action]")]
    public class EcommerceController : ControllerBaseExt, IEcommerceController
    {
        /// <summary>
        /// Used only by IsCreditManagementAvailable and IsEcommerceSubscriptionsAvailable to look
        /// up the signed-in user's access to a permission.
        /// </summary>
        private readonly PeerRoleService _peerRoleService;

        /// <summary>
        /// The proxy provider and authorized-user provider go to the base class, which supplies the
        /// Proxies and AuthorizedUser members the actions use. Only the role service is kept here.
        /// </summary>
        public EcommerceController(IProxyProvider proxyProvider,
            AuthorizedUserProvider authorizedUser,
            PeerRoleService peerRoleService) : base(proxyProvider, authorizedUser)
        {
            _peerRoleService = peerRoleService;
        }

        /// <summary>
        /// Converts the UI file description with ToBrilalinFileInfo and returns the integer id that
        /// the proxy call gives back.
        /// </summary>
        [HttpPost]
        public async Task<int> AddFile(FileInfoUi file)
        {
            var fileId = await Proxies.Ecommerce.AddFileAsync(file.ToBrilalinFileInfo());
            return fileId;
        }

        /// <summary>
        /// The proxy result goes straight into ToFileInfoUi with no null check, so how an unknown
        /// fileId comes out depends on that mapper.
        /// </summary>
        [HttpPost]
        public async Task<FileInfoUi> GetFile(int fileId)
        {
            var brilalinFile = await Proxies.Ecommerce.GetFileAsync(fileId);
            return brilalinFile.ToFileInfoUi();
        }

        /// <summary>
        /// Asks the proxy whether userId owns e-commerce and passes the answer through unchanged.
        /// </summary>
        [HttpPost]
        public async Task<bool> IsEcommerceOwner(int userId)
        {
            var userIsOwner = await Proxies.Ecommerce.IsEcommerceOwnerAsync(userId);

            return userIsOwner;
        }

        [HttpPost]
        public async Task<bool> IsEcommerceCustomer(int userId)
        {
            var userIsCustomer = await Proxies.Ecommerce.IsEcommerceCustomerAsync(userId);

            return userIsCustomer;
        }

        /// <summary>
        /// When useExistingTransactionKey is true, the typed key is ignored and the settings stored
        /// for userId are checked. Otherwise the typed login and key are checked, with a null key
        /// sent as an empty string. The environment is upper-cased with the invariant culture on
        /// both branches, so "sandbox" is sent as "SANDBOX". A null environment throws before any
        /// proxy call.
        /// </summary>
        [HttpPost]
        public async Task<bool> VerifyAuthorizeSettings(int userId,
            string apiLoginId,
            string apiTransactionKey,
            bool useExistingTransactionKey,
            string environment)
        {
            var settingsExist = useExistingTransactionKey
                ? await Proxies.Ecommerce.VerifyStoredSettingsAsync(userId, apiLoginId, environment.ToUpperInvariant())
                : await Proxies.Ecommerce.VerifySettingsAsync(apiLoginId, apiTransactionKey ?? string.Empty, environment.ToUpperInvariant());

            return settingsExist;
        }

        [HttpPost]
        public async Task<bool> VerifyWellsFargoSettings(
            int userId,
            string companyId,
            string consumerKey,
            string consumerSecret,
            bool useExistingConsumerSecret,
            string certificateThumbprint,
            string environment)
        {
            // When the stored secret is reused, ConsumerSecret is blanked, so the typed secret is
            // never sent. The stored-secret call then identifies the account through userId.
            var wellsFargoCredentials = new WellsFargoCredentials
            {
                CertificateThumbprint = certificateThumbprint,
                CompanyId = companyId,
                ConsumerKey = consumerKey,
                ConsumerSecret = useExistingConsumerSecret ? string.Empty : consumerSecret
            };
            // Parsing ignores case, so any casing of a member name is accepted. A name that
            // matches no member, or a null string, throws before the credentials are used.
            var wellsFargoEnvironment = Enum.Parse<WellsFargoEnvironment>(environment, true);
            var wellFargoResultObject = useExistingConsumerSecret
                ? await Proxies.Ecommerce.HelloWellsFargoWithStoredSecretAsync(userId, wellsFargoCredentials, wellsFargoEnvironment)
                : await Proxies.Ecommerce.HelloWellsFargoAsync(wellsFargoCredentials, wellsFargoEnvironment);

            // Only the success flag of the Wells Fargo result reaches the client. Any other data
            // in that result is dropped here.
            return wellFargoResultObject.IsSuccess;
        }

        /// <summary>
        /// Maps the address to a TaxJar address and defers to the private overload. Note that the
        /// overload takes the useExisting flag before the token, which is the reverse of this
        /// action's parameter order.
        /// </summary>
        [HttpPost]
        public async Task<bool> VerifyTaxJarSettings(int userId,
            string apiToken,
            bool useExistingApiToken,
            AddressUi address)
        {
            var taxJarAddress = address.ToTaxJarAddress();
            var settingsExist = await VerifyTaxJarSettings(userId, useExistingApiToken, apiToken, taxJarAddress);
            return settingsExist;
        }

        /// <summary>
        /// A null answer from the proxy becomes an empty array, so the client always receives an
        /// array.
        /// </summary>
        [HttpPost]
        public async Task<IdentityAddressUi[]> GetNexusAddresses()
        {
            var addresses = await Proxies.Ecommerce.GetEcNexusAddressesAsync();
            return addresses == null
                ? Array.Empty<IdentityAddressUi>()
                : addresses.ToArray(WebMapper.ToIdentityAddressUi);
        }

        /// <summary>
        /// Verification runs first. The nexus address is created only when the token and address
        /// pass; otherwise a localized ApiException is thrown and nothing is created.
        /// </summary>
        [HttpPost]
        public async Task AddNexusAddresses(int userId,
            string apiToken,
            bool useExistingApiToken,
            AddressUi address)
        {
            var tjAddress = address.ToTaxJarAddress();
            var settingsExist = await VerifyTaxJarSettings(userId, useExistingApiToken, apiToken, tjAddress);
            if (!settingsExist)
            {
                throw new ApiException(this.Localize("Error.TAXJAR_ADDRESS_INVALID"));
            }

            await Proxies.Ecommerce.CreateEcNexusAddressAsync(tjAddress);
        }

        /// <summary>
        /// Follows the same verify-then-write order as AddNexusAddresses, but takes an
        /// IdentityAddressUi so the existing nexus record can be matched for the update.
        /// </summary>
        [HttpPost]
        public async Task UpdateNexusAddresses(int userId,
            string apiToken,
            bool useExistingApiToken,
            IdentityAddressUi address)
        {
            var tjAddress = address.ToTaxJarAddress();
            var settingsExist = await VerifyTaxJarSettings(userId, useExistingApiToken, apiToken, tjAddress);
            if (!settingsExist)
            {
                throw new ApiException(this.Localize("Error.TAXJAR_ADDRESS_INVALID"));
            }

            await Proxies.Ecommerce.UpdateEcNexusAddressAsync(tjAddress);
        }
        /// <summary>
        /// This helper is shared by the public VerifyTaxJarSettings, AddNexusAddresses and
        /// UpdateNexusAddresses. With useExisting set, the token stored for userId is used and the
        /// typed one is ignored. Otherwise the typed token is used, with null sent as an empty
        /// string. The proxy task is returned without awaiting, so the caller's await receives the
        /// result or the exception.
        /// </summary>
        private Task<bool> VerifyTaxJarSettings(int userId, bool useExisting, string typed, TaxJarAddress address)
        {
            return useExisting
                ? Proxies.Ecommerce.VerifyStoredTaxJarSettingsAsync(userId, address)
                : Proxies.Ecommerce.VerifyTaxJarSettingsAsync(typed ?? string.Empty, address);
        }

        /// <summary>
        /// Returns the proxy task directly. Its completion or failure is what the request waits on.
        /// </summary>
        [HttpPost]
        public Task DeleteNexusAddresses(int nexusId)
        {
            return Proxies.Ecommerce.DeleteEcNexusAddressAsync(nexusId);
        }

        /// <summary>
        /// Passes through the proxy's decision on whether this user's customer profile may be
        /// edited.
        /// </summary>
        [HttpPost]
        public async Task<bool> AllowUpdateCustomerProfile(int userId)
        {
            var updateCustomerProfileAllowed = await Proxies.Ecommerce.AllowUpdateCustomerProfileAsync(userId);

            return updateCustomerProfileAllowed;
        }

        [HttpPost]
        public async Task<CustomerProfileUi> GetCustomerProfile(int userId)
        {
            var customerProfile = await Proxies.Ecommerce.GetCustomerProfileAsync(userId);

            // A user with no profile gets none (the edit-details page then hides its e-commerce panel).
            return customerProfile?.ToCustomerProfileUi()!;
        }

        /// <summary>
        /// Performs a read-modify-write. The whole profile is fetched, only Email is replaced, and
        /// the full object is written back, so every other field is sent back as it was read.
        /// Unlike GetCustomerProfile there is no null check, so a user with no profile makes this
        /// throw before anything is written.
        /// </summary>
        [HttpPost]
        public async Task UpdateEmailForCustomerProfile(string email, int userId)
        {
            var customerProfile = await Proxies.Ecommerce.GetCustomerProfileAsync(userId);
            customerProfile.Email = email;
            await Proxies.Ecommerce.UpdateCustomerProfileAsync(customerProfile);
        }

        /// <summary>
        /// Maps the product for the given plan id into the edit model. No null handling is done
        /// here.
        /// </summary>
        [HttpPost]
        public async Task<ProductEditModel> GetEcProduct(int planId)
        {
            var product = await Proxies.Ecommerce.GetEcProductAsync(planId);

            return product.ToProductEditModel();
        }

        /// <summary>
        /// Returns the same categories that GetEcProductCategories and GetEcProductCategoryTree
        /// fetch, mapped to the lighter drop-down shape.
        /// </summary>
        [HttpPost]
        public async Task<ProductCategoryDropDownModel[]> GetProductCategoriesForDropDown(int userId)
        {
            var categories = await Proxies.Ecommerce.GetEcProductCategoriesAsync(userId);

            return categories.ToArray(WebMapper.ToProductCategoryDropDownModel);
        }

        [HttpPost]
        public async Task<bool> IsTaxJarEnabled()
        {
            var categories = await Proxies.Ecommerce.IsTaxJarEnabledAsync();

            return categories;
        }

        [HttpPost]
        public async Task<TaxJarCategoryUi[]> GetTaxJarCategories(int userId)
        {
            var categories = await Proxies.Ecommerce.GetTaxJarCategoriesAsync(userId);

            return categories.ToArray(WebMapper.ToTaxJarCategoryUi);
        }

        /// <summary>
        /// Looks up the user first. When UserInfoHelper.IsReseller accepts the user, the admin
        /// product list is used; otherwise the customer list is used. Both calls receive the same
        /// isAddon and marketplace filter, and a null filter is passed on as null.
        /// </summary>
        [HttpPost]
        public async Task<ProductEditModel[]> GetCustomerProducts(int userId, bool isAddon, bool? visibleInMarketPlace = null)
        {
            var user = await Proxies.Users.GetUserByIdAsync(userId);

            var products = UserInfoHelper.IsReseller(user)
                ? await Proxies.Ecommerce.GetAdminProductsAsync(userId, isAddon, visibleInMarketPlace)
                : await Proxies.Ecommerce.GetCustomerProductsAsync(userId, isAddon, visibleInMarketPlace);

            return products.ToArray(WebMapper.ToProductEditModel);
        }

        /// <summary>
        /// Gives the full edit models, while GetAdminProductsDropDown calls the same proxy method
        /// and maps only to drop-down items.
        /// </summary>
        [HttpPost]
        public async Task<ProductEditModel[]> GetAdminProducts(int userId, bool isAddon, bool? visibleInMarketPlace = null)
        {
            var products = await Proxies.Ecommerce.GetAdminProductsAsync(userId, isAddon, visibleInMarketPlace);

            return products.ToArray(WebMapper.ToProductEditModel);
        }

        [HttpPost]
        public async Task<ProductDropDownModel[]> GetAdminProductsDropDown(int userId, bool isAddon, bool? visibleInMarketPlace = null)
        {
            var products = await Proxies.Ecommerce.GetAdminProductsAsync(userId, isAddon, visibleInMarketPlace);

            return products.ToArray(WebMapper.ToProductDropDownModel);
        }

        [HttpPost]
        public async Task<ProductPriceEditModel> GetProductPrice(int priceId)
        {
            var productPrice = await Proxies.Ecommerce.GetProductPriceAsync(priceId);

            return productPrice.ToProductPriceEditModel();
        }

        /// <summary>
        /// When includeArchivedPrices is set, archived prices are returned along with current ones,
        /// as the proxy decides.
        /// </summary>
        [HttpPost]
        public async Task<ProductPriceEditModel[]> GetProductPrices(int planId, bool includeArchivedPrices)
        {
            var prices = await Proxies.Ecommerce.GetProductPricesAsync(planId, includeArchivedPrices);

            return prices.ToArray(WebMapper.ToProductPriceEditModel);
        }

        /// <summary>
        /// Maps the invoice term assigned to this user. The available terms come from
        /// GetEcInvoiceTerms.
        /// </summary>
        [HttpPost]
        public async Task<InvoiceTermUi> GetEcUserInvoiceTerm(int userId)
        {
            var invoiceTerm = await Proxies.Ecommerce.GetEcUserInvoiceTermAsync(userId);

            return invoiceTerm.ToInvoiceTermUi();
        }

        [HttpPost]
        public async Task<InvoiceTermUi[]> GetEcInvoiceTerms()
        {
            var invoiceTerms = await Proxies.Ecommerce.GetEcInvoiceTermsAsync();

            return invoiceTerms.ToArray(WebMapper.ToInvoiceTermUi);
        }

        /// <summary>
        /// A termId of 0 means no term was picked. It is rejected with an ApiException before the
        /// proxy is called, while every other value, negative ones included, is passed on.
        /// </summary>
        [HttpPost]
        public Task SetEcDefaultInvoiceTerm(int termId)
        {
            if (termId == 0)
            {
                throw new ApiException("Default term not selected");
            }
            return Proxies.Ecommerce.SetEcDefaultInvoiceTermAsync(termId);
        }

        [HttpPost]
        public Task DeleteEcInvoiceTerm(int termId)
        {
            return Proxies.Ecommerce.DeleteEcInvoiceTermAsync(termId);
        }

        /// <summary>
        /// Copies id, days and name into the backend term. The name is trimmed, so "  Net 30 " is
        /// stored as "Net 30". A null TermName throws before the proxy call.
        /// </summary>
        [HttpPost]
        public Task UpdateInvoiceTerm(InvoiceTermUi term)
        {
            var ecTerm = new InvoiceTerm
            {
                TermId = term.TermId,
                TermDays = term.TermDays,
                TermName = term.TermName.Trim()
            };

            return Proxies.Ecommerce.UpdateEcInvoiceTermAsync(ecTerm);
        }

        /// <summary>
        /// Builds a new term without TermId, so the id keeps its default value. The name is trimmed
        /// in the same way as in UpdateInvoiceTerm.
        /// </summary>
        [HttpPost]
        public Task AddInvoiceTerm(InvoiceTermUi term)
        {
            var ecTerm = new InvoiceTerm
            {
                TermDays = term.TermDays,
                TermName = term.TermName.Trim()
            };

            return Proxies.Ecommerce.CreateEcInvoiceTermAsync(ecTerm);
        }

        [HttpPost]
        public async Task<ProductCategoryTree[]> GetEcProductCategoryTree(int userId)
        {
            var data = await Proxies.Ecommerce.GetEcProductCategoriesAsync(userId);

            // Builds the tree in one pass over the list fetched once. Children are found by
            // matching ParentId, and every node starts expanded. A parent chain that loops back on
            // itself would recurse without end. The "&nbsp;" markers are removed from names for
            // display.
            ProductCategoryTree ToCategoryTree(ProductCategory category) => new ProductCategoryTree
            {
                Id = category.Id,
                Name = category.Name.Replace("&nbsp;", string.Empty, StringComparison.InvariantCulture),
                IsExpanded = true,
                Children = data.Where(child => child.ParentId == category.Id)
                    .Select(ToCategoryTree)
                    .ToArray()
            };

            // Only categories without a ParentId start a tree. Example: A(1, no parent), B(2,
            // parent 1), C(3, parent 2) and D(4, parent 99) give the single root A, with B under A
            // and C under B. D is dropped, because no node has id 99 and D itself has a parent.
            // Each node scans the whole list for its children.
            return data
                .Where(node => !node.ParentId.HasValue)
                .Select(ToCategoryTree)
                .ToArray();
        }

        [HttpPost]
        public Task DeleteEcProductCategory(int categoryId)
        {
            return Proxies.Ecommerce.DeleteEcProductCategoryAsync(categoryId);
        }

        /// <summary>
        /// Maps the category with WebMapper.ToProductCategoryUi, which is also the converter
        /// GetEcProductCategories uses for its list.
        /// </summary>
        [HttpPost]
        public async Task<ProductCategoryUi> GetEcProductCategory(int categoryId)
        {
            var category = await Proxies.Ecommerce.GetEcProductCategoryAsync(categoryId);
            return WebMapper.ToProductCategoryUi(category);
        }

        /// <summary>
        /// UpdateEcProductCategory and CreateEcProductCategory map through the same
        /// WebMapper.ToProductCategory. The two differ only in which proxy call receives the
        /// result.
        /// </summary>
        [HttpPost]
        public Task UpdateEcProductCategory(ProductCategoryUi category)
        {
            var esCategory = WebMapper.ToProductCategory(category);
            return Proxies.Ecommerce.UpdateEcProductCategoryAsync(esCategory);
        }

        [HttpPost]
        public Task CreateEcProductCategory(ProductCategoryUi category)
        {
            var esCategory = WebMapper.ToProductCategory(category);

            return Proxies.Ecommerce.CreateEcProductCategoryAsync(esCategory);
        }

        [HttpPost]
        public async Task<SubscriptionUi[]> GetEcSubscriptionsByUserId(int userId)
        {
            var subscriptions = await Proxies.Ecommerce.GetEcSubscriptionsByUserIdAsync(userId);

            return subscriptions.ToArray(WebMapper.ToSubscriptionUi);
        }

        /// <summary>
        /// Returns the decimal balance exactly as the proxy computes it, with no rounding here.
        /// </summary>
        [HttpPost]
        public async Task<decimal> GetCurrentBalanceForUser(int userId)
        {
            var userBalance = await Proxies.Ecommerce.GetCurrentBalanceForUserAsync(userId);

            return userBalance;
        }

        /// <summary>
        /// The proxy answers with a DataTable. CreateDataReader reads its rows in order, and
        /// ToSubscriptionRowList turns each row into a SubscriptionRow. A null parentId is passed
        /// on unchanged.
        /// </summary>
        [HttpPost]
        public async Task<SubscriptionRow[]> GetSubscriptionsDataSource(int userId, int? parentId, bool isCancelled)
        {
            var dataTable = await Proxies.Ecommerce.GetSubscriptionsDataSourceAsync(userId, parentId, isCancelled);
            return dataTable.CreateDataReader()
                .ToSubscriptionRowList()
                .ToArray();
        }

        [HttpPost]
        public async Task<SubscriptionsBriefInfoUi> GetSubscriptionsBriefInfo(int userId)
        {
            var subscriptionsBriefInfo = await Proxies.Ecommerce.GetSubscriptionsBriefInfoAsync(userId);
            return subscriptionsBriefInfo.ToSubscriptionsBriefInfoUi();
        }

        [HttpPost]
        public async Task<PaymentProfileRow[]> GetCustomerPaymentProfiles(int userId)
        {
            var paymentProfiles = await Proxies.Ecommerce.GetCustomerPaymentProfilesAsync(userId);

            return paymentProfiles.ToArray(WebMapper.ToPaymentProfileRow);
        }

        [HttpPost]
        public async Task DeleteCustomerPaymentProfile(int userId, int id)
        {
            await Proxies.Ecommerce.DeleteCustomerPaymentProfileAsync(userId, id);
        }

        /// <summary>
        /// The page index is zero-based. The offset is PageSize times PageIndex, so PageSize 25
        /// with PageIndex 2 skips 50 rows and takes 25. The open-invoices flag is true only for the
        /// OpenInvoices filter value.
        /// </summary>
        [HttpPost]
        public async Task<TablePagedDataUi<TransactionRow>> GetTransactionsDataSource(TransactionsFilter filter)
        {
            ArgumentNullException.ThrowIfNull(filter, nameof(filter));

            var transaction = await Proxies.Ecommerce.GetTransactionsDataSourceAsync(
                filter.UserId,
                filter.SubscriptionId,
                filter.OrderBy,
                filter.PageSize * filter.PageIndex,
                filter.PageSize,
                filter.InvoiceStatusFilter.Equals(Dto.Ecommerce.Subscriptions.InvoiceStatusFilterUi.OpenInvoices));

            // The paged DataTable is read through a data reader and converted row by row into
            // TransactionRow objects.
            var info = transaction.CreateDataReader().ToTransactionRowList().ToArray();

            // Total comes from a separate count call that uses the same user, subscription and
            // open-invoices flag but no paging. It therefore reports the size of the whole
            // filtered set, which the client uses to page.
            return new TablePagedDataUi<TransactionRow>
            {
                Total = await Proxies.Ecommerce.GetTransactionsDataSourceCountAsync(filter.UserId, filter.SubscriptionId, filter.InvoiceStatusFilter.Equals(Dto.Ecommerce.Subscriptions.InvoiceStatusFilterUi.OpenInvoices)),
                Data = info.ToArray(x => x)
            };
        }

        [HttpPost]
        public async Task<TransactionDetailsUi> GetEcTransactionDetails(int userId, string recordId)
        {
            var transactionDetails = await Proxies.Ecommerce.GetEcTransactionDetailsAsync(userId, recordId);
            return transactionDetails.ToTransactionDetailsUi();
        }

        [HttpPost]
        public async Task<string> GetEcSubscriptionCaption(int userId, int recordId)
        {
            var caption = await Proxies.Ecommerce.GetEcSubscriptionCaptionAsync(userId, recordId);
            return caption;
        }

        [HttpPost]
        public async Task<SubscriptionUi> GetEcSubscription(int userId, int recordId)
        {
            var subscription = await Proxies.Ecommerce.GetEcSubscriptionAsync(userId, recordId);
            return subscription.ToSubscriptionUi();
        }

        /// <summary>
        /// The cancellation mode becomes two flags. Immediately gives (true, false),
        /// EndOfBillingPeriod gives (false, true), and any other value gives (false, false).
        /// </summary>
        [HttpPost]
        public async Task CancelEcSubscription(int userId, int recordId, SubscriptionCancellationModeUi cancellationMode)
        {
            await Proxies.Ecommerce.CancelEcSubscriptionAsync(userId, recordId, cancellationMode.Equals(SubscriptionCancellationModeUi.Immediately), cancellationMode.Equals(SubscriptionCancellationModeUi.EndOfBillingPeriod));
        }

        /// <summary>
        /// Passes through the proxy's answer on whether the subscription still has live Azure
        /// entitlements. GetLiveAzureForSubscription lists them.
        /// </summary>
        [HttpPost]
        public async Task<bool> HasActiveAzureForSubscription(int userId, int recordId)
        {
            var result = await Proxies.Ecommerce.HasActiveAzureForSubscriptionAsync(userId, recordId);
            return result;
        }

        [HttpPost]
        public async Task<LiveAzureEntitlementUi[]> GetLiveAzureForSubscription(int userId, int recordId)
        {
            var result = await Proxies.Ecommerce.GetLiveAzureForSubscriptionAsync(userId, recordId);
            return result.ToArray(WebMapper.ToLiveAzureEntitlementUi);
        }

        [HttpPost]
        public async Task<AzureBillingStartDateUi[]> GetAzureBillingStartDates(int userId, int packageId)
        {
            var items = await Proxies.Ecommerce.GetAzureBillingStartDatesAsync(userId, packageId);
            return items.ToArray(WebMapper.ToAzureBillingStartDateUi);
        }

        /// <summary>
        /// StartDate is nullable, so it is checked before .Value is read. A missing date then fails
        /// with ArgumentNullException rather than an invalid nullable access.
        /// </summary>
        [HttpPost]
        public async Task SetAzureBillingStartDate(AzureBillingStartDateModel model)
        {
            ArgumentNullException.ThrowIfNull(model, nameof(model));
            ArgumentNullException.ThrowIfNull(model.StartDate, nameof(model.StartDate));
            await Proxies.Ecommerce.SetAzureBillingStartDateAsync(
                model.UserId,
                model.OrganizationItemId,
                model.StartDate.Value,
                model.Reason);
        }

        /// <summary>
        /// Uses the same mode-to-flags mapping as CancelEcSubscription, but calls the proxy variant
        /// that also removes the Azure side.
        /// </summary>
        [HttpPost]
        public async Task CancelEcSubscriptionWithAzureRemoval(int userId, int recordId, SubscriptionCancellationModeUi cancellationMode)
        {
            await Proxies.Ecommerce.CancelEcSubscriptionWithAzureRemovalAsync(
                userId,
                recordId,
                cancellationMode.Equals(SubscriptionCancellationModeUi.Immediately),
                cancellationMode.Equals(SubscriptionCancellationModeUi.EndOfBillingPeriod));
        }

        [HttpPost]
        public async Task<ProductEditModel> GetEcProductWitArchivedPrices(int planId)
        {
            var product = await Proxies.Ecommerce.GetEcProductWitArchivedPricesAsync(planId);

            return product.ToProductEditModel();
        }

        [HttpPost]
        public async Task<PackageDetailsUi[]> GetPackagesWithoutSubscriptions(int userId, int planId)
        {
            var result = await Proxies.Ecommerce.GetPackagesWithoutSubscriptionsAsync(userId, planId);

            return result.ToArray(WebMapper.ToPackageDetailsUi);
        }

        [HttpPost]
        public async Task<PackageAddonInfoUi[]> GetPackageAddonsWithoutSubscriptions(int packageId, int planId)
        {
            var result = await Proxies.Ecommerce.GetPackageAddonsWithoutSubscriptionsAsync(packageId, planId);

            return result.ToArray(WebMapper.ToPackageAddonInfoUi);
        }

        /// <summary>
        /// The quota is passed as the string that ToStringValue produces. The plan ids are returned
        /// unchanged.
        /// </summary>
        [HttpPost]
        public async Task<int[]> GetHostingPlanIdsWithEnabledBooleanQuota(QuotaUi quota)
        {
            var planIds = await Proxies.Ecommerce.GetHostingPlanIdsWithEnabledBooleanQuotaAsync(quota.ToStringValue());
            return planIds;
        }

        /// <summary>
        /// A subscription id of null from the proxy becomes 0, so callers treat 0 as meaning no
        /// subscription for the package.
        /// </summary>
        [HttpPost]
        public async Task<int> GetEcSubscriptionIdByPackageId(int packageId)
        {
            return await Proxies.Ecommerce.GetEcSubscriptionIdByPackageIdAsync(packageId) ?? 0;
        }

        [HttpPost]
        public async Task<ProductEditModel[]> GetAddonProducts(int planId, bool includeDomains, bool? visibleInMarketPlace = null)
        {
            var products = await Proxies.Ecommerce.GetAddonProductsAsync(planId, includeDomains, visibleInMarketPlace);

            return products.ToArray(WebMapper.ToProductEditModel);
        }

        [HttpPost]
        public async Task<ProductCategoryUi[]> GetEcProductCategories(int userId)
        {
            var categories = await Proxies.Ecommerce.GetEcProductCategoriesAsync(userId);

            return categories.ToArray(WebMapper.ToProductCategoryUi);
        }

        [HttpPost]
        public async Task<bool> IsDomainProduct(int planId)
        {
            var isDomainProduct = await Proxies.Ecommerce.IsDomainProductAsync(planId);
            return isDomainProduct;
        }

        [HttpPost]
        public async Task<SubscriptionBillingAddressUi> GetSubscriptionBillingAddress(int userId)
        {
            var user = await Proxies.Users.GetUserByIdAsync(userId);

            return user.ToSubscriptionBillingAddressUi();
        }

        [HttpPost]
        public async Task<SubscriptionUi[]> GetEcSubscriptionAddons(int userId, int parentId)
        {
            var addons = await Proxies.Ecommerce.GetEcSubscriptionAddonsAsync(userId, parentId);

            return addons.ToArray(WebMapper.ToSubscriptionUi);
        }

        [HttpPost]
        public async Task<int> GetPackageAddonPrivateDomainsQuantity(int packageAddonId)
        {
            var quantity = await Proxies.Ecommerce.GetPackageAddonPrivateDomainsQuantityAsync(packageAddonId);
            return quantity;
        }

        /// <summary>
        /// Converts the UI subscription back with ToSubscription and asks the proxy for the
        /// surcharge at addonQty units.
        /// </summary>
        [HttpPost]
        public async Task<decimal> GetSubscriptionSurcharge(SubscriptionUi existingAddon, int addonQty)
        {
            var surcharge = await Proxies.Ecommerce.GetSubscriptionSurchargeAsync(existingAddon.ToSubscription(), addonQty);
            return surcharge;
        }

        /// <summary>
        /// Prices a new subscription from plan, price, optional overridden price, add-ons and the
        /// TaxJar form of the address, then maps the tax-aware result for the UI.
        /// </summary>
        [HttpPost]
        public async Task<TaxJarOrderPriceUi> GetNewSubscriptionPrice(NewSubscriptionPriceUi model)
        {
            ArgumentNullException.ThrowIfNull(model, nameof(model));

            var price = await Proxies.Ecommerce.GetNewSubscriptionPriceAsync(
                model.UserId,
                model.PlanId,
                model.PriceId,
                model.OverriddenPrice.ToProductOverriddenPrice(),
                model.Addons.ToArray(WebMapper.ToEcAddonInfo),
                model.SubscriptionId,
                model.Address.ToTaxJarAddress());

            return price.ToTaxJarOrderPriceUi();
        }

        /// <summary>
        /// Takes the same model as GetNewSubscriptionPrice but also sends NextBillingDateAt and
        /// PackageId, so the amount is worked out against a billing date and package.
        /// </summary>
        [HttpPost]
        public async Task<TaxJarOrderPriceUi> GetNewSubscriptionSurcharge(NewSubscriptionPriceUi model)
        {
            ArgumentNullException.ThrowIfNull(model, nameof(model));

            var price = await Proxies.Ecommerce.GetNewSubscriptionSurchargeAsync(
                model.UserId,
                model.PlanId,
                model.PriceId,
                model.OverriddenPrice.ToProductOverriddenPrice(),
                model.NextBillingDateAt,
                model.PackageId,
                model.Addons.ToArray(WebMapper.ToEcAddonInfo),
                model.SubscriptionId,
                model.Address.ToTaxJarAddress());

            return price.ToTaxJarOrderPriceUi();
        }

        [HttpPost]
        public async Task UpdateEcSubscription(SubscriptionUi subscription, int? quantity)
        {
            ArgumentNullException.ThrowIfNull(subscription, nameof(subscription));

            // Convert 0 to null for PaymentProfileId
            subscription.PaymentProfileId = NormalizePaymentProfileId(subscription.PaymentProfileId);

            // The DTO is changed in place before mapping, so the backend receives null instead of
            // 0 for the profile. A null quantity is passed on as null.
            await Proxies.Ecommerce.UpdateEcSubscriptionAsync(subscription.ToSubscription(), quantity);
        }

        /// <summary>
        /// Because this is a lifted comparison, null &gt; 0 is false. Null, 0 and negative ids all
        /// become null, while 5 stays 5.
        /// </summary>
        private static int? NormalizePaymentProfileId(int? paymentProfileId)
        {
            return (paymentProfileId > 0) ? paymentProfileId : null;
        }

        [HttpPost]
        public async Task NewSubscription(NewSubscriptionUi model)
        {
            ArgumentNullException.ThrowIfNull(model, nameof(model));

            // Only exactly 0 becomes null here; any other id, negative ones included, is passed on
            // as is. The payment profile id, by contrast, goes through NormalizePaymentProfileId.
            int? subscriptionId = model.SubscriptionId != 0 ? model.SubscriptionId : (int?)null;

            // Unlike the pricing actions, the address is converted to a subscription billing
            // address, not a TaxJar address, before the subscription is created.
            await Proxies.Ecommerce.NewSubscriptionAsync(
                model.UserId,
                model.PlanId,
                model.PriceId,
                model.OverriddenPrice.ToProductOverriddenPrice(),
                NormalizePaymentProfileId(model.PaymentProfileId),
                model.NextBillingDateAt,
                model.PackageId,
                model.Addons.ToArray(WebMapper.ToEcAddonInfo),
                subscriptionId,
                model.Address.ToEcSubscriptionBillingAddress());
        }

        [HttpPost]
        public async Task<CustomerProfileUi[]> GetCustomerProfilesForImport(int userId)
        {
            var customerProfiles = await Proxies.Ecommerce.GetCustomerProfilesForImportAsync(userId);

            return customerProfiles.ToArray(WebMapper.ToCustomerProfileUi);
        }

        /// <summary>
        /// Starts from a payment profile built from the user's own details. It then attaches one
        /// empty sub-object for the requested type, ready for the client to fill. Any type outside
        /// the three cases adds nothing, and the other sub-objects stay as ToPaymentProfileModel
        /// set them.
        /// </summary>
        [HttpPost]
        public async Task<PaymentProfileModel> GetUserPaymentProfile(int userId, PaymentProfileTypeUi paymentProfileType)
        {
            var user = await Proxies.Users.GetUserByIdAsync(userId);
            var paymentProfile = user.ToPaymentProfileModel();
            switch (paymentProfileType)
            {
                case PaymentProfileTypeUi.BankAccount:
                    paymentProfile.BankAccount = new CustomerPaymentProfileBankAccountUi();
                    break;
                case PaymentProfileTypeUi.CreditCard:
                    paymentProfile.CreditCard = new CustomerPaymentProfileCreditCardUi();
                    break;
                case PaymentProfileTypeUi.AchBankAccount:
                    paymentProfile.ACHBankAccount = new BankInformationUi();
                    break;
            }

            return paymentProfile;
        }

        /// <summary>
        /// Maps the backend's default payment profile type for the user to the UI enum with
        /// ToPaymentProfileTypeUi.
        /// </summary>
        [HttpPost]
        public async Task<PaymentProfileTypeUi> GetDefaultPaymentProfileType(int userId)
        {
            var paymentProfileType = await Proxies.Ecommerce.GetDefaultPaymentProfileTypeAsync(userId);

            return paymentProfileType.ToPaymentProfileTypeUi();
        }

        [HttpPost]
        public async Task<PaymentProfileModel> GetCustomerPaymentProfile(int userId, int recordId)
        {
            var paymentProfile = await Proxies.Ecommerce.GetCustomerPaymentProfileAsync(userId, recordId);

            return paymentProfile.ToPaymentProfileModel();
        }

        [HttpPost]
        public async Task<PaymentProfileTypeUi[]> GetPaymentProfileTypes(int userId)
        {
            var paymentProfileTypes = await Proxies.Ecommerce.GetPaymentProfileTypesAsync(userId);

            return paymentProfileTypes.ToArray(WebMapper.ToPaymentProfileTypeUi);
        }

        /// <summary>
        /// The UI model is converted with ToEsCustomerPaymentProfile. attachedCustomerProfileId is
        /// passed through unchanged, including when it is null.
        /// </summary>
        [HttpPost]
        public async Task CreateCustomerPaymentProfile(int userId, PaymentProfileModel paymentProfile, string attachedCustomerProfileId)
        {
            var esPaymentProfile = paymentProfile.ToEsCustomerPaymentProfile();
            await Proxies.Ecommerce.CreateCustomerPaymentProfileAsync(userId, esPaymentProfile, attachedCustomerProfileId);
        }

        [HttpPost]
        public async Task UpdateCustomerPaymentProfile(int userId, PaymentProfileModel paymentProfile)
        {
            var esPaymentProfile = paymentProfile.ToEsCustomerPaymentProfile();
            await Proxies.Ecommerce.UpdateCustomerPaymentProfileAsync(userId, esPaymentProfile);
        }

        /// <summary>
        /// Passes the model fields to the proxy in order: user, Id, payment profile, amount and
        /// comment. The amount is sent as given, with no sign change.
        /// </summary>
        [HttpPost]
        public async Task ProcessPaymentProfilePayment(PaymentModel model)
        {
            ArgumentNullException.ThrowIfNull(model, nameof(model));

            await Proxies.Ecommerce.ProcessPaymentProfilePaymentAsync(
                model.UserId,
                model.Id,
                model.PaymentProfileId,
                model.Amount,
                model.Comment);
        }

        /// <summary>
        /// Follows the same argument order as ProcessPaymentProfilePayment and adds the attached
        /// FileIds.
        /// </summary>
        [HttpPost]
        public async Task ProcessPaymentProfileOfflinePayment(OfflinePaymentModel model)
        {
            ArgumentNullException.ThrowIfNull(model, nameof(model));

            await Proxies.Ecommerce.ProcessPaymentProfileOfflinePaymentAsync(
                model.UserId,
                model.Id,
                model.PaymentProfileId,
                model.Amount,
                model.Comment,
                model.FileIds);
        }

        [HttpPost]
        public async Task<decimal> GetPaymentProfileBalance(int userId, int paymentProfileId)
        {
            var balance = await Proxies.Ecommerce.GetPaymentProfileBalanceAsync(userId, paymentProfileId);
            return balance;
        }

        [HttpPost]
        public async Task AdjustPaymentProfileBalance(AdjustmentModel model)
        {
            ArgumentNullException.ThrowIfNull(model, nameof(model));

            // The sign is applied here: Debit keeps the amount, and any other type negates it.
            // Debit 40 is sent as 40 and a credit of 40 as -40. A negative Amount flips again, so
            // Debit -40 is sent as -40.
            var adjustment = (model.AdjustmentType.Equals(AdjustmentType.Debit) ? 1 : -1) * model.Amount;

            await Proxies.Ecommerce.AdjustPaymentProfileBalanceAsync(
                model.UserId,
                model.Id,
                adjustment,
                model.Comment,
                model.FileIds);
        }

        [HttpPost]
        public async Task<decimal> GetSubscriptionBalance(int userId, int id)
        {
            var balance = await Proxies.Ecommerce.GetSubscriptionBalanceAsync(userId, id);
            return balance;
        }

        /// <summary>
        /// Passes the whole flag to the proxy. The proxy decides what it widens in the revenue
        /// figure.
        /// </summary>
        [HttpPost]
        public async Task<decimal> GetSubscriptionRevenue(int userId, int id, bool whole)
        {
            var revenue = await Proxies.Ecommerce.GetSubscriptionRevenueAsync(userId, id, whole);
            return revenue;
        }

        [HttpPost]
        public async Task<ProductOverridenPriceUi> GetOverriddenPrice(int userId, int subscriptionId)
        {
            var overriddenPrice = await Proxies.Ecommerce.GetOverriddenPriceAsync(userId, subscriptionId);
            return overriddenPrice.ToProductOverridenPriceUi();
        }

        [HttpPost]
        public async Task<bool> AllowChangeQuantity(int userId, int subscriptionId)
        {
            var allowChangeQuantity = await Proxies.Ecommerce.AllowChangeQuantityAsync(userId, subscriptionId);
            return allowChangeQuantity;
        }

        /// <summary>
        /// A null price is passed on as null. The value type is converted with
        /// ToProductPriceValueType before the call.
        /// </summary>
        [HttpPost]
        public async Task SetOverriddenPriceValue(int userId, int subscriptionId, decimal? price,
            ProductPriceValueTypeUi productPriceValueType)
        {
            await Proxies.Ecommerce.SetOverriddenPriceValueAsync(userId, subscriptionId, price,
                productPriceValueType.ToProductPriceValueType());
        }

        [HttpPost]
        public async Task<SubscriptionBillingAddressUi> GetEcSubscriptionBillingAddress(int userId, int subscriptionId)
        {
            var address = await Proxies.Ecommerce.GetEcSubscriptionBillingAddressAsync(userId, subscriptionId);

            return address.ToSubscriptionBillingAddressUi();
        }

        /// <summary>
        /// Sends the address to the TaxJar check for the user and returns the address the proxy
        /// gives back, mapped to the billing form, so the client receives the verified version.
        /// </summary>
        [HttpPost]
        public async Task<SubscriptionBillingAddressUi> VerifyTaxJarAddress(int userId,
            SubscriptionBillingAddressUi address)
        {
            var addressVerified = await Proxies.Ecommerce.VerifyTaxJarAddressAsync(userId, address.ToTaxJarAddress());

            return addressVerified.ToSubscriptionBillingAddressUi();
        }

        /// <summary>
        /// Both the create and update actions convert with ToEcSubscriptionBillingAddress and
        /// differ only in which proxy call receives the result.
        /// </summary>
        [HttpPost]
        public async Task CreateEcSubscriptionBillingAddress(SubscriptionBillingAddressUi address)
        {
            await Proxies.Ecommerce.CreateEcSubscriptionBillingAddressAsync(address.ToEcSubscriptionBillingAddress());
        }

        [HttpPost]
        public async Task UpdateEcSubscriptionBillingAddress(SubscriptionBillingAddressUi address)
        {
            await Proxies.Ecommerce.UpdateEcSubscriptionBillingAddressAsync(address.ToEcSubscriptionBillingAddress());
        }

        /// <summary>
        /// Passes the refund amount, the chosen payment profile and the comment on as given, with
        /// no sign change.
        /// </summary>
        [HttpPost]
        public async Task ProcessEcSubscriptionRefund(RefundModel model)
        {
            ArgumentNullException.ThrowIfNull(model, nameof(model));

            await Proxies.Ecommerce.ProcessEcSubscriptionRefundAsync(
                model.UserId,
                model.SubscriptionId,
                model.PaymentProfileId,
                model.Amount,
                model.Comment);
        }

        [HttpPost]
        public async Task<bool> IsSameBillingDates(int userId)
        {
            var isSameBillingDates = await Proxies.Ecommerce.IsSameBillingDatesAsync(userId);

            return isSameBillingDates;
        }

        /// <summary>
        /// Shares ReactivateModel with ReactivateEcSubscription. This call uses only user,
        /// subscription, price and next billing date to quote the surcharge.
        /// </summary>
        [HttpPost]
        public async Task<decimal> GetReactivationSurcharge(ReactivateModel model)
        {
            ArgumentNullException.ThrowIfNull(model, nameof(model));

            var surcharge = await Proxies.Ecommerce.GetReactivationSurchargeAsync(model.UserId, model.SubscriptionId, model.PriceId, model.NextBillingAt);
            return surcharge;
        }

        [HttpPost]
        public async Task ReactivateEcSubscription(ReactivateModel model)
        {
            ArgumentNullException.ThrowIfNull(model, nameof(model));

            // Here a missing PaymentProfileId is sent as 0. This is the opposite of
            // NormalizePaymentProfileId, which turns 0 into null for other actions.
            await Proxies.Ecommerce.ReactivateEcSubscriptionAsync(
                model.UserId,
                model.SubscriptionId,
                model.PriceId,
                model.PaymentProfileId ?? 0,
                model.Quantity,
                model.NextBillingAt);
        }

        [HttpPost]
        public async Task AdjustSubscriptionBalance(AdjustmentModel model)
        {
            ArgumentNullException.ThrowIfNull(model, nameof(model));            

            // Follows the same sign rule as AdjustPaymentProfileBalance: Debit keeps Amount and
            // every other type negates it.
            var adjustment = (model.AdjustmentType.Equals(AdjustmentType.Debit) ? 1 : -1) * model.Amount;

            await Proxies.Ecommerce.AdjustSubscriptionBalanceAsync(
                model.UserId, 
                model.Id, 
                adjustment,
                model.Comment,
                model.FileIds);
        }

        /// <summary>
        /// Passes userId and the comment to the proxy's write-off call, with no validation here.
        /// </summary>
        [HttpPost]
        public async Task WriteOffBalance(int userId, string comment)
        {
            await Proxies.Ecommerce.WriteOffUserBalanceAsync(userId, comment);
        }

        [HttpPost]
        public async Task<InvoiceRow[]> GetSubscriptionNotPaidInvoices(int userId, int recordId)
        {
            var notPaidInvoices = await Proxies.Ecommerce.GetSubscriptionNotPaidInvoicesAsync(userId, recordId);
            return notPaidInvoices.ToArray(WebMapper.ToInvoiceRow);
        }

        [HttpPost]
        public async Task ProcessEcSubscriptionOfflinePayment(SubscriptionOfflinePaymentModel model)
        {
            ArgumentNullException.ThrowIfNull(model, nameof(model));

            // Zero or negative payment profile ids become null. Each per-invoice amount is
            // converted with ToEcInvoicePayments, and the transaction type is converted to
            // EsTransactionType by MapEnum.
            await Proxies.Ecommerce.ProcessEcSubscriptionOfflinePaymentAsync(
                model.UserId,
                model.SubscriptionId,
                model.PaymentProfileId > 0 ? model.PaymentProfileId : (int?)null,
                model.Amount,
                WebMapper.ToArray(model.InvoiceAmount, WebMapper.ToEcInvoicePayments),
                model.Comment,
                model.AttachmentIds,
                WebMapper.MapEnum<EsTransactionType>(model.TransactionType),
                model.CheckNumber,
                model.OfflineMode);
        }

        /// <summary>
        /// Looks up the signed-in user's access to credit management and reports true for any level
        /// other than Hidden. This method has no [HttpPost], so its route is not limited to POST.
        /// </summary>
        public async Task<bool> IsCreditManagementAvailable()
        {
            var user = await AuthorizedUser.GetUser();
            var perm = await _peerRoleService.GetPermAccess(user, PeerPerm.Ecommerce_CreditManagement);
            return (perm != RoleAccessTypeUi.Hidden);
        }

        [HttpPost]
        public async Task<BalanceReportItemUi[]> GetBalanceReport()
        {
            var balanceReportItems = await Proxies.Ecommerce.GetBalanceReportAsync();

            return balanceReportItems.ToArray(WebMapper.ToBalanceReportItemUi);
        }

        /// <summary>
        /// The proxy call takes only the day threshold, not a user, so the rows are filtered here
        /// to those whose UserId matches before they are mapped.
        /// </summary>
        [HttpPost]
        public async Task<InvoiceRow[]> GetPastDueInvoices(int userId, int daysPastDue)
        {
            var pastDueInvoices = (await Proxies.Ecommerce.GetPastDueInvoicesAsync(daysPastDue)).Where(x => x.UserId == userId);

            return pastDueInvoices.ToArray(WebMapper.ToInvoiceRow);
        }

        /// <summary>
        /// Passes through the proxy's answer on whether e-commerce is enabled for this user.
        /// </summary>
        [HttpPost]
        public async Task<bool> IsECommerceEnabled(int userId)
        {
            return await Proxies.Ecommerce.ECommerceEnabledAsync(userId);
        }

        /// <summary>
        /// Follows the same pattern as IsCreditManagementAvailable for the subscriptions
        /// permission. It also has no [HttpPost] attribute.
        /// </summary>
        public async Task<bool> IsEcommerceSubscriptionsAvailable()
        {
            var user = await AuthorizedUser.GetUser();
            var perm = await _peerRoleService.GetPermAccess(user, PeerPerm.ECommerce_Subscriptions);
            return (perm != RoleAccessTypeUi.Hidden);
        }

    }
}
