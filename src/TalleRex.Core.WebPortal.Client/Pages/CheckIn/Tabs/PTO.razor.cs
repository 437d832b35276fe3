using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn.Pto;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.CheckIn.Tabs;

public partial class PTO : ComponentBase
{
    [Inject] private IPtoRequestController PtoRequestController { get; set; } = default!;
    [Inject] private IJSRuntime Js { get; set; } = default!;

    /// <summary>The request that the page's link names (query "id"); its row is marked.</summary>
    [Parameter] public int? RequestId { get; set; }

    private SimpleTable<PtoRequestUi> _table = default!;
    private PtoRequestCreateUi _new = new();
    private bool _isAuthorizer;
    private bool _isSaving;

    protected override async Task OnInitializedAsync()
    {
        _isAuthorizer = await PtoRequestController.IsCurrentUserPtoAuthorizer();
    }

    /// <summary>An authorizer sees every employee's requests, anyone else their own.</summary>
    private Task<SimpleTablePagedData<PtoRequestUi>> LoadData(SimpleTablePagedFilter filter) =>
        PtoRequestController.GetPtoRequests(filter.ToDataQueryOptions(["Reason", "Status"]), !_isAuthorizer).ForSimpleTable();

    private async Task CreateRequest()
    {
        if (_new.DateFrom == null || _new.DateTo == null || _new.DateTo < _new.DateFrom)
        {
            await JsHelper.ToastWarning(Js, this.Localize("SelectDates"));
            return;
        }

        _isSaving = true;
        try
        {
            await PtoRequestController.CreatePtoRequest(_new);
            _new = new();
            await JsHelper.ToastSuccess(Js, this.Localize("Requested"));
            await _table.Refresh();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isSaving = false;
        }
    }

    private Task Approve(PtoRequestUi request) => Run("ApproveConfirmMessage", async () =>
    {
        var result = await PtoRequestController.ApprovePtoRequests([request.Id]);
        foreach (var error in result.Errors)
            await JsHelper.ToastError(Js, error);
        foreach (var warning in result.Warnings)
            await JsHelper.ToastWarning(Js, warning);
    });

    private Task Decline(PtoRequestUi request) =>
        Run("DeclineConfirmMessage", () => PtoRequestController.DeclinePtoRequests([request.Id]));

    private Task Cancel(PtoRequestUi request) =>
        Run("CancelConfirmMessage", () => PtoRequestController.CancelPtoRequests(new CancelPtoRequestsUi { Ids = [request.Id] }));

    /// <summary>Asks for confirmation, runs the action and reloads the table; a failure becomes an error toast.</summary>
    private async Task Run(string confirmMessage, Func<Task> action)
    {
        if (!await JsHelper.Confirm(Js, this.Localize(confirmMessage)))
            return;

        try
        {
            await action();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        await _table.Refresh();
    }
}
