/*
 * Renders the page for creating a Microsoft 365 group under the organization item named by the
 * orgItemId query value. A validating form sits inside a page container and holds the shared group
 * editor and a save/cancel button panel. A valid submit runs HandleSubmit. Model is the state that
 * the form and the editor share. The _isLoading flag drives both the container spinner and the
 * save button's busy state while the create call runs.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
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
[Route("/organizations/microsoft-365/microsoft365-groups/create")]
public class Create : ComponentBase
{
	private PageContainerExt _container;
	private bool _isLoading;

	[Inject] private IJSRuntime Js { get; set; }
	[Inject] private NavigationManager NavigationManager { get; set; }
	[Inject] private IMicrosoft365GroupsController Microsoft365GroupsController { get; set; }
	[Inject] private IStringLocalizer<Create> L { get; set; }

	protected Microsoft365GroupUi Model { get; set; } = new();

	/// <summary>
	/// Read from the query string; if orgItemId is absent, it stays 0.
	/// </summary>
	[Parameter]
	[SupplyParameterFromQuery(Name = "orgItemId")]
	public int OrgItemId { get; set; }

	/// <summary>
	/// The builder's sequence numbers must stay unique and unchanged between renders, because
	/// Blazor diffs the tree by them.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<PageContainerExt>(0);
		builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_Microsoft365_Group_Create);
		builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
		builder.AddComponentParameter(3, "ContainerClass", "w-75 ml-auto mr-auto");
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(containerBuilder =>
		{
			containerBuilder.OpenComponent<EditForm>(5);
			containerBuilder.AddComponentParameter(6, "Model", (object)Model);
			containerBuilder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(HandleSubmit)));
			containerBuilder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
			{
				formBuilder.OpenComponent<Microsoft365GroupEdit>(9);
				formBuilder.AddComponentParameter(10, "OrgItemId", OrgItemId);
				formBuilder.AddComponentParameter(11, "IsNew", true);
				formBuilder.AddComponentParameter(12, "Model", Model);
				// Stores the editor's replacement model, so the next render passes that instance
				// to both the form and the editor.
				formBuilder.AddComponentParameter(13, "ModelChanged", EventCallback.Factory.Create<Microsoft365GroupUi>(this, value => Model = value));
				formBuilder.CloseComponent();

				formBuilder.OpenComponent<SubmitButtonsPanel>(14);
				formBuilder.AddComponentParameter(15, "ShowSaveButton", true);
				formBuilder.AddComponentParameter(16, "ShowCancelAndExitButton", true);
				formBuilder.AddComponentParameter(17, "IsSaveLoading", _isLoading);
				formBuilder.AddComponentParameter(18, "SaveButtonText", LocalizationHelper.Localize<Create>(this, "Submit", null));
				// Cancel leaves without saving and goes to the groups list for the same
				// organization item.
				formBuilder.AddComponentParameter(19, "OnCancelAndExitClick", EventCallback.Factory.Create(this, () =>
					NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_Microsoft365_Groups, orgItemId: OrgItemId))));
				formBuilder.CloseComponent();
			}));
			containerBuilder.CloseComponent();
		}));
		builder.AddComponentReferenceCapture(20, value => _container = (PageContainerExt)value);
		builder.CloseComponent();
	}
	
	/// <summary>
	/// Runs only after the form validates. The flag is set before the first await, so the event's
	/// automatic re-render shows the spinner during the create call and the wait. Any exception,
	/// including one from the toast, becomes an error toast, and the user stays on the form. The
	/// finally block clears the flag either way.
	/// </summary>
	private async Task HandleSubmit()
	{
		try
		{
			_isLoading = true;
			await Microsoft365GroupsController.CreateMicrosoft365Group(OrgItemId, Model);
					
			// Sleep to make creation of group in AD and in Purview by background job
			await Task.Delay(3000);

			var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_Microsoft365_Groups, orgItemId: OrgItemId);
			await JsHelper.ToastSuccess(Js, L["GroupCreatedSuccess"]);
			NavigationManager.NavigateTo( url );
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
