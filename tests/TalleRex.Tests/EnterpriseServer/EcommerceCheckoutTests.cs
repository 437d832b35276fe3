using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce;
using TalleRex.Core.WebPortal.Server.Common;
using PortalEcommerce = TalleRex.Core.WebPortal.Server.Controllers.Ecommerce;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Ecommerce;
using Xunit;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The checkout as the pages send it, through the portal: the payment profile form saves a card profile (the form
/// fills the card part only) that lists by its masked number, the summary's purchase makes the subscription, which
/// lists with its product and term, and its invoice lists as unpaid (and on the administrator's receivables dashboard).
/// </summary>
public class EcommerceCheckoutTests
{
    [Fact]
    public async Task A_card_profile_from_the_checkout_form_buys_the_plan_and_the_invoice_is_unpaid()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var customer = new UsersEntity { OwnerID = 1, Username = "buyer", FirstName = "Ann", LastName = "Buyer", RoleID = (int)UserRole.User, StatusID = 1 };
        var plan = new HostingPlansEntity { UserID = 1, PlanName = "Basic", Available = true };
        context.AddRange(customer, plan);
        context.SaveChanges();
        var store = scope.ServiceProvider.GetRequiredService<EcommerceController>();
        store.CreateEcProduct(new Product { PlanId = plan.PlanID, Name = "Basic", Prices = new() { new ProductPrice { Name = "Monthly", Price = 10, Interval = 1, IntervalUnit = PriceIntervalUnit.Month } } });
        var portal = new PortalEcommerce.EcommerceController(new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider), null!, null!);

        var profile = await portal.GetUserPaymentProfile(customer.UserID, PaymentProfileTypeUi.CreditCard);
        (profile.Address, profile.City, profile.Country, profile.ZipCode) = ("1 Main Street", "Springfield", "US", "62701");
        profile.CreditCard = new CustomerPaymentProfileCreditCardUi { CardNumber = "4111111111111111", CardCode = "123", ExpirationDateMonth = MonthCodeUi.January, ExpirationDateYear = DateTime.UtcNow.Year + 3 };
        profile.ProfileType = ProfileTypeUi.Echeck;
        await portal.CreateCustomerPaymentProfile(customer.UserID, profile, null!);
        var card = (await portal.GetCustomerPaymentProfiles(customer.UserID)).Single();
        Assert.Equal((PaymentProfileTypeUi.CreditCard, "CreditCard XXXX1111"), (card.PaymentProfileType, card.Name));
        // With a payment profile the cart's checkout goes on to the summary, not to another profile.
        Assert.True(await portal.IsEcommerceCustomer(customer.UserID));

        var order = new NewSubscriptionUi
        {
            UserId = customer.UserID, PlanId = plan.PlanID, PriceId = store.GetProductPrices(plan.PlanID, false).Single().PriceId,
            PaymentProfileId = card.Id, NextBillingDateAt = DateTime.Today, Addons = [],
        };
        // The summary finds today's charge of the plan under the plan's id.
        Assert.Equal(plan.PlanID.ToString(), (await portal.GetNewSubscriptionSurcharge(order.ToPriceRequest())).OrderItems.Single().Id);
        await portal.NewSubscription(order);
        var row = (await portal.GetSubscriptionsDataSource(customer.UserID, null, false)).Single();
        Assert.Equal(("Basic", "Monthly", 10m), (row.Product, row.Term, row.Balance));
        var invoice = (await portal.GetSubscriptionNotPaidInvoices(customer.UserID, row.Id)).Single();
        Assert.Equal((10m, 10m, 0m), (invoice.Amount, invoice.UnpaidAmount, invoice.Payment));
        // The administrator's receivables dashboard lists the customer with what it owes.
        var owed = (await portal.GetBalanceReport()).Single();
        Assert.Equal((customer.UserID, "buyer", "Ann Buyer", 10m), (owed.UserId, owed.UserName, owed.Name, owed.CurrentBalance));
        // The summary asks again with the cart emptied by the purchase: nothing to quote.
        Assert.Equal(0m, (await portal.GetNewSubscriptionPrice(new NewSubscriptionPriceUi { UserId = customer.UserID, Addons = [] })).Amount);
    }
}
