/*
 * Shows a key icon linking to the documentation passwords page for the partner org user, but only
 * once the server reports the button as enabled.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class PasswordManagerButton : ComponentBase
{
	[Inject] private IDocPasswordsController DocPasswords { get; set; } = null!;
	[Inject] private IconsService IconsService { get; set; } = null!;

	private PasswordManagerButtonUi? _model;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Renders nothing while the model is still loading, when the controller returns null, or
		// when Enabled is false.
		if (_model != null && _model.Enabled)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "buttons-container");
			builder.OpenElement(2, "a");
			builder.AddAttribute(3, "class", "header-icon header-icon-checking");
			builder.AddAttribute(4, "href", UrlInfo.BuildUrl(Control.DocumentationPasswords_Index, _model.PartnerOrgUserId, null, null, null));
			builder.OpenElement(5, "i");
			builder.AddAttribute(6, "class", IconsService.Class(IconUi.Key, IconSize.Large));
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
		}
	}

	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();
		// Blazor renders once before this await completes and again after it, so the button can
		// appear only on the later render.
		_model = await DocPasswords.GetPasswordManagementButton();
	}
}
