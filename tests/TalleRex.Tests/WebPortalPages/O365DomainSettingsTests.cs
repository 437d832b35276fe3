using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DomainNames.O365DomainSettings;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The O365 settings of an organization domain (part 014): a domain not yet in O365 can be added only while
/// the organization has O365 domains left; with none left the page warns, hides the type and blocks the save, and
/// otherwise choosing Authoritative and saving adds the domain to O365.</summary>
public class O365DomainSettingsTests
{
	[Theory]
	[InlineData(5, true)]
	[InlineData(4, false)]
	public async Task ANewDomainIsAddedOnlyWhileO365DomainsAreLeft(int used, bool exhausted)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (domains, fake) = ControllerFake.Create<IOrganizationDomainController>((name, _) => name switch
		{
			nameof(IOrganizationDomainController.GetOrganizationDomainWithComparing) => Task.FromResult(new OrganizationDomainNameUi { DomainId = 8, OrgItemId = 4, DomainName = "shop.example.com", MosDomainType = MosDomainTypesUi.NotSet }),
			nameof(IOrganizationDomainController.IsMosEnabled) => Task.FromResult(true),
			nameof(IOrganizationDomainController.AddO365Domain) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(domains);
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((_, _) => Task.FromResult(false)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => name == nameof(IOrganizationSharedController.GetCachedOrganizationStatistics)
			? Task.FromResult(new OrganizationStatisticsUi { AllocatedO365Domains = 5, O365Domains = used })
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IMicrosoftOnlineSharedController>((_, _) => Task.FromResult(true)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDomainController>((name, _) => throw new InvalidOperationException(name)).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?packageId=2&orgItemId=4&id=8");

		var cut = context.Render<O365DomainSettings>();
		cut.WaitForAssertion(() => cut.FindComponent<SubmitButtonsPanel>());
		var warned = context.JSInterop.Invocations.Any(i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "warning");
		Assert.Equal(exhausted, warned);
		Assert.Equal(exhausted, cut.FindComponents<DropdownSelector<MosDomainTypesUi?>>().Count == 0);
		if (exhausted)
		{
			Assert.True(cut.FindComponent<SubmitButtonsPanel>().Instance.IsSaveButtonDisabled);
			return;
		}

		Assert.True(cut.FindComponent<SubmitButtonsPanel>().Instance.IsSaveButtonDisabled);
		await cut.InvokeAsync(() => cut.FindComponent<DropdownSelector<MosDomainTypesUi?>>().Instance.SelectedValueChanged.InvokeAsync(MosDomainTypesUi.Authoritative));
		var save = cut.FindComponent<SubmitButtonsPanel>();
		Assert.False(save.Instance.IsSaveButtonDisabled);
		await cut.InvokeAsync(() => save.Instance.OnSaveClick.InvokeAsync());
		Assert.Equal(new object?[] { 4, 8 }, fake.Calls.Single(c => c.Name == nameof(IOrganizationDomainController.AddO365Domain)).Args);
	}
}
