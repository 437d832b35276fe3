/*
 * Renders a Blazor page that lists the processes on the server named by the "id" query value, with
 * a Back button, a Refresh button and a terminate link on each row. On initialization it fetches
 * the server name, which the title function appends to the page title. The table pulls its rows
 * through GetSystemProcessAsync, passing its filter text to the processes controller. The refresh
 * and terminate handlers share the captured table reference and reload the table through it. Every
 * controller call catches exceptions and shows them as a toast instead of letting them escape.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Button = TalleRex.Core.WebPortal.Components.FormControls.Button.Button;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServerTools;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/servers/server-tools/system-processes")]
public class SystemProcesses : ComponentBase
{
    [Inject] private CommonJS CommonJs { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private ISystemProcessesController SystemProcessesController { get; set; } = null!;
    [Inject] private IServerInfoController ServerInfoController { get; set; } = null!;

    /// <summary>
    /// Bound from the "id" query string value; when the value is absent it stays 0, and that 0 is
    /// passed to both controllers unchanged.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int ServerId { get; set; }

    /// <summary>
    /// Filled by the reference capture in RenderPageContent and null before the first render, which
    /// is why the handlers use "!"; they only fire from rendered buttons.
    /// </summary>
    private SimpleTable<Dto.Settings.Servers.SystemProcessesEntryUi>? _table;
    /// <summary>
    /// Placeholder shown in the title until GetServerName returns; it stays in place if that lookup
    /// throws.
    /// </summary>
    private string _serverName = "...";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.Servers_ServerTools_SystemProcesses);
        // The container calls this with its own title, so a title "Processes" becomes "Processes:
        // ..." before loading and "Processes: A" once the server name "A" arrives.
        builder.AddComponentParameter(2, "GetTitle", new Func<string, string>(title => title + ": " + _serverName));
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderPageContent);
        builder.CloseComponent();
    }

    private void RenderPageContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(4);
        builder.AddComponentParameter(5, "Class", "mb-2");
        builder.AddComponentParameter(6, "IconClass", IconsHelper.Class(IconUi.Back));
        // Back delegates to the shared CommonJS helper rather than a fixed route, so it returns to
        // wherever the user came from.
        builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(CommonJs.NavigateBack)));
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
            content.AddContent(9, LocalizationHelper.Localize<SystemProcesses>(this, "Back"))));
        builder.CloseComponent();
        builder.AddMarkupContent(10, "\r\n    ");

        // Sequence numbers are hard-coded literals that Blazor's diffing matches between renders,
        // so they must stay constant per call site; the fragments below continue the numbering up
        // to 62.
        builder.OpenComponent<SimpleTable<SystemProcessesEntryUi>>(11);
        builder.AddComponentParameter(12, "ShowInPanel", true);
        builder.AddComponentParameter(13, "Selectable", false);
        builder.AddComponentParameter(14, "ShowPager", true);
        builder.AddComponentParameter(15, "ShowPageSize", true);
        builder.AddComponentParameter(16, "ShowColumnVisibility", false);
        // The table invokes this delegate with its current filter whenever it loads or reloads.
        builder.AddComponentParameter(17, "PagedData",
            new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<SystemProcessesEntryUi>>>(GetSystemProcessAsync));
        builder.AddAttribute(18, "ActionsBar", (RenderFragment)RenderActionsBar);
        // Numbering jumps to 28 because 19–27 are used inside RenderActionsBar.
        builder.AddAttribute(28, "Columns", (RenderFragment)RenderColumns);
        builder.AddComponentReferenceCapture(62, value => _table = (SimpleTable<SystemProcessesEntryUi>)value);
        builder.CloseComponent();
    }

    private void RenderActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "d-flex flex-wrap");
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "mr-1");

        builder.OpenComponent<Button>(23);
        builder.AddComponentParameter(24, "IconClass", "fal fa-redo");
        // Passes true to Reload, as TerminateProcess does after a successful termination.
        builder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create(this, async () => await _table!.Reload(true)));
        builder.AddAttribute(26, "ChildContent", (RenderFragment)(content =>
            content.AddContent(27, LocalizationHelper.Localize<SystemProcesses>(this, "Refresh"))));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<SystemProcessesEntryUi>>(29);
        builder.AddComponentParameter(30, "Title", LocalizationHelper.Localize<SystemProcesses>(this, "PID"));
        // The expression returns object, so the int Pid is boxed here.
        builder.AddComponentParameter(31, "For", (Expression<Func<SystemProcessesEntryUi, object>>)(ui => ui.Pid));
        builder.AddComponentParameter(32, "Width", (int?)50);
        builder.CloseComponent();
        builder.AddMarkupContent(33, "\r\n            ");

        builder.OpenComponent<SimpleColumn<SystemProcessesEntryUi>>(34);
        builder.AddComponentParameter(35, "Title", LocalizationHelper.Localize<SystemProcesses>(this, "ImageName"));
        builder.AddComponentParameter(36, "For", (Expression<Func<SystemProcessesEntryUi, object>>)(ui => ui.Name));
        builder.AddComponentParameter(37, "Width", (int?)100);
        // This is the only column marked searchable.
        builder.AddComponentParameter(38, "Searchable", true);
        builder.CloseComponent();
        builder.AddMarkupContent(39, "\r\n            ");

        builder.OpenComponent<SimpleColumn<SystemProcessesEntryUi>>(40);
        builder.AddComponentParameter(41, "Title", LocalizationHelper.Localize<SystemProcesses>(this, "Command Line"));
        builder.AddComponentParameter(42, "For", (Expression<Func<SystemProcessesEntryUi, object>>)(ui => ui.CommandLine));
        builder.AddComponentParameter(43, "Class", "overflow-hidden");
        builder.CloseComponent();
        builder.AddMarkupContent(44, "\r\n            ");

        builder.OpenComponent<SimpleColumn<SystemProcessesEntryUi>>(45);
        builder.AddComponentParameter(46, "Title", LocalizationHelper.Localize<SystemProcesses>(this, "UserName"));
        builder.AddComponentParameter(47, "For", (Expression<Func<SystemProcessesEntryUi, object>>)(ui => ui.Username));
        builder.AddComponentParameter(48, "Width", (int?)200);
        builder.CloseComponent();
        builder.AddMarkupContent(49, "\r\n            ");

        builder.OpenComponent<SimpleColumn<SystemProcessesEntryUi>>(50);
        builder.AddComponentParameter(51, "Title", LocalizationHelper.Localize<SystemProcesses>(this, "MemoryUsage"));
        // The column value is computed, so it shows the formatted size string from
        // BytesSizeToString rather than the raw MemUsage byte count.
        builder.AddComponentParameter(52, "For",
            (Expression<Func<SystemProcessesEntryUi, object>>)(ui => BytesConverter.BytesSizeToString(ui.MemUsage)));
        builder.AddComponentParameter(53, "Width", (int?)100);
        builder.CloseComponent();
        builder.AddMarkupContent(54, "\r\n            ");

        builder.OpenComponent<SimpleColumn<SystemProcessesEntryUi>>(55);
        builder.AddComponentParameter(56, "Width", (int?)25);
        // A templated fragment that receives each row, so the lambda captures that row's entry and
        // each link terminates its own Pid.
        builder.AddAttribute(57, "ChildContent", (RenderFragment<SystemProcessesEntryUi>)(entry => cell =>
        {
            cell.OpenComponent<LinkButton>(58);
            cell.AddComponentParameter(59, "IconClass", IconsHelper.Class(IconUi.Stop));
            cell.AddComponentParameter(60, "OnClick", EventCallback.Factory.Create(this, async () => await TerminateProcess(entry.Pid)));
            cell.AddComponentParameter(61, "Title", LocalizationHelper.Localize<SystemProcesses>(this, "Terminate"));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // The name is loaded before the base call; if it throws, the error is toasted and the
            // base initialization is skipped.
            _serverName = await ServerInfoController.GetServerName(ServerId);

            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task<SimpleTablePagedData<Dto.Settings.Servers.SystemProcessesEntryUi>> GetSystemProcessAsync(
        SimpleTablePagedFilter filter)
    {
        try
        {
            // Only FilterValue from the table's filter is sent to the controller. The rest of the
            // filter is not used here, and the result is shaped for the table by
            // TableDataHelper.ForSimpleTable.
            var data = await SystemProcessesController.GetSystemProcesses(ServerId, filter.FilterValue);
            return await TableDataHelper.ForSimpleTable(data);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        // Reached only after an exception; returning an empty data set lets the table render no
        // rows instead of failing.
        return new SimpleTablePagedData<Dto.Settings.Servers.SystemProcessesEntryUi> { Data = [] };
    }

    private async Task TerminateProcess(int pid)
    {
        // Asks the user for confirmation through JavaScript; declining skips the call entirely, so
        // the process and the table are left untouched.
        if (await JsHelper.Confirm(Js,
                LocalizationHelper.Localize<SystemProcesses>(this, "ConfirmTerminate")))
        {
            // Errors here are shown as a toast, like the loading paths, and a failed termination
            // leaves the table unreloaded.
            try
            {
                await SystemProcessesController.TerminateSystemProcess(ServerId, pid);
                // Reloads the table so the list is fetched again after the process was terminated.
                await _table!.Reload(true);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }
}
