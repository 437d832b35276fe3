/*
 * Edits one user's hosted-organization Azure security policy. OnInitializedAsync fetches the
 * policy into the inherited Model. BuildRenderTree draws a form with one collapsible panel holding
 * three inputs bound to that Model. HandleSubmit sends the edited Model back and replaces it with
 * the object the save returns. Each input writes straight into Model through its ValueChanged
 * callback, so the object that is submitted is the same one the user edited, and IsLoading
 * brackets the fetch.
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

public class AzureSecurityPolicy : ControlBase<AzureSecurityPolicyUi>
{
	[Inject] protected IHostedOrganizationPoliciesController PoliciesController { get; set; } = default!;

	[Inject] private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; } = default!;

	[Inject] private IJSRuntime JS { get; set; } = default!;
	
	protected override async Task OnInitializedAsync()
	{
		// Set before the await so that the render Blazor performs while the fetch is still pending
		// already sees the loading state.
		IsLoading = true;
		try
		{
			Model = await PoliciesController.GetAzureSecurityPolicy(UserId);
			// Runs only when the fetch succeeds. A failed fetch skips the base initialisation,
			// leaves Model unchanged and shows a localized toast instead of throwing, and finally
			// still clears IsLoading.
			await base.OnInitializedAsync();
		}
		catch (Exception ex) { await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"]); }
		finally { IsLoading = false; }
	}
	/// <summary>
	/// Model! assumes a policy has loaded, and exceptions from the save are not caught here.
	/// Assigning the returned object means any values changed on save appear on the next render.
	/// </summary>
	protected override async Task HandleSubmit() { Model  = await PoliciesController.SaveAzureSecurityPolicy(UserId, Model!); }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Sequence numbers are fixed literals tied to each source position so Blazor's diffing can
		// match frames between renders, and the nested lambdas continue the same numbering.
		builder.OpenComponent<FormBase<AzureSecurityPolicyUi>>(0);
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
				// When no policy has loaded, for example after a failed fetch, the panel body
				// renders empty, so the lambdas below never read a null Model.
				if (Model != null)
				{
					bodyBuilder.OpenComponent<EditorWithLabelFor<string>>(10);
					// The For expression only names the bound property; Value and ValueChanged
					// carry the actual two-way binding.
					bodyBuilder.AddComponentParameter(11, "For", (Expression<Func<string>>)(() => Model.WorkspaceNameSuffix));
					bodyBuilder.AddComponentParameter(12, "ChildContent", (RenderFragment)(inputBuilder =>
					{
						inputBuilder.OpenComponent<TextInput<string>>(13);
						inputBuilder.AddComponentParameter(14, "Value", Model.WorkspaceNameSuffix);
						inputBuilder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.WorkspaceNameSuffix = value));
						inputBuilder.CloseComponent();
					}));
					bodyBuilder.CloseComponent();

					bodyBuilder.OpenComponent<EditorWithLabelFor<string>>(17);
					bodyBuilder.AddComponentParameter(18, "For", (Expression<Func<string>>)(() => Model.WorkspaceRegion));
					bodyBuilder.AddComponentParameter(19, "ChildContent", (RenderFragment)(inputBuilder =>
					{
						inputBuilder.OpenComponent<TextInput<string>>(20);
						inputBuilder.AddComponentParameter(21, "Value", Model.WorkspaceRegion);
						inputBuilder.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.WorkspaceRegion = value));
						inputBuilder.CloseComponent();
					}));
					bodyBuilder.CloseComponent();

					// Retention days is an int, so this field pairs EditorWithLabelFor<int> with
					// NumberInput<int> instead of a text input.
					bodyBuilder.OpenComponent<EditorWithLabelFor<int>>(24);
					bodyBuilder.AddComponentParameter(25, "For", (Expression<Func<int>>)(() => Model.WorkspaceRetentionDays));
					bodyBuilder.AddComponentParameter(26, "ChildContent", (RenderFragment)(inputBuilder =>
					{
						inputBuilder.OpenComponent<NumberInput<int>>(27);
						inputBuilder.AddComponentParameter(28, "Value", Model.WorkspaceRetentionDays);
						inputBuilder.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Model.WorkspaceRetentionDays = value));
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
