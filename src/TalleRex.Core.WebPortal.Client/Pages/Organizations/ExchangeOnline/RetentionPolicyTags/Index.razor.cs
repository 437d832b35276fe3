/*
 * Lists the retention policy tags of the organization named by orgItemId in a sortable table, and
 * hosts an editor dialog for creating and changing tags. The table pulls its rows through
 * FetchAsync, using a filter built once at initialization. Create resets the shared edit model and
 * Update loads one tag into it, and each then opens the dialog. The editor's save callback reloads
 * the table and its cancel callback resets the model. Delete asks for confirmation, deletes
 * through the controller, and reloads the table.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.RetentionPolicyTags;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/retention-policy-tags/index")]
public class Index : ComponentBase
{
    /// <summary>
    /// Assigned by the reference capture in BuildContent once the table has rendered. Delete and
    /// OnSaved dereference it with !, so they rely on the first render having completed.
    /// </summary>
    private ISimpleTable? _table = null!;

    /// <summary>
    /// Captured in BuildContent. OpenEditModal does nothing while this is still null.
    /// </summary>
    private RetentionPolicyTagEditor? _editModal = null!;

    /// <summary>
    /// Passed to the editor as its Model parameter on each render. Create and Update replace the
    /// instance rather than mutating it.
    /// </summary>
    private ExchangeOnlineRetentionPolicyTagEdit _model = new ExchangeOnlineRetentionPolicyTagEdit();

    [Inject]
    private IconsService Icons { get; set; } = null!;

    [Inject]
    private IStringLocalizer<Index> Loc { get; set; } = null!;

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    [Inject]
    private IExchangeOnlineRetentionPolicyTagController ExchangeOnlineRetentionPolicyTagController { get; set; } = null!;

    /// <summary>
    /// Optional. When it is absent, FetchAsync returns no rows without calling the controller.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int? OrgItemId { get; set; }

    /// <summary>
    /// Built only in OnInitializedAsync from the OrgItemId present at that moment, and it is not
    /// rebuilt later.
    /// </summary>
    private RetentionPolicyTagFilter Filter { get; set; } = null!;

    /// <summary>
    /// Row source handed to the table. The table calls it on each load and reload. A visit without
    /// ?orgItemId= yields an empty array, and so an empty table. The null check reads OrgItemId,
    /// but the query itself uses the org id stored in Filter.
    /// </summary>
    private async Task<ExchangeOnlineRetentionPolicyTagUi[]> FetchAsync()
    {
        if (!OrgItemId.HasValue)
            return [];
        return (await ExchangeOnlineRetentionPolicyTagController.GetExchangeOnlineRetentionPolicyTagsPaged(Filter)).ToArray();
    }

    protected override async Task OnInitializedAsync()
    {
        // The filter has to exist before the table's first fetch, so it is set before the first
        // render.
        SetFilter();
        await base.OnInitializedAsync();
    }

    private void SetFilter()
    {
        Filter = new RetentionPolicyTagFilter
        {
            OrgItemId = OrgItemId
        };
    }

    private async Task Delete(string id, string name)
    {
        // A null name shows as "-" in the prompt. Declining returns before any spinner or server
        // call.
        var confirm = await JsHelper.Confirm(JS, this.LocalizeFormat("ConfirmDelete", name ?? "-"));
        if (!confirm)
            return;

        try
        {
            // The spinner is disposed when the try block ends, including when the delete throws,
            // so it has closed before the catch shows the error toast.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            await ExchangeOnlineRetentionPolicyTagController.Delete(OrgItemId, id);

            await JsHelper.ToastSuccess(JS);
            // Reached only after a successful delete. A failure skips the reload and leaves the
            // rows as they were.
            await _table!.Reload(true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    /// <summary>
    /// Loads the full tag by id into _model, then opens the dialog in edit mode. If the fetch
    /// throws, the dialog stays closed and the previous model is kept.
    /// </summary>
    private async Task Update(string id)
    {
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);

            _model = await ExchangeOnlineRetentionPolicyTagController.GetRetentionPolicyTag(OrgItemId, id);
            await OpenEditModal(false);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    /// <summary>
    /// Save callback from the editor, so that a created or changed tag shows up in the table.
    /// </summary>
    private async Task OnSaved()
    {
        await _table!.Reload(true);
    }

    /// <summary>
    /// Resets the model to a blank instance before opening the dialog in create mode, so values
    /// from a previously edited tag are not carried over.
    /// </summary>
    private async Task Create()
    {
        try
        {
            await ClearEditForm();
            await OpenEditModal(true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task OpenEditModal(bool isNew)
    {
        if (_editModal != null)
            await _editModal.OpenDialog(isNew);
    }

    /// <summary>
    /// Also serves as the editor's cancel callback, which discards whatever the dialog held. The
    /// work is synchronous, and awaiting Task.CompletedTask only fits the async signature that
    /// EventCallback.Factory.Create is given.
    /// </summary>
    private async Task ClearEditForm()
    {
        _model = new ExchangeOnlineRetentionPolicyTagEdit();
        await Task.CompletedTask;
    }

    /// <summary>
    /// All content sits inside Authorize, which checks view access to the retention policy tags
    /// control. The role access value it passes in is ignored.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_EoRetentionPolicyTags);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => BuildContent));
        builder.CloseComponent();
    }

    private void BuildContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<ExchangeOnlineRetentionPolicyTagUi>>(0);
        builder.AddComponentParameter(1, "Title", this.Localize("Title"));
        builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(Control.SpaceExchangeServer_Retentionpolicytag.Icon));
        builder.AddComponentParameter(3, "Data", (Func<Task<ExchangeOnlineRetentionPolicyTagUi[]>>)FetchAsync);
        // Rows are ordered by Name ascending until the user picks another sort.
        builder.AddComponentParameter(4, "DefaultOrderByAsc", (Expression<Func<ExchangeOnlineRetentionPolicyTagUi, object>>)(x => x.Name));
        builder.AddComponentParameter(5, "ActionsBar", (RenderFragment)BuildActionsBar);
        builder.AddComponentParameter(6, "Columns", (RenderFragment)BuildColumns);
        // This capture fills _table, which the delete and save paths need in order to reload.
        builder.AddComponentReferenceCapture(7, value => _table = (ISimpleTable)value);
        builder.CloseComponent();

        // The editor stays in the render tree beside the table. It is shown through OpenDialog
        // rather than by being added on demand.
        builder.OpenComponent<RetentionPolicyTagEditor>(8);
        builder.AddComponentParameter(9, "Model", _model);
        builder.AddComponentParameter(10, "OnSave", EventCallback.Factory.Create(this, OnSaved));
        builder.AddComponentParameter(11, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(12, "OnCancel", EventCallback.Factory.Create(this, ClearEditForm));
        builder.AddComponentReferenceCapture(13, value => _editModal = (RetentionPolicyTagEditor)value);
        builder.CloseComponent();
    }

    private void BuildActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(0);
        builder.AddComponentParameter(1, "Class", "mr-1");
        builder.AddComponentParameter(2, "IconClass", Icons.Class(IconUi.Add, IconSize.Lg));
        builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, Create));
        builder.AddComponentParameter(4, "Style", ButtonStyle.Primary);
        // The Add button carries the Create access level, while the page as a whole only requires
        // View.
        builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.Create);
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content => content.AddContent(0, this.Localize("Button_Add"))));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds two columns: a Name column whose text is a link that opens the editor, and an action
    /// column with edit and delete links. The second column's sequence numbers start at 6 so they
    /// never overlap the first column's 0–5 within the same builder.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<ExchangeOnlineRetentionPolicyTagUi>>(0);
        builder.AddComponentParameter(1, "Width", (int?)650);
        builder.AddComponentParameter(2, "Field", (Expression<Func<ExchangeOnlineRetentionPolicyTagUi, object>>)(x => x.Name));
        builder.AddComponentParameter(3, "Sortable", true);
        builder.AddComponentParameter(4, "Filterable", true);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment<ExchangeOnlineRetentionPolicyTagUi>)(context => content =>
        {
            content.OpenComponent<LinkButton>(0);
            // context.Id is captured per row, so each link loads the tag shown on its own row.
            content.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create(this, () => Update(context.Id)));
            content.AddComponentParameter(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, context.Name)));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ExchangeOnlineRetentionPolicyTagUi>>(6);
        builder.AddComponentParameter(7, "Width", (int?)100);
        builder.AddComponentParameter(8, "Title", this.Localize("Action"));
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment<ExchangeOnlineRetentionPolicyTagUi>)(context => content =>
        {
            content.OpenComponent<LinkButton>(0);
            content.AddComponentParameter(1, "Class", "mr-2");
            content.AddComponentParameter(2, "IconClass", "far fa-edit fa-lg");
            content.AddComponentParameter(3, "Title", this.Localize("Edit"));
            content.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create(this, () => Update(context.Id)));
            content.CloseComponent();

            content.OpenComponent<LinkButton>(5);
            content.AddComponentParameter(6, "Class", "mr-2");
            content.AddComponentParameter(7, "IconClass", "far fa-trash-alt fa-lg");
            content.AddComponentParameter(8, "Title", this.Localize("Delete"));
            // The name is used only in the confirmation text. The server call uses the id.
            content.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, () => Delete(context.Id, context.Name)));
            // Only the delete link carries an Access value. The name link and the edit icon have
            // none.
            content.AddComponentParameter(10, "Access", (AuthAccessType?)AuthAccessType.Delete);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
