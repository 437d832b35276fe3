using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;
using TalleRex.Core.WebPortal.Controllers.Shared;
using static TalleRex.Core.WebPortal.Client.Helpers.PasswordResetHelper;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Active user creation controls (part 065): where the password request goes. While the server has no
/// text messaging, the mobile choice is disabled and the request goes by e-mail whatever was chosen before.</summary>
public class ActiveUserSendToControlTests
{
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public async Task WithoutTextMessagingTheRequestGoesByEmail(bool twilio)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<ISystemController>((name, _) =>
			name == nameof(ISystemController.IsTwilioEnabled) ? Task.FromResult(twilio) : throw new InvalidOperationException(name)).Controller);

		// as the user role editor, its one caller, renders it: no mobile number asked here
		var cut = context.Render<SendToControl>(p => p
			.AddCascadingValue(new EditContext(new object()))
			.Add(x => x.ShouldSendRequest, true)
			.Add(x => x.IsMobileFieldRequired, false)
			.Add(x => x.SelectedOption, SendToOptions.Mobile));

		Assert.Equal(twilio, cut.Instance.SendMobile);
		Assert.Equal(!twilio, cut.Instance.SendEmail);
		Assert.Equal(!twilio, cut.Find("input[type=radio][value=Mobile]").HasAttribute("disabled"));
		Assert.Equal(!twilio, cut.Find("input[type=radio][value=Email]").HasAttribute("checked"));
	}
}
