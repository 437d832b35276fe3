using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.WebPolicies;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The web policy (016, web policies): the editable extensions stored as a comma list are edited one per
/// line, sent as a comma list and shown one per line again once saved; the custom headers are sent trimmed, without
/// the rows of blank key.</summary>
public class WebPolicyTests
{
	[Fact]
	public async Task ExtensionsAreEditedPerLineAndSavedJoined_AndBlankHeadersAreDropped()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var policy = new WebPolicyUi
		{
			Source = SettingsSource.OverrideHost,
			GeneralSettings = new WebPolicyGeneralSettingsUi { LetsEncryptUseSpaceOwnerEmail = true },
			FileManagerSettings = new FileManagerSettingsUi { EditableExtensions = "txt,html" },
			CustomHeaders = [new HttpHeaderUi { Key = " X-Frame ", Value = " DENY " }, new HttpHeaderUi { Key = "  ", Value = "lost" }]
		};
		string? sentExtensions = null;
		(string, string)[] sentHeaders = [];
		var (controller, fake) = ControllerFake.Create<IWebPoliciesController>((name, args) =>
		{
			if (name == nameof(IWebPoliciesController.GetWebPolicySettings))
				return Task.FromResult(policy);
			var sent = (WebPolicyUi)args[1]!;
			sentExtensions = sent.FileManagerSettings.EditableExtensions;
			sentHeaders = sent.CustomHeaders.Select(h => (h.Key, h.Value)).ToArray();
			return Task.FromResult(new WebPolicyUi { Source = sent.Source, GeneralSettings = sent.GeneralSettings, FileManagerSettings = new() { EditableExtensions = sentExtensions } });
		});
		context.Services.AddSingleton(controller);

		var cut = context.Render<WebPolicy>(p => p.Add(x => x.UserId, 1));
		string perLine = "txt" + Environment.NewLine + "html";
		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("textarea"), t => t.GetAttribute("value") == perLine));
		var extensions = cut.FindAll("textarea").Single(t => t.GetAttribute("value") == perLine);

		extensions.Change(perLine + Environment.NewLine + "php");
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IWebPoliciesController.SaveWebPolicySettings)));
		Assert.Equal("txt,html,php", sentExtensions);
		Assert.Equal([("X-Frame", "DENY")], sentHeaders);
		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("textarea"), t => t.GetAttribute("value") == perLine + Environment.NewLine + "php"));
	}
}
