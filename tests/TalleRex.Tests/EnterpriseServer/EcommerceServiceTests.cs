using Microsoft.Extensions.DependencyInjection;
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
        var store = new EcommerceStore(context, scope.ServiceProvider.GetRequiredService<SecurityContext>());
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
}
