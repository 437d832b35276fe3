/*
 * Adds or edits a single organization service level, with the mode chosen by whether the "id"
 * query value is positive. On initialization it either fetches the existing record or starts a
 * blank model, shows any error as a toast and then clears the loading flag. Save validates the
 * form, calls update or add, and shows a localized success toast. It then either returns to the
 * list or, after an add, switches the URL to the edit route for the new id so that later saves
 * update the record instead of adding it again.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.OrganizationServiceLevelPolicy;

[Authorize]
[Authorize(Policy = "AccessToPolicies")]
[Layout(typeof(MainLayout))]
[Route("/settings/policies/hosted-organization-service-levels-policy/add")]
[Route("/settings/policies/hosted-organization-service-levels-policy/edit")]
public partial class Edit : ComponentBase
{
    private bool _isLoading = true;
    private bool _isSaveLoading;
    private bool _isSaveAndExitLoading;

    private EditForm _form = null!;
    private SubmitButtonsPanel _submitButtonsPanel = null!;

    private OrganizationServiceLevelUi? _model;

    [Inject]
    protected IJSRuntime Js { get; set; } = null!;

    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    protected IOrganizationServiceLevelsController OrganizationServiceLevelsController { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    /// <summary>
    /// Id stays 0 when the query has no "id", so a missing, zero or negative id means add mode.
    /// </summary>
    private bool IsEditMode => Id > 0;
    private Control Control => IsEditMode
        ? Control.UserAccountPolicySettings_HostedOrganizationServiceLevelsPolicyEdit
        : Control.UserAccountPolicySettings_HostedOrganizationServiceLevelsPolicyAdd;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Add mode makes no server call. If the fetch fails, _model stays null, and Save then
            // returns without doing anything.
            _model = IsEditMode
                ? await OrganizationServiceLevelsController.GetOrganizationServiceLevel(Id)
                : new OrganizationServiceLevelUi();
        }
        catch (Exception ex)
        {
            await Helpers.ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task Save()
    {
        if (_model == null)
        {
            return;
        }

        try
        {
            // The spinner is disposed when the try block ends, so it is hidden on every exit,
            // including the early return on invalid input and the catch path.
            await using var spinner = await JsHelper.ShowSpinner(Js);

            // The button that submitted decides which one shows a busy state; the finally block
            // resets both flags whatever the outcome.
            _isSaveLoading = _submitButtonsPanel.IsSaveSubmit;
            _isSaveAndExitLoading = _submitButtonsPanel.IsSaveAndExitSubmit;

            var isValid = await _form.Validate();
            if (!isValid)
            {
                return;
            }

            if (IsEditMode)
            {
                await OrganizationServiceLevelsController.UpdateOrganizationServiceLevel(_model);

                await JsHelper.ToastSuccess(Js,
                    message: LocalizationHelper.LocalizeFormat<Edit>(this, "Success_Updated", _model.Name!),
                    timeout: 5000);
            }
            else
            {
                // The returned id is kept on the model so the navigation below can point at the
                // new record.
                _model.Id = await OrganizationServiceLevelsController.AddOrganizationServiceLevel(_model);

                await JsHelper.ToastSuccess(Js,
                    message: LocalizationHelper.LocalizeFormat<Edit>(this, "Success_Added", _model.Name!),
                    timeout: 5000);
            }

            if (_submitButtonsPanel.IsSaveAndExitSubmit)
            {
                NavigateToIndex();
            }
            else if (!IsEditMode)
            {
                // For example, if the add returns 42, the page moves to the edit route with id=42
                // and replace: true. The add URL is dropped from history, and the next Save takes
                // the update branch.
                NavigationManager.NavigateTo(
                    UrlInfo.BuildUrl(Control.UserAccountPolicySettings_HostedOrganizationServiceLevelsPolicyEdit, queryParams: new QueryParams
                    {
                        { QueryParam.Id, _model.Id.ToString(CultureInfo.InvariantCulture) },
                    }),
                    forceLoad: false,
                    replace: true);
            }
        }
        catch (Exception ex)
        {
            await Helpers.ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
        }
        finally
        {
            _isSaveLoading = false;
            _isSaveAndExitLoading = false;
        }
    }

    private void NavigateToIndex()
    {
        // Goes back to the policy list route without forcing a full page reload.
        NavigationManager.NavigateTo(
            UrlInfo.BuildUrl(Control.UserAccountPolicySettings_HostedOrganizationServiceLevelsPolicy),
            false);
    }
}
