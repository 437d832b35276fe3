using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.JournalingRules;

/// <summary>
/// Represents the user interface for creating a new ExchangeServer journaling rule.
/// This class is the code-behind logic for the Create.razor component.
/// It handles form validation, data transfer, and interaction with the JournalingRulesController.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/journaling-rules/create")]
public partial class Create : ComponentBase
{
    /// <summary>
    /// The data model for the journaling rule being created.
    /// It's initialized to a new instance in OnInitialized.
    /// </summary>
    private ExchangeJournalingRuleUi? _model;

    /// <summary>
    /// Reference to the EditForm component, used for invoking validation.
    /// </summary>
    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm? _editForm;

    /// <summary>
    /// A boolean flag to control the loading/processing state of the form submission,
    /// typically used to disable the submit button during processing.
    /// </summary>
    private bool _isUpdating;

    /// <summary>
    /// The ID of the hosting plan package associated with the organization.
    /// This parameter is supplied from the URL query string.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// The ID of the organization item to which the journaling rule will be added.
    /// This parameter is supplied from the URL query string.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    /// <summary>
    /// A cascading parameter providing access to the service for performing
    /// background actions, often used for result notifications.
    /// </summary>
    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; } = default!;

    /// <summary>
    /// Injected service for managing and querying the application's current URI and navigation state.
    /// </summary>
    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    /// <summary>
    /// Injected service for performing API requests related to ExchangeServer journaling rules.
    /// </summary>
    [Inject]
    private IJournalingRulesController Controller { get; set; } = default!;

    /// <summary>
    /// Injected service for interacting with the browser's JavaScript runtime,
    /// typically used for displaying a toast error message.
    /// </summary>
    [Inject]
    private IJSRuntime Js { get; set; } = default!;

    /// <summary>
    /// Called after the component is initialized and before the first OnParametersSet call.
    /// Initializes the data model.
    /// </summary>
    protected override void OnInitialized()
    {
        // Created before the first render because the markup binds to members of the model
        // directly.
        _model = new ExchangeJournalingRuleUi();
        base.OnInitialized();
    }

    /// <summary>
    /// Navigates the user back to the ExchangeServer journaling rules list view.
    /// </summary>
    private void RedirectBack()
    {
        // The package and organization ids from the query string are passed back, so the list
        // reopens for the same organization.
        var backUrl = UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_Jrules,
            packageId: PackageId,
            orgItemId: OrgItemId
        );

        NavigationManager.NavigateTo(backUrl);
    }

    /// <summary>
    /// Validates the form, runs the task to create the rule as a background action.
    /// </summary>
    /// <param name="arg">The EditContext for the form.</param>
    private async Task CreateJournalingRule(EditContext arg)
    {
        try
        {
            // The form reference is set by the markup's @ref, so it exists by the time the submit
            // handler runs.
            var validated = await _editForm!.Validate();

            // When validation fails, nothing is sent and the flag is left false, so the form stays
            // editable and shows its validation messages.
            if (validated)
            {
                // Marks the save button as loading while the rule is being created.
                _isUpdating = true;

                // The rule is created inside the background action so its progress and success
                // notices are shown by that service; an exception that reaches this method is
                // caught below and shown with ErrorHelper.
                await BackgroundActions.RunActionAsync(
                    action: async () =>
                    {
                        // A null display name is sent as an empty string, so the controller always
                        // receives a non-null name even if validation lets an empty field through.
                        var id = await Controller.CreateJournaligRule(
                            OrgItemId,
                            _model!.DisplayName ?? string.Empty
                        );

                        // The settings page is opened for the newly created rule, and its id is
                        // formatted with the invariant culture so the query value does not depend
                        // on the current culture.
                        var nextURl = UrlInfo.BuildUrl(
                            Control.SpaceExchangeServer_JrulesSettings,
                            packageId: PackageId,
                            orgItemId: OrgItemId,
                            queryParams: new QueryParams
                            {
                                { QueryParam.Id, id.ToString(CultureInfo.InvariantCulture) }
                            }
                        );

                        // Navigation happens inside the action, so leaving for the settings page
                        // happens only after creation has returned an id; if creation throws, the
                        // user stays on this form.
                        NavigationManager.NavigateTo(nextURl);
                    },
                    initMessage: LocalizationHelper.Localize<Create>(this, "Init.Create"),
                    successMessage: LocalizationHelper.Localize<Create>(this, "Success.Create"),
                    errorMessagePrefix: ""
                );
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        // Runs after both a completed and a failed attempt, so the save button's loading state is
        // cleared once the background action returns or an exception has been shown as a toast.
        _isUpdating = false;
    }
}
