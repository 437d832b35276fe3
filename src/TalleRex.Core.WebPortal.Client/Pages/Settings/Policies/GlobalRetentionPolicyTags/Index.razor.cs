/*
 * Renders a page that lists retention policy tags in a sortable table, with a delete button and an
 * edit button on each row, and an editor component below the table. The table gets its rows from
 * the retention policy controller through a data delegate, which it calls on first load and again
 * on each reload. Edit fetches the chosen tag into _model, and the next render of this page passes
 * that tag to the editor. When the editor saves, the page refetches the saved tag and reloads the
 * table. Delete asks for confirmation, calls the controller, then reloads the table.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalRetentionPolicyTags;

[Authorize]
[Authorize(Policy = "AccessToPolicies")]
[Layout(typeof(MainLayout))]
[Route("/settings/policies/global-retention-policy-tags/index")]
public class Index : ComponentBase
{
    /// <summary>
    /// The component reference capture sets this after the table renders, and it is null until
    /// then, so only handlers started from the rendered page should use it.
    /// </summary>
    private ISimpleTable _table;
    /// <summary>
    /// Holds the tag shown in the editor. It is replaced rather than changed in place, so the
    /// editor gets the new instance when this page renders again.
    /// </summary>
    public RetentionPolicyTagUi _model = new();

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private IRetentionPolicyController PlansProxy { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each sequence number is fixed to its place in the source so the renderer can compare
        // frames; keep every number unique and unchanged when editing this tree.
        builder.OpenComponent<SimpleTable<RetentionPolicyTagUi>>(0);
        builder.AddAttribute(1, "Title", LocalizationHelper.Localize(this, "Title"));
        builder.AddAttribute(2, "IconClass", IconsHelper.Class(Control.UserAccountPolicySettings_GlobalExchangeMailboxPlans.Icon));
        // Passed as a factory rather than as data so the table can call it again on each Reload.
        builder.AddAttribute(3, "Data", new Func<Task<RetentionPolicyTagUi[]>>(() => PlansProxy.GetRetentionPolicyTags(null)));
        builder.AddAttribute(4, "DefaultOrderByAsc", (Expression<Func<RetentionPolicyTagUi, object>>)(x => x.TagName));
        builder.AddAttribute(5, "Columns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<SimpleColumn<RetentionPolicyTagUi>>(6);
            columns.AddAttribute(7, "Title", LocalizationHelper.Localize(this, "TagColumnTitle"));
            columns.AddAttribute(8, "For", (Expression<Func<RetentionPolicyTagUi, object>>)(x => x.TagName));
            columns.AddAttribute(9, "Sortable", true);
            // context is the row's tag, and the fragment runs once for each row.
            columns.AddAttribute(10, "ChildContent", (RenderFragment<RetentionPolicyTagUi>)(context => cell =>
            {
                cell.AddContent(11, context.TagName);
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(12, "\r\n        ");
            columns.OpenComponent<SimpleColumn<RetentionPolicyTagUi>>(13);
            columns.AddAttribute(14, "Width", (int?)530);
            columns.AddAttribute(15, "Title", LocalizationHelper.Localize(this, "TagColumnAction"));
            columns.AddAttribute(16, "ChildContent", (RenderFragment<RetentionPolicyTagUi>)(context => cell =>
            {
                cell.OpenComponent<LinkButton>(17);
                cell.AddAttribute(18, "Class", "mr-2");
                cell.AddAttribute(19, "IconClass", "far fa-trash-alt fa-lg");
                cell.AddAttribute(20, "Title", LocalizationHelper.Localize(this, "Delete"));
                // Captures this row's id and name. Because the callback is created with this page
                // as its receiver, the page renders again once the callback finishes.
                cell.AddAttribute(21, "OnClick", EventCallback.Factory.Create(this, () => Delete(context.TagId, context.TagName)));
                cell.CloseComponent();
                cell.AddMarkupContent(22, "\r\n            ");
                cell.OpenComponent<LinkButton>(23);
                cell.AddAttribute(24, "Class", "mr-2");
                cell.AddAttribute(25, "IconClass", "far fa-edit fa-lg");
                cell.AddAttribute(26, "Title", LocalizationHelper.Localize(this, "Edit"));
                cell.AddAttribute(27, "OnClick", EventCallback.Factory.Create(this, () => PolicyTagClick(context.TagId)));
                cell.CloseComponent();
            }));
            columns.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(28, value => _table = (SimpleTable<RetentionPolicyTagUi>)value);
        builder.CloseComponent();
        builder.AddMarkupContent(29, "\r\n\r\n");
        builder.OpenComponent<RetentionPolicyTagEditor>(30);
        builder.AddAttribute(31, "Model", _model);
        builder.AddAttribute(32, "OnSave", EventCallback.Factory.Create<int?>(this, PolicyTagSaved));
        builder.CloseComponent();
    }

    /// <summary>
    /// The name is used only in the confirmation text, and a null name shows "-". If the user
    /// cancels the dialog, nothing happens.
    /// </summary>
    private async Task Delete(int tagId, string name = null)
    {
        if (await JsHelper.Confirm(Js, LocalizationHelper
            .LocalizeFormat(this, "ConfirmDelete", name ?? "-")))
        {
            try
            {
                // Disposing at the end of the try hides the spinner, even when a call fails,
                // before the catch shows the error toast.
                await using var spinner = await JsHelper.ShowSpinner(Js);
                await PlansProxy.DeleteRetentionPolicyTag(null, tagId);
                await JsHelper.ToastSuccess(Js);
                // The table reloads only after a successful delete, so a failed delete leaves the
                // list as it was.
                await _table.Reload();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }

    private async Task PolicyTagClick(int id)
    {
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);
            // Assigning a new instance is what makes the editor switch to this tag after the
            // callback renders the page again.
            _model = await PlansProxy.GetRetentionPolicyTag(null, id);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task PolicyTagSaved(int? id)
    {
        // The lifted comparison is false for both null and 0, so only a positive id refetches. For
        // example, id 7 loads tag 7 into the editor, while null only reloads the table.
        if (id > 0)
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);
            _model = await PlansProxy.GetRetentionPolicyTag(null, id.Value);
        }
        await _table.Reload();
    }
}
