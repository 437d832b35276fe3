/*
 * Loads an existing Microsoft 365 group, chosen by the orgItemId and id query values, into the
 * same editor and button layout that creation uses, and saves changes back. OnInitializedAsync
 * fetches the model. Until the model arrives the container shows only a spinner, and after that it
 * renders the form. A valid submit runs HandleSubmit, which updates the group, shows a toast and
 * returns to the groups list. The load and the save share _isLoading, which drives the spinner and
 * the save button state.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Threading.Tasks;
using JsHelper = TalleRex.Core.WebPortal.Components.Helpers.JsHelper;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Groups;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/microsoft-365/microsoft365-groups/edit")]
public class Edit : ComponentBase
{
	private PageContainerExt _container;
	private bool _isLoading;

	[Inject] private IJSRuntime? Js { get; set; }
	[Inject] private NavigationManager NavigationManager { get; set; }
	[Inject] private IMicrosoft365GroupsController Microsoft365GroupsController { get; set; }
	[Inject] private IStringLocalizer<Edit> L { get; set; }

	/// <summary>
	/// Null until OnInitializedAsync has loaded it. The render tree checks it to choose between the
	/// spinner and the form.
	/// </summary>
	private Microsoft365GroupUi Model { get; set; }

	[Parameter]
	[SupplyParameterFromQuery(Name = "orgItemId")]
	public int OrgItemId { get; set; }
	
	/// <summary>
	/// Group identifier taken from the id query value; null when the query has no id.
	/// </summary>
	[Parameter]
	[SupplyParameterFromQuery(Name = "id")] 
	public string Id { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<PageContainerExt>(0);
		builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_Microsoft365_Group_Edit);
		builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
		builder.AddComponentParameter(3, "ContainerClass", "w-75 ml-auto mr-auto");
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(containerBuilder =>
		{
			// Returning here keeps the form from being built around a null model.
			if (Model == null)
			{
				containerBuilder.OpenComponent<Spinner>(5);
				containerBuilder.CloseComponent();
				return;
			}

			containerBuilder.OpenComponent<EditForm>(6);
			containerBuilder.AddComponentParameter(7, "Model", (object)Model);
			containerBuilder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(HandleSubmit)));
			containerBuilder.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
			{
				formBuilder.OpenComponent<Microsoft365GroupEdit>(10);
				formBuilder.AddComponentParameter(11, "OrgItemId", OrgItemId);
				formBuilder.AddComponentParameter(12, "IsNew", false);
				formBuilder.AddComponentParameter(13, "Model", Model);
				formBuilder.AddComponentParameter(14, "ModelChanged", EventCallback.Factory.Create<Microsoft365GroupUi>(this, value => Model = value));
				formBuilder.CloseComponent();

				formBuilder.OpenComponent<SubmitButtonsPanel>(15);
				formBuilder.AddComponentParameter(16, "ShowSaveButton", true);
				formBuilder.AddComponentParameter(17, "ShowCancelAndExitButton", true);
				formBuilder.AddComponentParameter(18, "IsSaveLoading", _isLoading);
				formBuilder.AddComponentParameter(19, "SaveButtonText", LocalizationHelper.Localize<Edit>(this, "Submit", null));
				// Passes AuthAccessType.Edit as SaveAccess, which the create page leaves unset.
				formBuilder.AddComponentParameter(20, "SaveAccess", (AuthAccessType?)AuthAccessType.Edit);
				formBuilder.AddComponentParameter(21, "OnCancelAndExitClick", EventCallback.Factory.Create(this, () =>
					NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_Microsoft365_Groups, orgItemId: OrgItemId))));
				formBuilder.CloseComponent();
			}));
			containerBuilder.CloseComponent();
		}));
		builder.AddComponentReferenceCapture(22, value => _container = (PageContainerExt)value);
		builder.CloseComponent();
	}
	
	/// <summary>
	/// The finally block clears the flag even when the fetch throws. The exception is not caught
	/// here, and Model is left null.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		_isLoading = true;
		
		try
		{
			Model = await Microsoft365GroupsController.GetMicrosoft365Group( OrgItemId, Id );	
		}
		finally
		{
			_isLoading = false;
		}
		
	}
	
	/// <summary>
	/// Unlike creation, the update is not followed by a wait before the toast and navigation. An
	/// exception from the update or the toast becomes an error toast, and the user stays on the
	/// form with their edits.
	/// </summary>
	private async Task HandleSubmit()
	{
		try
		{
			_isLoading = true;
					
			await Microsoft365GroupsController.UpdateMicrosoft365Group(OrgItemId, Model);
					
			var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_Microsoft365_Groups, orgItemId: OrgItemId);
			await JsHelper.ToastSuccess(Js, L["GroupUpdateSuccess"]);
			NavigationManager.NavigateTo(url);
		}
		catch (Exception ex)
		{
			await ErrorHelper.ToastError(Js, ex);
		}
		finally
		{
			_isLoading = false;
		}
	}
}
