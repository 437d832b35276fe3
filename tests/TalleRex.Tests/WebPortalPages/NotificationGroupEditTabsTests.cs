using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.NotificationGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A notification group's edit tabs (part 052): every tab but "Unknown" is shown, each leading to its own
/// page with the group's id and only the current one marked; on the small-screen selector, picking the current tab
/// stays put and another opens its page.</summary>
public class NotificationGroupEditTabsTests
{
	[Fact]
	public async Task EachTabLeadsToItsPage_AndOnlyAnotherTabNavigates()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		string Page(Control control) => UrlInfo.BuildUrl(control, userId: 2, queryParams: new() { { QueryParam.Id, "8" } });

		var cut = context.Render<NotificationGroupEditTabs>(p => p.Add(x => x.CurrentTab, NotificationGroupTabs.Devices).Add(x => x.NotificationGroupId, 8).Add(x => x.UserId, 2));

		var tabs = cut.FindComponent<NavTabs>().Instance.Items;
		Assert.Equal([Page(Control.NotificationGroups_Edit), Page(Control.NotificationGroups_Devices), Page(Control.NotificationGroups_ScheduledTasks)], tabs.Select(t => t.Url));
		Assert.Equal([false, true, false], tabs.Select(t => t.IsActive));

		var selector = cut.FindComponent<DropdownSelector<NotificationGroupTabs>>();
		await cut.InvokeAsync(() => selector.Instance.SelectedValueChanged.InvokeAsync(NotificationGroupTabs.Devices));
		Assert.Empty(navigation.History);
		await cut.InvokeAsync(() => selector.Instance.SelectedValueChanged.InvokeAsync(NotificationGroupTabs.ScheduledTasks));
		Assert.Equal("http://localhost/" + Page(Control.NotificationGroups_ScheduledTasks).TrimStart('/'), navigation.Uri);
	}
}
