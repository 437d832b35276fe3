using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Public.PublicLinks.Components;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SchedulingInvitationsPolicy.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations;
using TalleRex.Core.WebPortal.Dto.Shared;
using IpAddressesIndex = TalleRex.Core.WebPortal.Client.Pages.Settings.IpAddresses.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Pages brought into the build: the system IP addresses page downloads the report of all servers,
/// the scheduling invitations list shows the user's invitations, and the peer password change link
/// shows whose password it sets once the link's policy is read.</summary>
public class IpAddressesInvitationsAndPasswordLinkPagesTests
{
	private static BunitContext Context()
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		return context;
	}

	[Fact]
	public async Task TheIpAddressesReportIsAskedForAllServers()
	{
		await using var context = Context();
		var (addresses, fake) = ControllerFake.Create<IIpAddressesController>((name, _) => name switch
		{
			nameof(IIpAddressesController.GetIPAddressesPaged) => Task.FromResult(new TablePagedDataUi<IPAddressInfoUi>
			{
				Data = [new() { AddressId = 1, ExternalIP = "192.0.2.10", ServerName = "web1" }], Total = 1
			}),
			nameof(IIpAddressesController.GenerateSystemIPAddressesReportExcel) => Task.FromResult(new byte[] { 1 }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(addresses);

		var cut = context.Render<IpAddressesIndex>();
		cut.WaitForAssertion(() => Assert.Contains("192.0.2.10", cut.Markup));
		await cut.FindAll("button").First(b => b.TextContent.Contains("DownloadReport")).ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Equal([0], Assert.Single(fake.Calls, c => c.Name == nameof(IIpAddressesController.GenerateSystemIPAddressesReportExcel)).Args));
	}

	[Fact]
	public async Task TheInvitationsListShowsTheUsersInvitations()
	{
		await using var context = Context();
		var (invitations, fake) = ControllerFake.Create<ISchedulingInvitationsController>((name, _) => name switch
		{
			nameof(ISchedulingInvitationsController.GetSchedulingInvitations) => Task.FromResult(new SchedulingInvitationUi[]
			{
				new() { SchedulingInvitationId = 1, TicketId = 4711, AssignedTechnicianMemberId = "tech.anna" }
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(invitations);

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/settings/policies/scheduling-invitations?userId=9");
		var cut = context.Render<InvitationList>();

		cut.WaitForAssertion(() => Assert.Contains("tech.anna", cut.Markup));
		Assert.Contains("4711", cut.Markup);
		Assert.Equal([9], fake.Calls.First(c => c.Name == nameof(ISchedulingInvitationsController.GetSchedulingInvitations)).Args);
	}

	[Fact]
	public async Task ThePasswordLinkShowsWhosePasswordItSets()
	{
		await using var context = Context();
		var (invitation, fake) = ControllerFake.Create<IAuthInvitationController>((name, _) => name switch
		{
			nameof(IAuthInvitationController.GetInviteUserPasswordPolicyByLinkCode) => Task.FromResult(new AuthResultBaseUi<InviteUserPasswordPolicyResultUi>
			{
				Result = new() { UserName = "bob@example.test", IsPeer = true }
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(invitation);

		var cut = context.Render<UserPeerPasswordChange>(p => p.Add(x => x.Link, "link-code"));

		cut.WaitForAssertion(() => Assert.Contains("bob@example.test", cut.Markup));
		Assert.Equal(["link-code", null], Assert.Single(fake.Calls).Args);
	}
}
