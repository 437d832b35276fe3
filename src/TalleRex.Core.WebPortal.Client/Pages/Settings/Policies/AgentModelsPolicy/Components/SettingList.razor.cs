/*
 * Shows one user's agent model settings as a selectable table, and lets the user create, delete,
 * and set default completion and embedding models. The markup is built in code: the table gets a
 * delegate that fetches rows from the controller for the user given in the query string. The
 * action bar and row buttons call handlers that change data through the same controller. Each
 * handler then reloads the table through a captured reference and shows a success or error toast.
 * That reference is only set once the table has rendered, so handlers check it before use.
 */
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Settings.AgentModels;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AgentModelsPolicy.Components;

public class SettingList : ComponentBase
{
    /// <summary>
    /// Set by the reference capture in BuildRenderTree and stays null until then. The handlers read
    /// Selected and call Reload through it.
    /// </summary>
    SimpleTable<AgentModelSettings> _table;

    [Inject] public IJSRuntime Js { get; set; }

    [Inject] private IStringLocalizer<AgentModelType> LocAgentModelType { get; set; }

    [Inject] public IAgentModelsController AgentModelsController { get; set; }

    [Inject] public NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Read from the "userId" query parameter and passed to every controller call and built URL. If
    /// the parameter is absent, the value is 0, the int default.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Passing id 0 selects the Add branch of BuildEditUrl, so this opens the page for a new model.
    /// </summary>
    private void CreateItem()
    {
        NavigationManager.NavigateTo(BuildEditUrl(0));
    }

