using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The mailbox delete dialog: the plan's quotas decide which of archive, forwarding and user archive
/// are offered, set or locked.
/// </summary>
public class MailboxDeleteServiceTests
{
	private static MailboxDeleteService Service(params string[] quotas)
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetAccount", new ExchangeAccount { AccountId = 9 })
			.On("GetExchangeMailboxPlan", new ExchangeMailboxPlan())
			.On("GetPackageContext", new PackageContext
			{
				GroupsArray = [],
				QuotasArray = quotas.Select(q => new QuotaValueInfo { QuotaName = q, QuotaAllocatedValue = 1, QuotaTypeId = 1 }).ToArray(),
			});
		var packages = new PackageContextService(fakes.Provider, new HttpContextAccessor { HttpContext = new DefaultHttpContext() });
		return new MailboxDeleteService(fakes.Provider, packages);
	}

	[Fact]
	public async Task Plan_quotas_offer_force_or_hide_each_delete_option()
	{
		// Archive forced (set, not shown), forwarding offered (shown, editable, off), user archive forced (set, locked).
		var service = Service("Exchange2013.EnableMailboxArchivingOnDeletion", "Exchange2013.ForceMailboxArchivingOnUserDeletion",
			"Exchange2013.EmailForwardingOnDeletion", "HostedSolution.ForceUserArchivingOnDeletion");
		var model = await service.GetMailboxDeleteModel(4, 7, 9);

		Assert.Equal((true, false), (model.Archive, model.ArchiveVisible));
		Assert.Equal((false, true, true), (model.EmailForwarding, model.EmailForwardingVisible, model.EmailForwardingEnabled));
		Assert.Equal((true, true, false), (model.ForceUserDelete, model.ArchiveUser, model.ArchiveUserEnabled));

		// Archive offered (shown, off), forwarding forced (set, locked).
		service = Service("Exchange2013.EnableMailboxArchivingOnDeletion",
			"Exchange2013.EmailForwardingOnDeletion", "Exchange2013.ForceEmailForwardingOnUserDeletion");
		model = await service.GetMailboxDeleteModel(4, 7, 9);

		Assert.Equal((false, true), (model.Archive, model.ArchiveVisible));
		Assert.Equal((true, true, false), (model.EmailForwarding, model.EmailForwardingVisible, model.EmailForwardingEnabled));
		Assert.False(model.ForceUserDelete);

		// Neither in the plan: both hidden.
		service = Service();
		model = await service.GetMailboxDeleteModel(4, 7, 9);
		Assert.Equal((false, false), (model.ArchiveVisible, model.EmailForwardingVisible));
	}
}
