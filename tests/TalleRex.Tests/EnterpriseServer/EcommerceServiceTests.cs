using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Server.Common;
using PortalEcommerce = TalleRex.Core.WebPortal.Server.Controllers.Ecommerce;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Ecommerce;
using Xunit;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>The store's money rules, on the service over SQLite.</summary>
public class EcommerceServiceTests
{
    /// <summary>
    /// A card can't be charged (no gateway answers), so the invoice stays unpaid; a payment the seller records
    /// offline settles it.
    /// </summary>
    [Fact]
    public void ChargeIsDeclinedAndOnlyARecordedPaymentSettlesTheInvoice()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var customer = new UsersEntity { OwnerID = 1, Username = "buyer", RoleID = (int)UserRole.User, StatusID = 1 };
        var plan = new HostingPlansEntity { UserID = 1, PlanName = "Basic", Available = true };
        context.AddRange(customer, plan);
        context.SaveChanges();
        var store = new EcommerceController(context, scope.ServiceProvider.GetRequiredService<SecurityContext>());
        store.CreateEcProduct(new Product { PlanId = plan.PlanID, Name = "Basic", Prices = new() { new ProductPrice { Name = "Monthly", Price = 10, Interval = 1, IntervalUnit = PriceIntervalUnit.Month } } });
        var priceId = store.GetProductPrices(plan.PlanID, false).Single().PriceId;
        var card = store.CreateCustomerPaymentProfile(customer.UserID, new EsCustomerPaymentProfile
        {
            PaymentProfileType = PaymentProfileType.CreditCard, FirstName = "A", LastName = "B",
            CreditCard = new CustomerPaymentProfileCreditCard { CardNumber = "4111111111111111", ExpirationDateYear = DateTime.UtcNow.Year + 2, ExpirationDateMonth = MonthCode.January },
        }, "");
        store.NewSubscription(customer.UserID, plan.PlanID, priceId, null, card, default, 0, Array.Empty<EcAddonInfo>(), null, null!);
        var subscriptionId = store.GetEcSubscriptionsByUserId(customer.UserID).Single().Id;

        Assert.Throws<InvalidOperationException>(() => store.ProcessEcSubscriptionOfflinePayment(customer.UserID, subscriptionId, card, 10, new(), "",
            Array.Empty<int>(), EsTransactionType.Payment, "", offlineMode: false));
        Assert.Equal(10m, store.GetCurrentBalanceForUser(customer.UserID));

