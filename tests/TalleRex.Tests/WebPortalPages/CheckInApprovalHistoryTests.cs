using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.CheckIn.Tabs;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Check-in approval history (part 028): the bulk action applies only to pending entries; a selection
/// holding an entry already answered is refused with a notice and nothing is sent, while pending entries are
/// approved once confirmed.</summary>
public class CheckInApprovalHistoryTests
{
	[Fact]
	public async Task OnlyPendingEntriesCanBeApproved()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		var pending = new CheckInApprovalHistoryItemUi { Id = 1, Username = "ann", Status = "Pending" };
		var approved = new CheckInApprovalHistoryItemUi { Id = 2, Username = "bob", Status = "Approved" };
		var (checkIns, fake) = ControllerFake.Create<ICheckInController>((name, _) => name switch
		{
			nameof(ICheckInController.GetApprovalHistoryItems) => Task.FromResult(new TablePagedDataUi<CheckInApprovalHistoryItemUi> { Total = 2, Data = [pending, approved] }),
			nameof(ICheckInController.ApproveTimeEntryPoint) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(checkIns);

		var cut = context.Render<ApprovalHistory>(p => p.Add(x => x.RequestId, 7));
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(ICheckInController.GetApprovalHistoryItems)));
		var table = cut.FindComponent<SimpleTable<CheckInApprovalHistoryItemUi>>();
		var action = cut.FindComponent<Dropdown<ApprovalRequestAction?>>();
		var apply = () => cut.FindAll("button").Single(b => b.TextContent.Trim() == "Apply");

		await cut.InvokeAsync(() => table.Instance.OnSelectedChanged.InvokeAsync([pending, approved]));
		await cut.InvokeAsync(() => action.Instance.SelectedKeyChanged.InvokeAsync(ApprovalRequestAction.Approve));
		apply().Click();
		Assert.Single(context.JSInterop.Invocations, i => i.Identifier == "alert");
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(ICheckInController.ApproveTimeEntryPoint));

		await cut.InvokeAsync(() => table.Instance.OnSelectedChanged.InvokeAsync([pending]));
		apply().Click();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(ICheckInController.ApproveTimeEntryPoint)));
		Assert.Equal([1], (int[])fake.Calls.Single(c => c.Name == nameof(ICheckInController.ApproveTimeEntryPoint)).Args[0]!);
		Assert.Equal(7, ((CheckInApprovalRequestFilters)fake.Calls[0].Args[0]!).RequestId);
	}
}
