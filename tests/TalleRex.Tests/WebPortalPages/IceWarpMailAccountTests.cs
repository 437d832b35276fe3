using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Accounts.Edit.Components;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The IceWarp editor of a mail account (part 073): the domain administrator box shows only where the
/// server allows it, the autoresponder's fields only while it responds (its period only for once-in-a-period), and
/// what the user picks is written into the account that the edit page saves.</summary>
public class IceWarpMailAccountTests
{
	[Fact]
	public async Task ResponderFieldsFollowTheRespondType_AndThePickLandsInTheAccount()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<EmailsList>();
		var account = new MailAccountUi { IsDomainAdminEnabled = false, IceWarpRespondType = IceWarpRespondType.Disabled };

		var cut = context.Render<IceWarp>();
		await cut.InvokeAsync(() => cut.Instance.BindMailAccount(account));

		string[] Fields() => cut.FindAll("label").Select(l => l.TextContent.Trim()).ToArray();
		Assert.Equal(["IceWarpAccountType", "IceWarpAccountState", "FullName", "IceWarpRespondType", "DeleteOnForward", "DeleteOlder", "ForwardOlder"], Fields());

		var respond = cut.FindComponent<EnumDropdownSelector<IceWarpRespondType>>();
		await cut.InvokeAsync(() => respond.Instance.ValueChanged.InvokeAsync(IceWarpRespondType.Always));
		Assert.Contains("ResponderSubject", Fields());
		Assert.DoesNotContain("RespondPeriodInDays", Fields());

		await cut.InvokeAsync(() => respond.Instance.ValueChanged.InvokeAsync(IceWarpRespondType.OnceInPeriod));
		Assert.Contains("RespondPeriodInDays", Fields());
		Assert.Equal(IceWarpRespondType.OnceInPeriod, account.IceWarpRespondType);
	}
}
