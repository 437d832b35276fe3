using global::System.Data;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Ecommerce;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;
using TalleRex.EnterpriseServer.Base.Packages;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esEcommerce: passes each call on to the service that does the work, with the arguments as given:
/// the Wells Fargo calls to the Wells Fargo controller, the rest to the ecommerce controller.
/// </summary>
public class esEcommerceController
{
    private readonly IEcommerceController _ecommerceController;
    private readonly IWellsFargoController _wellsFargoController;
    private readonly IUserController _userController;
    private readonly SecurityContext _securityContext;

    public esEcommerceController(IEcommerceController ecommerceController, IWellsFargoController wellsFargoController, IUserController userController, SecurityContext securityContext)
    {
        _ecommerceController = ecommerceController;
        _wellsFargoController = wellsFargoController;
        _userController = userController;
        _securityContext = securityContext;
    }

    public bool VerifyStoredSettings(int userId, string apiLoginId, string environment) => _ecommerceController.VerifyStoredSettings(userId, apiLoginId, environment);

    public WellsFargoResultObject HelloWellsFargoWithStoredSecret(int userId, WellsFargoCredentials credentials, WellsFargoEnvironment environment) => _wellsFargoController.HelloWellsFargoWithStoredSecret(userId, credentials, environment);

    public bool VerifyStoredTaxJarSettings(int userId, TaxJarAddress address) => _ecommerceController.VerifyStoredTaxJarSettings(userId, address);

    public bool VerifySettings(string apiLoginId, string apiTransactionKey, string environment) => _ecommerceController.VerifySettings(apiLoginId, apiTransactionKey, environment);

    public bool IsEcommerceOwner(int userId) => _ecommerceController.IsEcommerceOwner(userId);

    public int[] GetHostingPlanIdsWithEnabledBooleanQuota(string quotaName) => _ecommerceController.GetHostingPlanIdsWithEnabledBooleanQuota(quotaName);

    public WellsFargoResultObject HelloWellsFargo(WellsFargoCredentials credentials, WellsFargoEnvironment environment) => _wellsFargoController.HelloWellsFargo(credentials, environment);

    public void CreateCustomerProfile(CustomerProfile customerProfile, string existingId) => _ecommerceController.CreateCustomerProfile(customerProfile, existingId);

    public void UpdateCustomerProfile(CustomerProfile customerProfile) => _ecommerceController.UpdateCustomerProfile(customerProfile);

    public void DeleteCustomerProfile(int userid) => _ecommerceController.DeleteCustomerProfile(userid);

    public CustomerProfile GetCustomerProfile(int userId) => _ecommerceController.GetCustomerProfile(userId);

    public CustomerProfile[] GetFreeCustomerProfiles(int userId) => _ecommerceController.GetFreeCustomerProfiles(userId);

    public CustomerProfile[] GetCustomerProfilesForImport(int userId) => _ecommerceController.GetCustomerProfilesForImport(userId);

    public bool AllowUpdateCustomerProfile(int userId) => _ecommerceController.AllowUpdateCustomerProfile(userId);

    public bool ECommerceEnabled(int userId) => _ecommerceController.ECommerceEnabled(userId);

    public bool IsEcommerceCustomer(int userId) => _ecommerceController.IsEcommerceCustomer(userId);

    public void CreateEcProductCategory(ProductCategory category) => _ecommerceController.CreateEcProductCategory(category);

    public void UpdateEcProductCategory(ProductCategory category) => _ecommerceController.UpdateEcProductCategory(category);

    public void DeleteEcProductCategory(int id) => _ecommerceController.DeleteEcProductCategory(id);

    public ProductCategory GetEcProductCategory(int id) => _ecommerceController.GetEcProductCategory(id);

    public ProductCategory[] GetEcProductCategories(int userId) => _ecommerceController.GetEcProductCategories(userId);

    public EcSubscriptionBillingAddress GetEcSubscriptionBillingAddress(int userId, int subscriptionId) => _ecommerceController.GetEcSubscriptionBillingAddress(userId, subscriptionId);

    public void CreateEcSubscriptionBillingAddress(EcSubscriptionBillingAddress address) => _ecommerceController.CreateEcSubscriptionBillingAddress(address);

    public void UpdateEcSubscriptionBillingAddress(EcSubscriptionBillingAddress address) => _ecommerceController.UpdateEcSubscriptionBillingAddress(address);

