using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.HostedSolution;
using ExchangeAccountType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Mailbox types: room, equipment and shared mailboxes are offered only by the plan's quotas, and a
/// batch change of type is refused as a whole when the organization's allocation can't hold it,
/// counting only the accounts not of that type already.
/// </summary>
public class ExchangeMailboxServiceTests
{
	private static (ExchangeMailboxService, OrganizationServiceFakes) Service(params (string Name, int Allocated)[] quotas)
	{
		var fakes = new OrganizationServiceFakes().On("GetPackageContext", new PackageContext
		{
			GroupsArray = [],
			QuotasArray = quotas.Select(q => new QuotaValueInfo { QuotaName = q.Name, QuotaAllocatedValue = q.Allocated }).ToArray(),
		});
		var packages = new PackageContextService(fakes.Provider, new HttpContextAccessor { HttpContext = new DefaultHttpContext() });
		return (new ExchangeMailboxService(packages, fakes.Provider, null!, null!), fakes);
	}

	[Fact]
	public async Task Types_follow_the_plan_quotas_and_a_batch_type_change_must_fit_the_allocation()
	{
		// Room and equipment need a non-consumer plan with resource mailboxes; shared needs its own quota.
		var (service, _) = Service(("Exchange2007.IsConsumer", 0), ("Exchange2013.ResourceMailboxes", 5), ("Exchange2013.SharedMailboxes", 2));
		Assert.Equal([ExchangeAccountType.Mailbox, ExchangeAccountType.Room, ExchangeAccountType.Equipment, ExchangeAccountType.SharedMailbox],
			await service.GetExchangeMailboxTypes(1));
		(service, _) = Service(("Exchange2007.IsConsumer", 1), ("Exchange2013.ResourceMailboxes", 5), ("Exchange2013.SharedMailboxes", 0));
		Assert.Equal([ExchangeAccountType.Mailbox], await service.GetExchangeMailboxTypes(1));

		// 3 shared allowed, 2 made: of accounts 4 (shared already) and 5 only 5 adds one, so it fits.
		(service, var fakes) = Service();
		fakes.On("GetOrganizationStatisticsByOrganization", new OrganizationStatistics { AllocatedSharedMailboxes = 3, CreatedSharedMailboxes = 2 });
		fakes.Table["GetAccount"] = args => new ExchangeAccount
		{
			AccountId = (int)args[1],
			AccountType = (int)args[1] == 4 ? TalleRex.Providers.Base.HostedSolution.ExchangeAccountType.SharedMailbox : TalleRex.Providers.Base.HostedSolution.ExchangeAccountType.Mailbox,
		};
		fakes.On("SetMailboxType", 0);
		await service.SetMailboxTypeForMultipleUsers(7, [4, 5], ExchangeAccountType.SharedMailbox);
		Assert.Equal([(4, 10), (5, 10)], fakes.Calls.Where(c => c.Name == "SetMailboxType").Select(c => ((int)c.Args[1], (int)c.Args[2])));

		// Accounts 5 and 6 would make 4 of 3: refused before any account changes.
		fakes.Calls.Clear();
		var refused = await Assert.ThrowsAsync<ApiException>(() => service.SetMailboxTypeForMultipleUsers(7, [5, 6], ExchangeAccountType.SharedMailbox));
		Assert.Equal(-2607, Assert.Single(refused.Errors).Code);
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "SetMailboxType");

		// An unlimited allocation passes; the first failed change stops the batch with its code.
		fakes.On("GetOrganizationStatisticsByOrganization", new OrganizationStatistics { AllocatedMailboxes = -1 });
		fakes.On("SetMailboxType", -5);
		fakes.Calls.Clear();
		var failed = await Assert.ThrowsAsync<ApiException>(() => service.SetMailboxTypeForMultipleUsers(7, [5, 6], ExchangeAccountType.Mailbox));
		Assert.Equal(-5, Assert.Single(failed.Errors).Code);
		Assert.Single(fakes.Calls, c => c.Name == "SetMailboxType");
	}
}