    /// <summary>
    /// Loads no data itself; the table pulls rows through the Data delegate given in
    /// BuildRenderTree.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Deletes on the server, then reloads the table so the removed row goes away. The success
    /// toast comes only after both steps finish. An exception from either step goes to the error
    /// toast instead.
    /// </summary>
    private async Task DeleteItem(int id)
    {
        try
        {
            await AgentModelsController.DeleteAgentModel(UserId, id);
            await _table?.Reload(true);
            await JsHelper.ToastSuccess(Js);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    /// <summary>
    /// Needs exactly one selected row of type Completion. With two rows selected, the "more than
    /// one" message shows and the controller is not called. When the table has not rendered yet,
    /// nothing happens and no toast appears.
    /// </summary>
    private async Task SetModelAsDefault()
    {
        try
        {
            if (_table != null)
            {
                List<AgentModelSettings> list = _table.Selected.ToList();
                if (list.Count > 1)
                {
                    await JsHelper.ToastError(Js,
                        LocalizationHelper.Localize<SettingList>(this, "SetDefaultModelMoreThanOneError"));
                    return;
                }
                else if (list.Count == 0)
                {
                    await JsHelper.ToastError(Js,
                        LocalizationHelper.Localize<SettingList>(this, "SetDefaultModelMoreNotSelectedError"));
                    return;
                }

                AgentModelSettings chatCompletionModel = list.First();
                // Type is read through Value, so a row with no type throws here and the catch
                // shows that failure as an error toast.
                if (chatCompletionModel.Type.Value != AgentModelType.Completion)
                {
                    await JsHelper.ToastError(Js,
                        LocalizationHelper.Localize<SettingList>(this, "SetNotCompletionModelSelectedError"));
                    return;
                }
                // Sends the whole selected row rather than its id, then reloads so the default
                // checkbox columns show the change.
                await AgentModelsController.SetModelAsDefault(UserId, chatCompletionModel);
                await _table.Reload(true);
                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }
    
    /// <summary>
    /// Same checks as SetModelAsDefault, except the row must be an Embedding model, and it has its
    /// own error text. It calls the same controller method with the selected row.
    /// </summary>
    private async Task SetModelAsDefaultEmbedding()
    {
        try
        {
            if (_table != null)
            {
                List<AgentModelSettings> list = _table.Selected.ToList();
                if (list.Count > 1)
                {
                    await JsHelper.ToastError(Js,
                        LocalizationHelper.Localize<SettingList>(this, "SetDefaultModelMoreThanOneError"));
                    return;
                }
                else if (list.Count == 0)
                {
                    await JsHelper.ToastError(Js,
                        LocalizationHelper.Localize<SettingList>(this, "SetDefaultModelMoreNotSelectedError"));
                    return;
                }

                AgentModelSettings model = list.First();
                if (model.Type.Value != AgentModelType.Embedding)
                {
                    await JsHelper.ToastError(Js,
                        LocalizationHelper.Localize<SettingList>(this, "SetNotEmbeddingModelSelectedError"));
                    return;
                }
                await AgentModelsController.SetModelAsDefault(UserId, model);
                await _table.Reload(true);
                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    /// <summary>
    /// Id 0 gives the Add route with empty query parameters. Any other id gives the Edit route with
    /// the Id query parameter; for example, id 7 adds Id=7. Both routes include UserId.
    /// </summary>
    public string BuildEditUrl(int id)
    {
        if (id == 0)
        {
            return UrlInfo.BuildUrl(Control.UserAccountPolicySettings_AgentModelsPolicyAdd, UserId, queryParams: new QueryParams());
        }
        else
        {
            return UrlInfo.BuildUrl(Control.UserAccountPolicySettings_AgentModelsPolicyEdit, UserId, queryParams:new QueryParams(){
                { QueryParam.Id, id.ToString()},
            });
        }
    }

    /// <summary>
    /// The sequence numbers are fixed constants for each call site, which Blazor uses to diff
    /// renders. Data is passed as a delegate, so the table calls the controller each time it loads
    /// or reloads.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<AgentModelSettings>>(0);
        builder.AddAttribute(1, "Title", Control.UserAccountPolicySettings_AgentModelsPolicy.Title);
        builder.AddAttribute(2, "IconClass", IconsHelper.Class(Control.UserAccountPolicySettings_AgentModelsPolicy.Icon));
        builder.AddAttribute(3, "Data", new Func<Task<AgentModelSettings[]>>(() => AgentModelsController.GetAgentModels(UserId)));
        builder.AddAttribute(4, "DefaultOrderBy", "Name");
        builder.AddAttribute(5, "Selectable", true);
        builder.AddAttribute(6, "ActionsBar", (RenderFragment)RenderActionsBar);
        builder.AddAttribute(7, "Columns", (RenderFragment)RenderColumns);
        // Keeps the rendered table instance so the handlers can reach its selection and trigger
        // reloads.
        builder.AddComponentReferenceCapture(8, value => _table = (SimpleTable<AgentModelSettings>)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Only the Create button is gated by an Access value; the two set-default buttons get none.
    /// </summary>
    private void RenderActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(0);
        builder.AddAttribute(1, "Style", ButtonStyle.Primary);
        builder.AddAttribute(2, "Access", (AuthAccessType?)AuthAccessType.Create);
        builder.AddAttribute(3, "IconClass", "far fa-plus");
        builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create(this, CreateItem));
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<SettingList>(this, "Create"))));
        builder.CloseComponent();

        builder.OpenComponent<Button>(6);
        builder.AddAttribute(7, "Style", ButtonStyle.Primary);
        builder.AddAttribute(8, "IconClass", "fas fa-plus");
        builder.AddAttribute(9, "OnClick", EventCallback.Factory.Create(this, SetModelAsDefault));
        // This is true only when Selected exists and is empty. Before the table reference is set,
        // null == 0 evaluates to false, so the button is enabled. The handler still checks the
        // selection count itself.
        builder.AddAttribute(10, "Disabled", _table?.Selected?.Count == 0);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<SettingList>(this, "SetAsDefault"))));
        builder.CloseComponent();

        builder.OpenComponent<Button>(12);
        builder.AddAttribute(13, "Style", ButtonStyle.Primary);
        builder.AddAttribute(14, "IconClass", "fas fa-plus");
        builder.AddAttribute(15, "OnClick", EventCallback.Factory.Create(this, SetModelAsDefaultEmbedding));
        builder.AddAttribute(16, "Disabled", _table?.Selected?.Count == 0);
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<SettingList>(this, "SetAsDefaultEmbedding"))));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds five columns: a name link, two read-only default checkboxes, the localized type, and
    /// a delete action.
    /// </summary>
    private void RenderColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<AgentModelSettings>>(0);
        builder.AddAttribute(2, "For", (Expression<Func<AgentModelSettings, object>>)(x => x.Name));
        builder.AddAttribute(3, "Sortable", true);
        builder.AddAttribute(4, "Filterable", true);
        builder.AddAttribute(5, "ChildContent", (RenderFragment<AgentModelSettings>)(context => content =>
        {
            content.OpenElement(0, "a");
            // Each name links to its own edit page, because a non-zero id makes BuildEditUrl
            // choose the Edit route.
            content.AddAttribute(1, "href", BuildEditUrl(context.Id));
            content.AddContent(2, context.Name);
            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<AgentModelSettings>>(6);
        builder.AddAttribute(8, "For", (Expression<Func<AgentModelSettings, object>>)(x => x.IsDefault));
        builder.AddAttribute(9, "ChildContent", (RenderFragment<AgentModelSettings>)(context => content =>
        {
            content.OpenComponent<CheckBox>(0);
            // Disabled, so it only shows the flag; the set-as-default buttons are the way to
            // change it.
            content.AddAttribute(1, "Checked", context.IsDefault);
            content.AddAttribute(2, "Disabled", true);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<AgentModelSettings>>(10);
        builder.AddAttribute(12, "For", (Expression<Func<AgentModelSettings, object>>)(x => x.IsDefaultEmbedding));
        builder.AddAttribute(13, "ChildContent", (RenderFragment<AgentModelSettings>)(context => content =>
        {
            content.OpenComponent<CheckBox>(0);
            // Read-only like the completion default checkbox; the flag changes only through
            // SetModelAsDefaultEmbedding.
            content.AddAttribute(1, "Checked", context.IsDefaultEmbedding);
            content.AddAttribute(2, "Disabled", true);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<AgentModelSettings>>(14);
        builder.AddAttribute(16, "For", (Expression<Func<AgentModelSettings, object>>)(x => x.Type));
        builder.AddAttribute(17, "Sortable", true);
        builder.AddAttribute(18, "Filterable", true);
        builder.AddAttribute(19, "ChildContent", (RenderFragment<AgentModelSettings>)(context => content =>
            content.AddContent(0, (string)LocAgentModelType[context.Type.Value.ToString()])));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<AgentModelSettings>>(20);
        builder.AddAttribute(22, "Title", LocalizationHelper.Localize<SettingList>(this, "Actions"));
        builder.AddAttribute(23, "ChildContent", (RenderFragment<AgentModelSettings>)(context => content =>
        {
            content.OpenComponent<LinkButton>(0);
            content.AddAttribute(1, "IconClass", "far fa-trash-alt fa-lg");
            content.AddAttribute(2, "Title", LocalizationHelper.Localize<SettingList>(this, "Delete"));
            content.AddAttribute(3, "Access", (AuthAccessType?)AuthAccessType.Delete);
            // The lambda captures this row's context, so each delete button deletes its own row
            // id.
            content.AddAttribute(4, "OnClick", EventCallback.Factory.Create(this, () => DeleteItem(context.Id)));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
