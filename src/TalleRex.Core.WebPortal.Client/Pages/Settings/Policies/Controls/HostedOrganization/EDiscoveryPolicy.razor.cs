/*
 * Edits one user's hosted-organization eDiscovery policy. The component loads the policy into the
 * inherited Model on initialisation and renders a form with one collapsible panel holding an hour
 * count and a folder name. On submit it posts Model back and keeps the object the save returns.
 * Inputs update Model in place through their ValueChanged callbacks, so no separate copy of the
 * edited values exists.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HostedOrganization;

public class EDiscoveryPolicy : ControlBase<EDiscoveryPolicyUi>
{
	[Inject] protected IHostedOrganizationPoliciesController PoliciesController { get; set; } = default!;

	[Inject] private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; } = default!;

	[Inject] private IJSRuntime JS { get; set; } = default!;
	
	protected override async Task OnInitializedAsync()
	{
		// Raised before the await so the render that happens while the request is pending shows
		// the loading state.
		IsLoading = true;
		try
		{
			Model  = await PoliciesController.GetEDiscoveryPolicy(UserId);
			// Skipped when the fetch throws. In that case Model keeps its previous value and the
			// error becomes a localized toast rather than an unhandled exception.
			await base.OnInitializedAsync();
		}
		catch (Exception ex) { await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"]); }
		finally { IsLoading = false; }
	}
	
	/// <summary>
	/// Relies on Model being loaded (Model!), and does not catch save failures itself. The save's
	/// return value replaces Model so the form shows what was stored.
	/// </summary>
	protected override async Task HandleSubmit() { Model  = await PoliciesController.SaveEDiscoveryPolicy(UserId, Model!); }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<FormBase<EDiscoveryPolicyUi>>(0);
		builder.AddComponentParameter(1, "Model", Model);
		builder.AddComponentParameter(2, "IsLoading", IsLoading);
		builder.AddComponentParameter(3, "UserId", UserId);
		builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
		builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
		{
			formBuilder.OpenComponent<CollapsedPanel>(6);
			formBuilder.AddAttribute(7, "Header", (RenderFragment)(headerBuilder =>
				headerBuilder.AddContent(8, LocalizationHelper.Localize(this, "Section_Header", null))));
			formBuilder.AddAttribute(9, "Body", (RenderFragment)(bodyBuilder =>
			{
				// Guards every field below: with a null Model the body stays empty instead of
				// throwing inside the render lambdas.
				if (Model != null)
				{
					bodyBuilder.OpenComponent<EditorWithLabelFor<int>>(10);
					// Link expiration is an int, hence NumberInput<int>; the For expression
					// identifies the property while Value/ValueChanged do the binding.
					bodyBuilder.AddComponentParameter(11, "For", (Expression<Func<int>>)(() => Model.LinkExpirationHours));
					bodyBuilder.AddComponentParameter(12, "ChildContent", (RenderFragment)(inputBuilder =>
					{
						inputBuilder.OpenComponent<NumberInput<int>>(13);
						inputBuilder.AddComponentParameter(14, "Value", Model.LinkExpirationHours);
						inputBuilder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Model.LinkExpirationHours = value));
						inputBuilder.CloseComponent();
					}));
					bodyBuilder.CloseComponent();

					// Numbering jumps to 17 here; any value works as long as each literal stays
					// unique and fixed for its position.
					bodyBuilder.OpenComponent<EditorWithLabelFor<string>>(17);
					bodyBuilder.AddComponentParameter(18, "For", (Expression<Func<string>>)(() => Model.ResultFolderName));
					bodyBuilder.AddComponentParameter(19, "ChildContent", (RenderFragment)(inputBuilder =>
					{
						inputBuilder.OpenComponent<TextInput<string>>(20);
						inputBuilder.AddComponentParameter(21, "Value", Model.ResultFolderName);
						inputBuilder.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ResultFolderName = value));
						inputBuilder.CloseComponent();
					}));
					bodyBuilder.CloseComponent();
				}
			}));
			formBuilder.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
