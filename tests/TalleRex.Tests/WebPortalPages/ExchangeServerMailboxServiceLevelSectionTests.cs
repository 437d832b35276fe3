using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The service level section of a new Exchange Server mailbox (part 061): taking an existing user takes the
/// user's service level and VIP flag into the mailbox, and offers that level too only when the space has a quota
/// allocated for it.</summary>
public class ExchangeServerMailboxServiceLevelSectionTests
{
	[Theory]
	[InlineData(0)]
	[InlineData(5)]
	public async Task AUsersLevelIsTaken_AndOfferedOnlyWithAnAllocatedQuota(int allocated)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((_, _) =>
			Task.FromResult(new PackageContextUi { Groups = [ResourceGroupsUi.SharePoint] })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, args) => name switch
		{
			nameof(IOrganizationSharedController.GetOrganizationServiceLevels) => Task.FromResult(new[] { new ServiceLevelUi { LevelId = 1, LevelName = "Gold" } }),
			nameof(IOrganizationSharedController.GetSupportServiceLevel) => Task.FromResult(new ServiceLevelUi { LevelId = (int)args[0]!, LevelName = "Platinum" }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var (quotas, fake) = ControllerFake.Create<IPackageQuotasController>((name, _) =>
			name == nameof(IPackageQuotasController.GetQuotaByName) ? Task.FromResult(new QuotaValueInfoUi { QuotaAllocatedValue = allocated }) : throw new InvalidOperationException(name));
		context.Services.AddSingleton(quotas);
		var model = new OrgUserCreationModel();
		model.CreationOptions.ServiceLevelsVisible = true;

		var cut = context.Render<ServiceLevelSection>(p => p.Add(x => x.Model, model).Add(x => x.OrgItemId, 3).Add(x => x.PackageId, 2));
		cut.WaitForAssertion(() => Assert.Equal(["0", "1"], cut.FindAll("option").Select(o => o.GetAttribute("value"))));
		await cut.InvokeAsync(() => cut.Instance.ApplyOrganizationUser(new OrganizationUserUi { LevelId = 4, IsVIP = true }));

		Assert.Equal(new object?[] { 2, "ServiceLevel.Platinum" }, Assert.Single(fake.Calls).Args);
		Assert.Equal((4, true), (model.ServiceLevel, model.Vip));
		Assert.Equal(allocated != 0 ? new[] { "0", "1", "4" } : new[] { "0", "1" }, cut.FindAll("option").Select(o => o.GetAttribute("value")));
	}
}