    public void CreateEcInvoiceTerm(InvoiceTerm term) => _ecommerceController.CreateEcInvoiceTerm(term);

    public void UpdateEcInvoiceTerm(InvoiceTerm term) => _ecommerceController.UpdateEcInvoiceTerm(term);

    public void SetEcDefaultInvoiceTerm(int id) => _ecommerceController.SetEcDefaultInvoiceTerm(id);

    public void DeleteEcInvoiceTerm(int id) => _ecommerceController.DeleteEcInvoiceTerm(id);

    public InvoiceTerm[] GetEcInvoiceTerms() => _ecommerceController.GetEcInvoiceTerms();

    public InvoiceTerm GetEcInvoiceTerm(int id) => _ecommerceController.GetEcInvoiceTerm(id);

    public InvoiceTerm GetEcUserInvoiceTerm(int userId) => _ecommerceController.GetEcUserInvoiceTerm(userId);

    public void CreateEcProduct(Product product) => _ecommerceController.CreateEcProduct(product);

    public void UpdateEcProduct(Product product) => _ecommerceController.UpdateEcProduct(product);

    public IEnumerable<EcPriceChange> SetEcProductPricing(int planId, decimal? cost, EcPriceUpdate[] prices, bool allowLargeChange = false) => _ecommerceController.SetEcProductPricing(planId, cost, prices, allowLargeChange);

    public IEnumerable<EcMosAddonReconciliation> GetEcMosReconciliation(int? planId = null) => _ecommerceController.GetEcMosReconciliation(planId);

    public IEnumerable<EcPriceRowUsage> GetEcPriceRowUsage(int planId) => _ecommerceController.GetEcPriceRowUsage(planId);

    public EcPriceRowChange[] SetEcPriceRowsEnabled(int planId, EcPriceRowState[] rows, bool allowDisableWithActiveSubscriptions = false) => _ecommerceController.SetEcPriceRowsEnabled(planId, rows, allowDisableWithActiveSubscriptions);

    public void DeleteEcProduct(int planId) => _ecommerceController.DeleteEcProduct(planId);

    public Product GetEcProduct(int planId) => _ecommerceController.GetEcProduct(planId);

    public Product GetEcProductWitArchivedPrices(int planId) => _ecommerceController.GetEcProductWitArchivedPrices(planId);

    public Product[] GetCustomerProducts(int userId, bool isAddon, bool? visibleInMarketPlace) => _ecommerceController.GetCustomerProducts(userId, isAddon, visibleInMarketPlace);

    public Product[] GetAdminProducts(int userId, bool isAddon, bool? visibleInMarketPlace) => _ecommerceController.GetAdminProducts(userId, isAddon, visibleInMarketPlace);

    public Product[] GetAddonProducts(int planId, bool includeDomains, bool? visibleInMarketPlace) => _ecommerceController.GetAddonProducts(planId, includeDomains, visibleInMarketPlace);

    public bool IsDomainProduct(int planId) => _ecommerceController.IsDomainProduct(planId);

    public ProductPrice[] GetProductPrices(int planId, bool includeArchivedPrices) => _ecommerceController.GetProductPrices(planId, includeArchivedPrices);

    public ProductPrice GetProductPrice(int priceid) => _ecommerceController.GetProductPrice(priceid);

    public EsCustomerPaymentProfile GetCustomerPaymentProfile(int userId, int id) => _ecommerceController.GetCustomerPaymentProfile(userId, id);

    public EsCustomerPaymentProfile[] GetCustomerPaymentProfiles(int userId) => _ecommerceController.GetCustomerPaymentProfiles(userId);

    public int CreateCustomerPaymentProfile(int userId, EsCustomerPaymentProfile customerPaymentProfile, string attachedCustomerProfileId) => _ecommerceController.CreateCustomerPaymentProfile(userId, customerPaymentProfile, attachedCustomerProfileId);

    public void UpdateCustomerPaymentProfile(int userId, EsCustomerPaymentProfile customerPaymentProfile) => _ecommerceController.UpdateCustomerPaymentProfile(userId, customerPaymentProfile);

    public void DeleteCustomerPaymentProfile(int userId, int id) => _ecommerceController.DeleteCustomerPaymentProfile(userId, id);

    public PaymentProfileType[] GetPaymentProfileTypes(int userid) => _ecommerceController.GetPaymentProfileTypes(userid);

