using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.PolicySettings;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Database;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The name input bound to a naming policy (053, on the database pages): the policy's prefix and suffix, with
/// their user placeholders filled in for the user of the address, wrap the typed name that the input hands back.</summary>
public class TextInputWithPolicySettingsTests
{
	[Fact]
	public async Task TheTypedName_IsHandedBackWithinTheFilledPrefixAndSuffix()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((name, _) => name == nameof(IMenuController.GetDefaults)
			? Task.FromResult(new MenuDefaults { UserId = 7 })
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDatabasePoliciesController>((name, args) => name == nameof(IDatabasePoliciesController.GetMsSqlPolicySettings) && (int)args[0]! == 7
			? Task.FromResult(new DatabasePolicyUi { DatabaseNamePolicy = new() { Prefix = "db[USER_ID]_", Suffix = "_[user_name]" } })
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((name, args) => name == nameof(IUsersController.GetUserInfo) && (int?)args[0] == 7
			? Task.FromResult(new UserUi { UserId = 7, UserName = "ann" })
			: throw new InvalidOperationException(name)).Controller);
		var form = new UserUi { UserName = "" };
		var sent = new List<string>();

		var cut = context.Render<TextInputWithPolicySettings>(p => p.Add(x => x.PolicySettingsType, PolicySettingsType.MsSQLNamePolicy)
			.Add(x => x.Input, "").Add(x => x.InputExpression, () => form.UserName).Add(x => x.InputChanged, v => sent.Add(v))
			.AddCascadingValue(new EditContext(form)));

		cut.WaitForAssertion(() => Assert.Equal(["db7_", "_ann"], cut.FindAll(".input-group-text").Select(s => s.TextContent)));
		cut.Find("input").Input("shop");

		Assert.Equal(["db7_shop_ann"], sent);
	}
}
