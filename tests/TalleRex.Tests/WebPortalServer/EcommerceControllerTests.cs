using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Ecommerce;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Ecommerce;
using static TalleRex.Tests.WebPortalServer.ServerFakes;
using EcommerceController = TalleRex.Core.WebPortal.Server.Controllers.Ecommerce.EcommerceController;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A new subscription from the shop page sends a payment profile or subscription id of 0 as "none".
/// </summary>
public class EcommerceControllerTests
{
	private static async Task<(object? PaymentProfileId, object? SubscriptionId)> Send(int? paymentProfileId, int subscriptionId)
	{
		var (ecommerce, calls) = Answering<IEcommerceController>();
		var (proxies, proxyAnswers) = Answering<IProxyProvider>();
		proxyAnswers.Values["get_Ecommerce"] = new esEcommerce(ecommerce, null!, null!, new SecurityContext());

		await new EcommerceController(proxies, null!, null!).NewSubscription(new NewSubscriptionUi
		{
			PaymentProfileId = paymentProfileId, SubscriptionId = subscriptionId, Addons = [], Address = new(),
		});

		object?[] args = calls.Calls.Single(c => c.Name == "NewSubscription").Args;
		return (args[4], args[8]);
	}

	[Fact]
	public async Task Zero_or_negative_ids_are_sent_as_none_and_real_ids_as_they_are()
	{
		Assert.Equal((null, null), await Send(0, 0));
		Assert.Equal((null, (object?)3), await Send(-2, 3));
		Assert.Equal(((object?)9, (object?)3), await Send(9, 3));
	}
}