    public PaymentProfileType GetDefaultPaymentProfileType(int userid) => _ecommerceController.GetDefaultPaymentProfileType(userid);

    public DataTable GetPaymentProfileTransactionsDataSource(int userId, int paymenProfileId, string sortColumn, int startRow, int maximumRows) => _ecommerceController.GetPaymentProfileTransactionsDataSource(userId, paymenProfileId, sortColumn, startRow, maximumRows);

    public int GetPaymentProfileTransactionsDataSourceCount(int userId, int paymenProfileId) => _ecommerceController.GetPaymentProfileTransactionsDataSourceCount(userId, paymenProfileId);

    public DataTable GetPaymentProfileTransactionsRow(int userId, int transactionId) => _ecommerceController.GetPaymentProfileTransactionsRow(userId, transactionId);

    public decimal GetPaymentProfileBalance(int userid, int paymenProfileId) => _ecommerceController.GetPaymentProfileBalance(userid, paymenProfileId);

    public void ProcessPaymentProfilePayment(int userId, int id, int paymentProfileId, decimal amount, string comment) => _ecommerceController.ProcessPaymentProfilePayment(userId, id, paymentProfileId, amount, comment);

    public void ProcessPaymentProfileOfflinePayment(int userId, int id, int? paymentProfileId, decimal amount, string comment, int[] attachmentId) => _ecommerceController.ProcessPaymentProfileOfflinePayment(userId, id, paymentProfileId, amount, comment, attachmentId);

    public void AdjustPaymentProfileBalance(int userId, int id, decimal amount, string comment, int[] attachmentId) => _ecommerceController.AdjustPaymentProfileBalance(userId, id, amount, comment, attachmentId);

    public bool IsSameBillingDates(int userid) => _ecommerceController.IsSameBillingDates(userid);

    public DataTable GetSubscriptionsDataSource(int userId, int? parentId, bool canceled) => _ecommerceController.GetSubscriptionsDataSource(userId, parentId, canceled);

    public Subscription GetEcSubscription(int userId, int id) => _ecommerceController.GetEcSubscription(userId, id);

    public Subscription[] GetEcSubscriptionsByUserId(int userId) => _ecommerceController.GetEcSubscriptionsByUserId(userId);

    public Subscription[] GetEcSubscriptionAddons(int userId, int parentId) => _ecommerceController.GetEcSubscriptionAddons(userId, parentId);

    public int? GetEcSubscriptionIdByPackageId(int packageId) => _ecommerceController.GetEcSubscriptionIdByPackageId(packageId);

    public string GetEcSubscriptionCaption(int userId, int id) => _ecommerceController.GetEcSubscriptionCaption(userId, id);

    public PackageInfo[] GetPackagesWithoutSubscriptions(int userId, int planid) => _ecommerceController.GetPackagesWithoutSubscriptions(userId, planid);

    public PackageAddonInfo[] GetPackageAddonsWithoutSubscriptions(int packageId, int planId) => _ecommerceController.GetPackageAddonsWithoutSubscriptions(packageId, planId);

    public PackageAddonInfo[] GetPackageAddonsWithSubscriptions(int packageId, int planId) => _ecommerceController.GetPackageAddonsWithSubscriptions(packageId, planId);

    public void DeleteEcSubscription(int userId, int id) => _ecommerceController.DeleteEcSubscription(userId, id);

    public void UpdateEcSubscription(Subscription subscription, int? quantity) => _ecommerceController.UpdateEcSubscription(subscription, quantity);

    public decimal GetSubscriptionBalance(int userId, int id) => _ecommerceController.GetSubscriptionBalance(userId, id);

    public decimal GetSubscriptionRevenue(int userId, int id, bool whole) => _ecommerceController.GetSubscriptionRevenue(userId, id, whole);

    public decimal GetReactivationSurcharge(int userId, int subscriptionId, int priceId, DateTime nextBillingAt) => _ecommerceController.GetReactivationSurcharge(userId, subscriptionId, priceId, nextBillingAt);

    public decimal GetSubscriptionSurcharge(Subscription subscription, int? quantity) => _ecommerceController.GetSubscriptionSurcharge(subscription, quantity);

    public void CancelEcSubscription(int userId, int id, bool atEndOfPeriod, bool immediatly) => _ecommerceController.CancelEcSubscription(userId, id, atEndOfPeriod, immediatly);

