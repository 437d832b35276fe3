/*
 * Base class for the mailbox edit tab pages. On initialization it copies the query-string IDs, and
 * the page's tab if it declares one, into the cascaded layout and makes the layout render again.
 * It then loads data through PrepareData behind a spinner. SubmitAsync runs a page's save delegate
 * and shows a success toast. After that it either navigates back to the mailbox list or calls
 * PrepareData again, so pages only override PrepareData and pass their save logic in.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;

public class EditBase : ComponentBase
{
    /// <summary>
    /// True only while OnInitializedAsync runs PrepareData; the finally block clears it even when
    /// loading throws.
    /// </summary>
    protected bool IsLoading;
    /// <summary>
    /// True for the whole of SubmitAsync, including the reload after a save; cleared in finally on
    /// every path.
    /// </summary>
    protected bool IsUpdating;
    /// <summary>
    /// SubmitAsync reads this without a null check, so a subclass must assign it before any submit.
    /// </summary>
    protected SubmitButtonsPanel ButtonsPanel = null!;

    [Inject] public IJSRuntime Js { get; set; } = null!;
    [Inject] public IconsService IconsService { get; set; } = null!;
    [Inject] public NavigationManager NavigationManager { get; set; } = null!;
    [Inject] public IExchangeOnlineMailboxController ExchangeOnlineMailboxController { get; set; } = null!;

    /// <summary>
    /// Null when the page is not rendered inside EditMailBoxLayout's cascading value; the layout
    /// sync is then skipped and data still loads.
    /// </summary>
    [CascadingParameter] public EditMailBoxLayout? Layout { get; set; }
    /// <summary>
    /// Absent query values leave these at 0 and Name at null; EditMailBoxLayout hides its user
    /// title while OrgItemId or AccountId is 0.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "accountId")] public int AccountId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "name")] public string? Name { get; set; }

    /// <summary>
    /// Returning null keeps the layout's current tab, which starts as Settings.
    /// </summary>
    protected virtual Tabs? Tab { get; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        if (Layout is not null)
        {
            Layout.AccountId = AccountId;
            Layout.PackageId = PackageId;
            Layout.OrgItemId = OrgItemId;
            Layout.UserId = UserId;
            Layout.Name = Name;

            if (Tab is { } tab)
            {
                Layout.ActiveTab = tab;
            }

            // The layout rendered before these values were set, so ask it to render again.
            await ((IHandleEvent)Layout).HandleEventAsync(EventCallbackWorkItem.Empty, null);
        }

        try
        {
            IsLoading = true;
            // The spinner is disposed when the try block exits, so it is gone before any error
            // toast shows.
            await using var spinner = await JsHelper.ShowSpinner(Js);
            await PrepareData();
        }
        catch (Exception e)
        {
            // Load failures become a toast instead of propagating, so the page still renders
            // without its data.
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Override to fetch the tab's data; it runs once after initialization and again after every
    /// save that does not exit.
    /// </summary>
    protected virtual Task PrepareData()
        => Task.CompletedTask;

    /// <summary>
    /// A handleError that returns true marks the exception as handled and suppresses the generic
    /// toast; returning false, or passing no handler, falls through to ErrorHelper.ToastError.
    /// </summary>
    protected async Task SubmitAsync(Func<Task> save, Func<Exception, Task<bool>>? handleError = null)
    {
        try
        {
            IsUpdating = true;
            await using var spinner = await JsHelper.ShowSpinner(Js);
            await save();
            // The message key is resolved against the runtime type, so each subclass's own
            // resources supply "SuccessfullyUpdated".
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(GetType(), "SuccessfullyUpdated"));

            // A Save-and-Exit submit goes to the mailbox list for the same package and org item;
            // the return skips the reload, and finally still clears IsUpdating.
            if (ButtonsPanel.IsSaveAndExitSubmit)
            {
                var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoMailboxes, packageId: PackageId, orgItemId: OrgItemId);
                NavigationManager.NavigateTo(url);
                return;
            }

            // Reloads so the form reflects the state stored after the save.
            await PrepareData();
        }
        catch (Exception e)
        {
            if (handleError != null && await handleError(e))
            {
                return;
            }

            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            IsUpdating = false;
        }
    }
}
