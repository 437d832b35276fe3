/*
 * Renders a paged table of Intune device templates filtered by one platform, with a create button,
 * a platform dropdown and a delete action on each row. The table pulls its rows through
 * GetIntuneTemplates, which builds a fresh platform filter from _selectedPlatform on every call.
 * The dropdown writes _selectedPlatform and reloads the table, and the create link carries the
 * same platform. After the first render, the captured table reference lets the delete and
 * platform-change handlers reload the table.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.IntuneDeviceTemplates;

[Authorize]
[Authorize(Policy = "AccessToPolicies")]
[Layout(typeof(MainLayout))]
[Route("/settings/intune-device-templates/index")]
public class Index : ComponentBase
{
    /// <summary>
    /// Assigned by the component reference capture in BuildRenderTree, so it stays null until the
    /// first render completes.
    /// </summary>
    private SimpleTable<IntuneDeviceTemplateUi> _table = null!;
    /// <summary>
    /// Set to the enum default in OnInitialized, and OnPlatformChanged turns null into the default,
    /// so it holds a value by the time BuildActionsBar dereferences it.
    /// </summary>
    private IntuneSettingsPlatformTypeUi? _selectedPlatform;

    [Inject]
    private IDevicesController DevicesController { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;
    /// <summary>
    /// Rebuilt on every read, so each table fetch sees the platform selected at that moment rather
    /// than a stale copy.
    /// </summary>
    private IntuneTemplatesPagedFilter Filter => new() { Platforms = [_selectedPlatform ?? default] };

    protected override void OnInitialized()
    {
        // Starts non-null because BuildActionsBar reads `.Value` on the first render.
        _selectedPlatform = default(IntuneSettingsPlatformTypeUi);
        base.OnInitialized();
    }

    /// <summary>
    /// Used as the table's PagedData callback: the table's paging, sorting and search settings are
    /// merged with the platform filter by ToDto before calling the controller.
    /// </summary>
    private async Task<SimpleTablePagedData<IntuneDeviceTemplateUi>> GetIntuneTemplates(SimpleTablePagedFilter filter)
    {
        try
        {
            return await TableDataHelper.ForSimpleTable<IntuneDeviceTemplateUi>(DevicesController.GetIntuneDeviceTemplates(filter.ToDto(Filter)));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        // Reached only after a failure has been shown as a toast, so the table renders empty
        // instead of faulting.
        return new SimpleTablePagedData<IntuneDeviceTemplateUi>();
    }

    /// <summary>
    /// Asks the user first and stops silently if they decline. A failed delete or reload shows a
    /// toast instead of propagating.
    /// </summary>
    private async Task DeleteItem(int templateId)
    {
        if (!await JsHelper.Confirm(Js, string.Format(LocalizationHelper.Localize<Index>(this, "Confirm.Delete"))))
        {
            return;
        }

        try
        {
            await DevicesController.DeleteIntuneDeviceTemplate(templateId);
            // Guards against a click arriving before the reference capture has run.
            if (_table is not null)
            {
                await _table.Reload(true);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private async Task OnPlatformChanged(IntuneSettingsPlatformTypeUi? selectedPlatform)
    {
        // A cleared dropdown falls back to the default platform, keeping the invariant that
        // BuildActionsBar relies on.
        _selectedPlatform = selectedPlatform ?? default;
        if (_table is not null)
        {
            // The reload calls GetIntuneTemplates again, and Filter now reads the new platform.
            await _table.Reload(true);
        }
    }

    /// <summary>
    /// Builds the page by hand with RenderTreeBuilder. Sequence numbers must stay fixed literals
    /// per call site so Blazor's diffing matches frames between renders. The two fragment methods
    /// continue the numbering used here.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<IntuneDeviceTemplateUi>>(0);
        builder.AddComponentParameter(1, "Title", Control.PolicySettings_IntuneDeviceTemplates.Title);
        builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(Control.PolicySettings_IntuneDeviceTemplates.Icon));
        builder.AddComponentParameter(3, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<IntuneDeviceTemplateUi>>>(GetIntuneTemplates));
        builder.AddComponentParameter(4, "DefaultOrderBy", "Name");
        builder.AddAttribute(5, "ActionsBar", (RenderFragment)BuildActionsBar);
        builder.AddAttribute(18, "Columns", (RenderFragment)BuildColumns);
        // The captured instance is what DeleteItem and OnPlatformChanged reload.
        builder.AddComponentReferenceCapture(50, value => _table = (SimpleTable<IntuneDeviceTemplateUi>)value);
        builder.CloseComponent();
    }

    private void BuildActionsBar(RenderTreeBuilder builder)
    {
        // Passes the platform's underlying integer to the edit page. For example, a platform whose
        // enum value is 2 yields Context=2, so a new template starts on the platform currently
        // shown.
        var createParams = new QueryParams
        {
            { QueryParam.Context, ((int)_selectedPlatform!.Value).ToString() }
        };

        builder.OpenComponent<Button>(6);
        builder.AddComponentParameter(7, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(8, "Class", "mr-1");
        // The create button is gated on write access, while row links need only read access and
        // delete needs delete access.
        builder.AddComponentParameter(9, "Access", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentParameter(10, "IconClass", "far fa-plus");
        builder.AddComponentParameter(11, "NavigateUrl", UrlInfo.BuildUrl(Control.PolicySettings_IntuneDeviceTemplateEdit, null, null, null, createParams));
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(content =>
            content.AddContent(13, LocalizationHelper.Localize<Index>(this, "Button.Create"))));
        builder.CloseComponent();

        builder.OpenComponent<DropdownEnum<IntuneSettingsPlatformTypeUi>>(15);
        builder.AddComponentParameter(16, "Value", _selectedPlatform);
        // Wires two-way binding by hand: the dropdown shows _selectedPlatform and reports changes
        // to OnPlatformChanged.
        builder.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<IntuneSettingsPlatformTypeUi?>(this, OnPlatformChanged));
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<IntuneDeviceTemplateUi>>(19);
        // Binds the column to Name for sorting and search, which matches the table's
        // DefaultOrderBy of "Name".
        builder.AddComponentParameter(20, "For", (Expression<Func<IntuneDeviceTemplateUi, object>>)(x => x.Name));
        builder.AddComponentParameter(21, "Sortable", true);
        builder.AddComponentParameter(22, "Searchable", true);
        builder.AddAttribute(23, "ChildContent", (RenderFragment<IntuneDeviceTemplateUi>)(context => cell =>
        {
            // Each row links to the edit page by its Id, the same page the create button opens
            // with a platform context instead.
            var editParams = new QueryParams
            {
                { QueryParam.Id, context.Id.ToString() }
            };

            cell.OpenComponent<LinkButton>(24);
            cell.AddComponentParameter(25, "Url", UrlInfo.BuildUrl(Control.PolicySettings_IntuneDeviceTemplateEdit, null, null, null, editParams));
            cell.AddComponentParameter(26, "Access", (AuthAccessType?)AuthAccessType.Read);
            cell.AddAttribute(27, "ChildContent", (RenderFragment)(content => content.AddContent(28, context.Name)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<IntuneDeviceTemplateUi>>(30);
        builder.AddComponentParameter(31, "For", (Expression<Func<IntuneDeviceTemplateUi, object>>)(x => x.BaselinePolicy));
        builder.AddAttribute(32, "ChildContent", (RenderFragment<IntuneDeviceTemplateUi>)(context => cell =>
        {
            cell.OpenComponent<CheckBox>(33);
            // Shown read-only, since the list page offers no way to change the baseline flag.
            cell.AddComponentParameter(34, "Disabled", true);
            cell.AddComponentParameter(35, "Checked", context.BaselinePolicy);
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<IntuneDeviceTemplateUi>>(37);
        builder.AddComponentParameter(38, "For", (Expression<Func<IntuneDeviceTemplateUi, object>>)(x => x.Platform));
        builder.AddAttribute(39, "ChildContent", (RenderFragment<IntuneDeviceTemplateUi>)(context => cell =>
            cell.AddContent(40, context.Platform)));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<IntuneDeviceTemplateUi>>(42);
        builder.AddComponentParameter(43, "Title", LocalizationHelper.Localize<Index>(this, "Column.Actions"));
        builder.AddAttribute(44, "ChildContent", (RenderFragment<IntuneDeviceTemplateUi>)(context => cell =>
        {
            cell.OpenComponent<LinkButton>(45);
            cell.AddComponentParameter(46, "IconClass", "far fa-trash-alt fa-lg");
            cell.AddComponentParameter(47, "Title", LocalizationHelper.Localize<Index>(this, "Delete"));
            cell.AddComponentParameter(48, "Access", (AuthAccessType?)AuthAccessType.Delete);
            // The lambda captures the row's Id, so each delete button removes only its own
            // template.
            cell.AddComponentParameter(49, "OnClick", EventCallback.Factory.Create(this, () => DeleteItem(context.Id)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