    public bool HasActiveAzureForSubscription(int userId, int id) => _ecommerceController.HasActiveAzureForSubscription(userId, id);

    public LiveAzureEntitlement[] GetLiveAzureForSubscription(int userId, int id) => _ecommerceController.GetLiveAzureForSubscription(userId, id);

    public void CancelEcSubscriptionWithAzureRemoval(int userId, int id, bool atEndOfPeriod, bool immediatly) => _ecommerceController.CancelEcSubscriptionWithAzureRemoval(userId, id, atEndOfPeriod, immediatly);

    public void ReactivateEcSubscription(int userId, int id, int priceId, int paymentProfileId, int? quantity, DateTime nextBillingAt) => _ecommerceController.ReactivateEcSubscription(userId, id, priceId, paymentProfileId, quantity, nextBillingAt);

    public void ProcessEcSubscriptionRefund(int userId, int id, int? paymentProfileId, decimal amount, string comment) => _ecommerceController.ProcessEcSubscriptionRefund(userId, id, paymentProfileId, amount, comment);

    public void ProcessEcSubscriptionOfflinePayment(int userId, int id, int? paymentProfileId, decimal amount, List<EcInvoicePayments> invoiceAmount, string comment, int[] attachmentId, EsTransactionType transactionType, string checkNumber, bool offlineMode) => _ecommerceController.ProcessEcSubscriptionOfflinePayment(userId, id, paymentProfileId, amount, invoiceAmount, comment, attachmentId, transactionType, checkNumber, offlineMode);

    public void AdjustSubscriptionBalance(int userId, int id, decimal amount, string comment, int[] attachmentId) => _ecommerceController.AdjustSubscriptionBalance(userId, id, amount, comment, attachmentId);

    public void WriteOffUserBalance(int userId, string comment) => _ecommerceController.WriteOffUserBalance(userId, comment);

    public EcAzureBillingStartDate[] GetAzureBillingStartDates(int userId, int packageId) => _ecommerceController.GetAzureBillingStartDates(userId, packageId);

    public void SetAzureBillingStartDate(int userId, int itemId, DateTime startDate, string reason) => _ecommerceController.SetAzureBillingStartDate(userId, itemId, startDate, reason);

    public TaxJarOrderPrice? GetNewSubscriptionPrice(int userId, int planId, int priceId, ProductOverriddenPrice? overridenPrice, EcAddonInfo[] addons, int? subscriptionId, TaxJarAddress address) => _ecommerceController.GetNewSubscriptionPrice(userId, planId, priceId, overridenPrice, addons, subscriptionId, address);

    public TaxJarOrderPrice? GetNewSubscriptionSurcharge(int userId, int planId, int priceId, ProductOverriddenPrice? overridenPrice, DateTime nextBillingAt, int packageId, EcAddonInfo[] addons, int? subscriptionId, TaxJarAddress address) => _ecommerceController.GetNewSubscriptionSurcharge(userId, planId, priceId, overridenPrice, nextBillingAt, packageId, addons, subscriptionId, address);

    public void NewSubscription(int userId, int planId, int priceId, ProductOverriddenPrice? overriddenPrice, int? paymentProfileId, DateTime nextBillingAt, int packageId, EcAddonInfo[] addons, int? subscriptionId, EcSubscriptionBillingAddress address) => _ecommerceController.NewSubscription(userId, planId, priceId, overriddenPrice, paymentProfileId, nextBillingAt, packageId, addons, subscriptionId, address);

    public EcInvoiceExtended[] GetSubscriptionNotPaidInvoices(int userId, int subscriptionId) => _ecommerceController.GetSubscriptionNotPaidInvoices(userId, subscriptionId);

    public SubscriptionsBriefInfo GetSubscriptionBriefInfo(int userid, int subscriptionId) => _ecommerceController.GetSubscriptionBriefInfo(userid, subscriptionId);

    public SubscriptionsBriefInfo GetSubscriptionsBriefInfo(int userid) => _ecommerceController.GetSubscriptionsBriefInfo(userid);

    public bool AllowChangeQuantity(int userId, int subscriptionId) => _ecommerceController.AllowChangeQuantity(userId, subscriptionId);

    public DataTable GetTransactionsDataSource(int userId, int? subscriptionId, string sortColumn, int startRow, int maximumRows, bool openInvoices) => _ecommerceController.GetTransactionsDataSource(userId, subscriptionId, sortColumn, startRow, maximumRows, openInvoices);

