/*
 * Shows a table of virtual machine templates fetched from IVirtualMachinesController, with an add
 * button, a name column linking to each template's edit page and a delete action per row.
 * BuildRenderTree wraps everything in an Authorize component for the VmTemplates_Index control
 * with Read access, and its child content is BuildTable, which in turn uses BuildActionsBar and
 * BuildColumns. The table instance is captured into _table during rendering, and DeleteTemplate
 * later uses it to reload after a row is removed.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Controllers.Settings;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualMachinesTemplates
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/vm-templates/index")]
    public class Index : ComponentBase
    {
        [Inject]
        private IJSRuntime Js { get; set; }
        
        [Inject]
        private IVirtualMachinesController VirtualMachinesController { get; set; }
        
        /// <summary>
        /// Assigned by the reference capture in BuildTable when the table renders, so it stays null
        /// until then; DeleteTemplate relies on it having been set.
        /// </summary>
        private SimpleTable<VirtualMachineTemplateRow> _table;

        private static string GetAddUrl()
        {
            return UrlInfo.BuildUrl(Consts.Control.VmTemplates_Add);
        }

        private static string GetEditUrl(int id)
        {
             // The template id goes into the Id query parameter as its decimal text, so id 42
             // yields the value "42".
             return UrlInfo.BuildUrl(Consts.Control.VmTemplates_Edit, null, null, null, new QueryParams
                { { QueryParam.Id, $"{id}" } });
        }

        private async Task DeleteTemplate(int id)
        {
            // If the user dismisses the confirmation dialog, the method returns without calling
            // the controller or touching the table.
            if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<Index>(this, "DeleteMessage")))
            {
                try
                {
                    await VirtualMachinesController.DeleteVmTemplate(id);

                    await JsHelper.ToastSuccess(Js);

                    // The reload runs only after the delete succeeded, so the table drops the
                    // removed row.
                    await _table.Reload(true);
                }
                catch (Exception exception)
                {
                    // Failures from the delete, the success toast or the reload all end up here. A
                    // reload error after a successful delete is therefore also reported as an
                    // error.
                    await ErrorHelper.ToastError(Js, exception);
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Authorize>(0);
            builder.AddComponentParameter(1, "Control", Consts.Control.VmTemplates_Index);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
            // The permission argument passed to the child content is ignored; the table renders
            // the same way for any access level the wrapper allows.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => BuildTable));
            builder.CloseComponent();
        }

        private void BuildTable(RenderTreeBuilder builder)
        {
            // Sequence numbers run from 4 to 34 across BuildTable, BuildActionsBar and
            // BuildColumns, continuing after the 0 to 3 used in BuildRenderTree. Each number must
            // stay fixed for its line so the renderer can diff renders correctly.
            builder.OpenComponent<SimpleTable<VirtualMachineTemplateRow>>(4);
            builder.AddComponentParameter(5, "Title", Consts.Control.VmTemplates_Index.Title);
            builder.AddComponentParameter(6, "IconClass", IconsHelper.Class(Consts.Control.VmTemplates_Index.Icon));
            // The table calls this delegate to fetch its rows, so each call makes a fresh request
            // to the controller.
            builder.AddComponentParameter(7, "Data", new Func<Task<VirtualMachineTemplateRow[]>>(() => VirtualMachinesController.GetVmTemplates()));
            builder.AddAttribute(8, "ActionsBar", (RenderFragment)BuildActionsBar);
            builder.AddAttribute(16, "Columns", (RenderFragment)BuildColumns);
            builder.AddComponentReferenceCapture(34, value => _table = (SimpleTable<VirtualMachineTemplateRow>)value);
            builder.CloseComponent();
        }

        private void BuildActionsBar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Button>(9);
            builder.AddComponentParameter(10, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(11, "IconClass", "fas fa-plus");
            builder.AddComponentParameter(12, "NavigateUrl", GetAddUrl());
            // The Add button is given Add access, separate from the Read access that guards the
            // whole page.
            builder.AddComponentParameter(13, "Access", (AuthAccessType?)AuthAccessType.Add);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(content =>
                content.AddContent(15, LocalizationHelper.Localize<Index>(this, "Add"))));
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleColumn<VirtualMachineTemplateRow>>(17);
            // The Name expression is the field the column sorts and filters on.
            builder.AddComponentParameter(18, "Field", (Expression<Func<VirtualMachineTemplateRow, object>>)(x => x.Name));
            builder.AddComponentParameter(19, "Sortable", true);
            builder.AddComponentParameter(20, "Filterable", true);
            // Each row's cell shows the template name as a link to that row's edit URL.
            builder.AddAttribute(21, "ChildContent", (RenderFragment<VirtualMachineTemplateRow>)(context => cell =>
            {
                cell.OpenComponent<LinkButton>(22);
                cell.AddComponentParameter(23, "Url", GetEditUrl(context.Id));
                cell.AddAttribute(24, "ChildContent", (RenderFragment)(text => text.AddContent(25, context.Name)));
                cell.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<VirtualMachineTemplateRow>>(27);
            builder.AddComponentParameter(28, "Title", LocalizationHelper.Localize<Index>(this, "Actions"));
            builder.AddAttribute(29, "ChildContent", (RenderFragment<VirtualMachineTemplateRow>)(context => cell =>
            {
                cell.OpenComponent<LinkButton>(30);
                cell.AddComponentParameter(31, "IconClass", "fas fa-trash-alt");
                // Creating the callback with this as receiver lets the page re-render once the
                // handler finishes, and the lambda captures the row's own Id.
                cell.AddComponentParameter(32, "OnClick", EventCallback.Factory.Create(this, () => DeleteTemplate(context.Id)));
                cell.AddComponentParameter(33, "Access", (AuthAccessType?)AuthAccessType.Delete);
                cell.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
