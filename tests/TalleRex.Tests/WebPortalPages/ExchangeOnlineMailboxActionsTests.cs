using System.Linq.Expressions;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.TableActions;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Shared.Mail;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Online mailbox table actions (part 055): the action list holds the space's actions but never
/// "none"; an action with no mailbox selected only warns, and switching e-mail security off is sent once for the
/// selected mailboxes by user principal name.</summary>
public class ExchangeOnlineMailboxActionsTests
{
	[Fact]
	public async Task EmailSecurityOffIsSentForTheSelectedMailboxesOnly()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IExchangeOnlineMailboxController>((name, _) => name switch
		{
			nameof(IExchangeOnlineMailboxController.GetExchangeOnlineMailboxActions) => Task.FromResult(new[] { EOMailboxActionTypes.None, EOMailboxActionTypes.UnsetEmailSecurity, EOMailboxActionTypes.ConvertMailbox }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var (security, fake) = ControllerFake.Create<IEmailSecurityController>((name, _) => name switch
		{
			nameof(IEmailSecurityController.SetEmailSecurityForMultipleUsers) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(security);
		EOMailboxRow[] rows = [new() { AccountId = 1, UserPrincipalName = "ann@contoso.test" }, new() { AccountId = 2, UserPrincipalName = "bob@contoso.test" }, new() { AccountId = 3, UserPrincipalName = "cid@contoso.test" }];
		var table = context.Render<SimpleTable<EOMailboxRow>>(p => p
			.Add(x => x.Selectable, true)
			.Add(x => x.ShowInPanel, false)
			.Add(x => x.Data, () => Task.FromResult(rows))
			.Add(x => x.Columns, b =>
			{
				b.OpenComponent<SimpleColumn<EOMailboxRow>>(0);
				b.AddAttribute(1, nameof(SimpleColumn<EOMailboxRow>.For), (Expression<Func<EOMailboxRow, object>>)(r => r.UserPrincipalName));
				b.CloseComponent();
			})
			.Add(x => x.ActionsBar, b =>
			{
				b.OpenComponent<EOMailboxActions>(0);
				b.AddAttribute(1, nameof(EOMailboxActions.OrgItemId), 7);
				b.AddAttribute(2, nameof(EOMailboxActions.PackageId), 2);
				b.CloseComponent();
			}));
		table.WaitForAssertion(() => Assert.Contains("cid@contoso.test", table.Markup));

		var cut = table.FindComponent<EOMailboxActions>();
		var picker = cut.FindComponent<DropdownSelector<EOMailboxActionTypes>>();
		cut.WaitForAssertion(() => Assert.Equal([EOMailboxActionTypes.UnsetEmailSecurity, EOMailboxActionTypes.ConvertMailbox], picker.Instance.Items.Select(i => i.Key)));
		await cut.InvokeAsync(() => picker.Instance.OnItemSelected.InvokeAsync(EOMailboxActionTypes.UnsetEmailSecurity));
		Assert.Empty(fake.Calls);
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "warning"));

		await table.InvokeAsync(() => table.Instance.SelectWhere(r => r.AccountId != 2));
		await cut.InvokeAsync(() => picker.Instance.OnItemSelected.InvokeAsync(EOMailboxActionTypes.UnsetEmailSecurity));

		var call = Assert.Single(fake.Calls);
		Assert.Equal(7, (int)call.Args[0]!);
		Assert.Equal(["ann@contoso.test", "cid@contoso.test"], (string[])call.Args[1]!);
		Assert.Equal(false, call.Args[2]);
		Assert.Equal(EOMailboxActionTypes.None, picker.Instance.SelectedValue);
	}

	[Fact]
	public async Task AFailedEmailSecurityChangeIsToastedAsAnError()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IEmailSecurityController>((name, _) => name switch
		{
			nameof(IEmailSecurityController.SetEmailSecurityForMultipleUsers) => Task.FromException(new InvalidOperationException("refused")),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var cut = context.Render<SecurityMailboxAction>(p => p
			.Add(x => x.OrgItemId, 7)
			.Add(x => x.SelectedItems, [new EOMailboxRow { AccountId = 1, UserPrincipalName = "ann@contoso.test" }]));

		await cut.InvokeAsync(() => cut.Instance.SetEmailSecurity(true));

		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "error"));
	}
}