    public IEnumerable<EcTransactionItem> GetEcTransactions(int userId, int? subscriptionId, bool openInvoices, DateTime? fromDate) => _ecommerceController.GetEcTransactions(userId, subscriptionId, openInvoices, fromDate);

    public int GetTransactionsDataSourceCount(int userId, int? subscriptionId, bool openInvoices) => _ecommerceController.GetTransactionsDataSourceCount(userId, subscriptionId, openInvoices);

    public DataTable GetTransactionsRow(int userId, int transactionId) => _ecommerceController.GetTransactionsRow(userId, transactionId);

    public TransactionDetails GetEcTransactionDetails(int userId, string id) => _ecommerceController.GetEcTransactionDetails(userId, id);

    public int AddFile(BrilalinFileInfo file) => _ecommerceController.AddFile(file);

    public BrilalinFileInfo GetFile(int id) => _ecommerceController.GetFile(id);

    public string GetFileName(int id) => _ecommerceController.GetFileName(id);

    public BrilalinFileInfo GetFileNameSize(int id) => _ecommerceController.GetFileNameSize(id);

    public decimal GetCurrentBalanceForUser(int userId) => _ecommerceController.GetCurrentBalanceForUser(userId);

    public IEnumerable<BalanceReportItem> GetBalanceReport() => _ecommerceController.GetBalanceReport();

    public IEnumerable<EcInvoice> GetPastDueInvoices(int daysPastDue) => _ecommerceController.GetPastDueInvoices(daysPastDue);

    public byte[] GetInvoicePdf(int invoiceId, int userId) => _ecommerceController.GetInvoicePdf(invoiceId, userId);

    public byte[] GetAccountStatementPdf(int userId, int subscriptionId) => _ecommerceController.GetAccountStatementPdf(userId, subscriptionId);

    public byte[] GetPaymentReceiptPdf(int transactionId, int userId) => _ecommerceController.GetPaymentReceiptPdf(transactionId, userId);

    public bool IsTaxJarEnabled() => _ecommerceController.IsTaxJarEnabled();

    public bool EcommerceServiceExists() => _ecommerceController.EcommerceServiceExists();

    public bool VerifyTaxJarSettings(string apiToken, TaxJarAddress address) => _ecommerceController.VerifyTaxJarSettings(apiToken, address);

    public TaxJarAddress VerifyTaxJarAddress(int userId, TaxJarAddress address) => _ecommerceController.VerifyTaxJarAddress(userId, address);

    public TaxJarCategory[] GetTaxJarCategories(int userId) => _ecommerceController.GetTaxJarCategories(userId);

    public int GetPackageAddonPrivateDomainsQuantity(int packageAddonId) => _ecommerceController.GetPackageAddonPrivateDomainsQuantity(packageAddonId);

    public void CreateEcNexusAddress(TaxJarAddress address) => _ecommerceController.CreateEcNexusAddress(address);

    public void UpdateEcNexusAddress(TaxJarAddress address) => _ecommerceController.UpdateEcNexusAddress(address);

    public void DeleteEcNexusAddress(int id) => _ecommerceController.DeleteEcNexusAddress(id);

    public TaxJarAddress[] GetEcNexusAddresses() => _ecommerceController.GetEcNexusAddresses();

    public TaxJarAddress GetEcNexusAddress(int id) => _ecommerceController.GetEcNexusAddress(id);

    public decimal? GetOverriddenPriceValue(int userId, int subscriptionId, ProductPriceValueType valueType) => _ecommerceController.GetOverriddenPriceValue(userId, subscriptionId, valueType);

    public ProductOverriddenPrice GetOverriddenPrice(int userId, int subscriptionId) => _ecommerceController.GetOverriddenPrice(userId, subscriptionId);

    public void SetOverriddenPriceValue(int userId, int subscriptionId, decimal? price, ProductPriceValueType valueType) => _ecommerceController.SetOverriddenPriceValue(userId, subscriptionId, price, valueType);

    public bool AllowChangeOverriddenPrice() => _ecommerceController.AllowChangeOverriddenPrice();

    public Task<byte[]> GetConnectWiseInvoicePdf(string invoiceId) => _ecommerceController.GetConnectWiseInvoicePdf(invoiceId);
}
