using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.NotificationGroups;
using TalleRex.Core.WebPortal.Client.Shared.Account;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.NotificationGroups;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Notification group pages (part 052): a new group is sent with the picked peers as its recipients; a plain
/// Save keeps the user on the page with a cleared form, so the next group does not take the previous recipients.</summary>
public class NotificationGroupCreatePageTests
{
	[Fact]
	public async Task PlainSave_SendsTheRecipients_ThenClearsThemForTheNextGroup()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		// The page sends the same model again after clearing it, so what each call sent is taken at the call.
		var sent = new List<(int UserId, string? Name, int[] Recipients)>();
		Task Record(NotificationGroupUi g)
		{
			sent.Add((g.UserId, g.Name, (g.Recipients ?? []).Select(r => r.Id).ToArray()));
			return Task.CompletedTask;
		}
		var (groups, _) = ControllerFake.Create<INotificationGroupsController>((name, args) => name switch
		{
			nameof(INotificationGroupsController.AddNotificationGroup) => Record((NotificationGroupUi)args[0]!),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(groups);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<PeersSelector>();
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/account/notification-groups/create?userId=3");

		var cut = context.Render<Create>();
		Task Save() => cut.FindAll("button").First(b => b.TextContent.Trim() == "SaveChanges").ClickAsync(new());
		cut.Find("input").Change("Ops");
		await cut.InvokeAsync(() => cut.FindComponent<Stub<PeersSelector>>().Instance.Parameters.Get(x => x.SelectedValuesChanged).InvokeAsync([5, 9]));
		await Save();
		cut.WaitForAssertion(() => Assert.Single(sent));
		Assert.Equal("", cut.Find("input").GetAttribute("value") ?? "");

		cut.Find("input").Change("Night shift");
		await Save();

		cut.WaitForAssertion(() => Assert.Equal(2, sent.Count));
		Assert.Equal((3, "Ops"), (sent[0].UserId, sent[0].Name));
		Assert.Equal([5, 9], sent[0].Recipients);
		Assert.Equal("Night shift", sent[1].Name);
		Assert.Empty(sent[1].Recipients);
		Assert.Contains("notification-groups/create", navigation.Uri);
	}
}
