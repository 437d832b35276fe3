/*
 * Displays the retention policies of the organization item given by the orgItemId query value,
 * with actions to create, edit and delete them. Create and edit first replace _model, with a blank
 * policy or one fetched by id, and then open the editor dialog. Delete asks for confirmation,
 * calls the controller and reloads the table. Any exception is shown as an error toast instead of
 * propagating.
 */
#region

using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

#endregion

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.RetentionPolicy;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/retention-policies/index")]
public partial class Index : ComponentBase
{
    /// <summary>
    /// Policy most recently set for the editor; it is replaced with a new instance on init, on
    /// create and after a delete.
    /// </summary>
    private RetentionPolicyUi _model;
    [SupplyParameterFromQuery(Name = "orgItemId")] [Parameter] public int OrgItemId { get; set; }
    [Inject] private IRetentionPoliciesController PoliciesController { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    /// <summary>
    /// Both references are null-checked before each use, so a call made while either is unset skips
    /// that step.
    /// </summary>
    private PolicyEditor _editor;
    private SimpleTable<RetentionPolicyUi> _table;

    protected override void OnInitialized()
    {
        _model = new RetentionPolicyUi();
        base.OnInitialized();
    }

    private async Task Delete(int planId, string name)
    {
        // Nothing happens unless the user confirms; a null name is shown as "-" in the prompt.
        if (await JsHelper.Confirm(Js,
                LocalizationHelper.LocalizeFormat<Index>(this, "Confirm.Delete", name ?? "-")))
            try
            {
                // The spinner is disposed when the try block exits, including when the delete
                // throws.
                await using var spinner = await JsHelper.ShowSpinner(Js);
                await PoliciesController.DeleteRetentionPolicy(OrgItemId, planId);
                await JsHelper.ToastSuccess(Js);
                if (_table is not null) await _table.Reload(true);
                _model = new RetentionPolicyUi();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
    }

    private async Task Create()
    {
        try
        {
            _model = new RetentionPolicyUi();
            if (_editor is not null) await _editor.OpenDialog();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private async Task Update(int planId)
    {
        try
        {
            // The spinner stays up while the policy is fetched and the dialog opens.
            await using var spinner = await JsHelper.ShowSpinner(Js);
            _model = await PoliciesController.GetRetentionPolicy(OrgItemId, planId);
            if (_editor is not null) await _editor.OpenDialog();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    /// <summary>
    /// Reloads the table so saved changes appear in the list.
    /// </summary>
    private async Task ChangesSaved()
    {
        if (_table is not null) await _table.Reload(true);
    }
}