        store.ProcessEcSubscriptionOfflinePayment(customer.UserID, subscriptionId, null, 10, new(), "cash", Array.Empty<int>(), EsTransactionType.OfflinePayment, "", offlineMode: true);
        Assert.Equal(0m, store.GetCurrentBalanceForUser(customer.UserID));
        Assert.Equal(0m, store.GetSubscriptionBalance(customer.UserID, subscriptionId));
    }

    /// <summary>An account sells once its own e-commerce policy is on, before any plan is a product (the plan page makes
    /// products for sellers only); its customer, who inherits that policy, does not.</summary>
    [Fact]
    public void An_account_sells_once_its_own_ecommerce_policy_is_on()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var customer = new UsersEntity { OwnerID = 1, Username = "buyer", RoleID = (int)UserRole.User, StatusID = 1 };
        context.AddRange(customer, new HostingPlansEntity { UserID = 1, PlanName = "Basic", Available = true });
        context.SaveChanges();
        var store = new EcommerceController(context, scope.ServiceProvider.GetRequiredService<SecurityContext>());
        Assert.False(store.IsEcommerceOwner(1));

        context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.ECOMMERCE_POLICY, PropertyName = UserSettings.ECOMMERCE_POLICY_Ecommerce_Enabled, PropertyValue = "True" });
        context.SaveChanges();
        Assert.True(store.IsEcommerceOwner(1));
        Assert.False(store.IsEcommerceOwner(customer.UserID));
    }

    /// <summary>A seller with a product and a customer that bought it (an unpaid invoice), as the administrator sees them.</summary>
    private static (int Customer, int Plan, int Invoice) Sale(EnterpriseServerContext context, EcommerceController store)
    {
        var customer = new UsersEntity { OwnerID = 1, Username = "buyer", FirstName = "Ann", LastName = "Buyer", RoleID = (int)UserRole.User, StatusID = 1 };
        var plan = new HostingPlansEntity { UserID = 1, PlanName = "Basic", Available = true };
        context.AddRange(customer, plan);
        context.SaveChanges();
        store.CreateEcProduct(new Product { PlanId = plan.PlanID, Name = "Basic", Prices = new() { new ProductPrice { Name = "Monthly", Price = 10, Interval = 1, IntervalUnit = PriceIntervalUnit.Month } } });
        store.NewSubscription(customer.UserID, plan.PlanID, store.GetProductPrices(plan.PlanID, false).Single().PriceId, null, null, default, 0, [], null, null!);
        return (customer.UserID, plan.PlanID, context.EcInvoices.Single(i => i.UserId == customer.UserID).Id);
    }

    private static async Task<byte[]> Body(IActionResult result)
    {
        var http = new DefaultHttpContext();
        http.Response.Body = new MemoryStream();
        await result.ExecuteResultAsync(new ActionContext { HttpContext = http });
        return ((MemoryStream)http.Response.Body).ToArray();
    }

    /// <summary>The invoice and statement links of the subscription pages give PDFs that the service writes.</summary>
    [Fact]
    public async Task Invoice_and_statement_download_as_pdf_through_the_portal()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var store = scope.ServiceProvider.GetRequiredService<EcommerceController>();
        var (customer, _, invoice) = Sale(scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>(), store);
        var portal = new PortalEcommerce.EcommerceApiController(new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider), null!);

        var pdf = await Body(await portal.GetInvoicePdf(invoice, customer));
        Assert.StartsWith("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
        var subscription = store.GetEcSubscriptionsByUserId(customer).Single().Id;
        Assert.StartsWith("%PDF", Encoding.ASCII.GetString(await Body(await portal.GetAccountStatementPdf(customer, subscription)), 0, 4));
        // A receipt is for payments only; the charge has none.
        var charge = (int)store.GetTransactionsRow(customer, 1).Rows[0]["Id"];
        await Assert.ThrowsAsync<InvalidOperationException>(() => portal.GetPaymentReceiptPdf(charge, customer));
    }

    private sealed class AcceptingHosts : IBillingHosts
    {
        public bool VerifyGatewayCredentials(string apiLoginId, string transactionKey, string environment) => environment == "SANDBOX";
        public bool VerifyWellsFargo(TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo.WellsFargoCredentials credentials,
            TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo.WellsFargoEnvironment environment) => true;
        public TaxJarAddress? ValidateTaxAddress(string apiToken, TaxJarAddress address) => address;
        public TaxJarCategory[] TaxCategories(string apiToken) => [new TaxJarCategory { Name = "Software", ProductTaxCode = "30070" }];
    }

    /// <summary>
    /// The settings page's gateway check goes through the es* client to the stand-in, which declines; only a test's own
    /// host accepts (and is asked only with non-blank credentials).
    /// </summary>
    [Fact]
    public async Task Gateway_and_tax_checks_are_declined_by_the_stand_in()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var portal = new PortalEcommerce.EcommerceController(new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider), null!, null!);
        Assert.False(await portal.VerifyAuthorizeSettings(1, "login", "key", false, "sandbox"));
        Assert.False(await portal.IsTaxJarEnabled());

        var own = new EcommerceController(scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>(),
            scope.ServiceProvider.GetRequiredService<SecurityContext>(), new AcceptingHosts());
        Assert.True(own.VerifySettings("login", "key", "sandbox"));
        Assert.False(own.VerifySettings("login", " ", "sandbox"));
        var address = new TaxJarAddress { Country = "US", Zip = "94105" };
        Assert.True(own.VerifyTaxJarSettings("token", address));
        // With taxes off the address stands as given and no tax category is offered.
        Assert.Same(address, own.VerifyTaxJarAddress(1, address));
        Assert.Empty(own.GetTaxJarCategories(1));
    }

    /// <summary>A user with no customer profile gets none from the portal (the edit-details page asks for it).</summary>
    [Fact]
    public async Task A_user_without_a_customer_profile_gets_none()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var portal = new PortalEcommerce.EcommerceController(new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider), null!, null!);
        Assert.Null(await portal.GetCustomerProfile(1));
    }

    /// <summary>A plan selling top-level domains is a domain product; its addon's private domains are the privacy ones it sells.</summary>
    [Fact]
    public void Private_domains_of_a_domain_addon_are_the_privacy_protected_ones_of_its_top_level_domains()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var store = new EcommerceController(context, scope.ServiceProvider.GetRequiredService<SecurityContext>());
        var (customer, basic, _) = Sale(context, store);
        var domains = new HostingPlansEntity { UserID = 1, PlanName = "Domains", Available = true, IsAddon = true };
        var quota = new QuotasEntity { GroupID = context.ResourceGroups.First().GroupID, QuotaName = "DomainRegistrar.TopLevelDomains", QuotaTypeID = 2, QuotaOrder = 100 };
        var space = new PackagesEntity { UserID = customer, PackageName = "Space", StatusID = 1 };
        context.AddRange(domains, quota, space);
        context.SaveChanges();
        context.HostingPlanQuotas.Add(new HostingPlanQuotasEntity { PlanID = domains.PlanID, QuotaID = quota.QuotaID, QuotaValue = 1 });
        context.DomainRegistrarTopLevelDomains.AddRange(new DomainRegistrarTopLevelDomainsEntity { Name = "com", Flag = 1 }, new DomainRegistrarTopLevelDomainsEntity { Name = "net", Flag = 2 });
        var addon = new PackageAddonsEntity { PackageID = space.PackageID, PlanID = domains.PlanID, Quantity = 3, StatusID = 1 };
        context.PackageAddons.Add(addon);
        foreach (var (name, privacy) in new[] { ("a.com", true), ("b.com", false), ("c.net", true), ("d.com", true) })
            context.DomainRegistrarDomains.Add(new DomainRegistrarDomainsEntity { PackageId = space.PackageID, Name = name, DomainId = name, Privacy = privacy, Active = true });
        context.SaveChanges();

        Assert.True(store.IsDomainProduct(domains.PlanID));
        Assert.False(store.IsDomainProduct(basic));
        // a.com and d.com: c.net's top-level domain is not the addon's, b.com has no privacy.
        Assert.Equal(2, store.GetPackageAddonPrivateDomainsQuantity(addon.PackageAddonID));
    }
}
