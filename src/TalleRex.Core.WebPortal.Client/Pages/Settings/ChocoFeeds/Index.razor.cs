/*
 * Lists the configured choco feeds in a paged table that is rendered inside an Authorize component
 * requiring View access on the ChocoSources_Index control. The table has a button to add a feed, a
 * name link to each feed's edit page and a delete button on each row. Pages are fetched through
 * ChocoSourceController, with the table's filter and _filter passed together to
 * TableDataHelper.ToDto. BuildAddChocoFeedUrl and BuildChocoSourceEditPageUrl build the links from
 * control constants. DeleteItem asks for confirmation, deletes through the controller and reloads
 * the table through the captured _table reference.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;


namespace TalleRex.Core.WebPortal.Client.Pages.Settings.ChocoFeeds;

/// <summary>
/// Route-level authorization applies to the whole page, while the Authorize component in the render
/// tree checks View access on one control.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/choco-feeds/index")]
public class Index : ComponentBase
{
    [Inject] public IChocoSourceController ChocoSourceController { get; set; } = default!;
    [Inject] public IJSRuntime Js { get; set; } = default!;
    
    /// <summary>
    /// Assigned by the reference capture inside the Authorize child content, so it stays null when
    /// that content is not rendered; DeleteItem uses it to reload.
    /// </summary>
    private SimpleTable<ChocoSourceUi> _table = null!;
    
    /// <summary>
    /// Passed to ToDto with every page request; this class never writes to it, so it contributes
    /// the same values each time.
    /// </summary>
    private readonly ChocoSourceTableFilter _filter = new();

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Authorize
        __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Authorize>(0);
        __builder.AddComponentParameter(1, "Control", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::TalleRex.Core.WebPortal.Shared.Consts.Control.ChocoSources_Index));
        __builder.AddComponentParameter(2, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<AuthAccessType?>(global::TalleRex.Core.WebPortal.Components.AuthAccessType.View));
        // The whole table is built inside this child content, so it appears only where the
        // Authorize component renders its content for the given Control and Access.
        __builder.AddAttribute(3, "ChildContent", (RenderFragment<TalleRex.Core.WebPortal.Dto.Auth.RoleAccessTypeUi>)((perm) => (__builder2) => {
            // SimpleTable
            __builder2.OpenComponent<SimpleTable<ChocoSourceUi>>(4);
            __builder2.AddComponentParameter(5, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Settings.ChocoFeeds.Index>(this, "Title", null)));
            __builder2.AddComponentParameter(6, "ShowPageSize", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(false));
            __builder2.AddComponentParameter(7, "IconClass", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(TalleRex.Core.WebPortal.Client.Helpers.IconsHelper.Class(global::TalleRex.Core.WebPortal.Shared.Consts.Control.ChocoSources_Index.Icon)));
            // Each page request combines the table's SimpleTablePagedFilter with _filter through
            // ToDto and adapts the controller result with ForSimpleTable; exceptions are not
            // caught here and reach whatever calls this delegate.
            __builder2.AddComponentParameter(8, "PagedData", (Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<ChocoSourceUi>>>)(async (filter) => await TableDataHelper.ForSimpleTable(ChocoSourceController.GetChocoSourcePaged(TableDataHelper.ToDto<ChocoSourceTableFilter>(filter, _filter)))));
            __builder2.AddAttribute(9, "ActionsBar", (RenderFragment)((__builder3) => {
                // LinkButton
                __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(10);
                // The add URL is rebuilt on each render of the actions bar; it depends on no
                // component state.
                __builder3.AddComponentParameter(11, "Url", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(BuildAddChocoFeedUrl()));
                __builder3.AddComponentParameter(12, "IconClass", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck("fas fa-plus"));
                __builder3.AddComponentParameter(13, "Class", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck("btn btn-md btn-primary waves-effect waves-themed"));
                // Each button is tied to the access level of its action: Create here, Edit for the
                // name links and Delete for the row button.
                __builder3.AddComponentParameter(14, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<AuthAccessType?>(global::TalleRex.Core.WebPortal.Components.AuthAccessType.Create));
                __builder3.AddAttribute(15, "ChildContent", (RenderFragment)((__builder4) => {
                    __builder4.AddContent(16, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Settings.ChocoFeeds.Index>(this, "AddChocoFeedButton", null));
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.AddAttribute(17, "Columns", (RenderFragment)((__builder3) => {
                // SimpleColumn
                __builder3.OpenComponent<SimpleColumn<ChocoSourceUi>>(18);
                __builder3.AddComponentParameter(19, "Field", (Expression<Func<ChocoSourceUi, object>>)((x) => x.Name));
                // The Name cell shows the name as a link to the edit page; context is the row
                // item, so each link carries that row's Id.
                __builder3.AddAttribute(20, "ChildContent", (RenderFragment<ChocoSourceUi>)((context) => __builder4 =>
                {
                    // LinkButton
                    __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(21);
                    __builder4.AddComponentParameter(22, "Url", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(BuildChocoSourceEditPageUrl(context.Id)));
                    __builder4.AddComponentParameter(23, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<AuthAccessType?>(global::TalleRex.Core.WebPortal.Components.AuthAccessType.Edit));
                    __builder4.AddAttribute(24, "ChildContent", (RenderFragment)((__builder5) => {
                        __builder5.AddContent(25, context.Name);
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                // SimpleColumn
                __builder3.OpenComponent<SimpleColumn<ChocoSourceUi>>(27);
                __builder3.AddComponentParameter(28, "Field", (Expression<Func<ChocoSourceUi, object>>)((x) => x.Url));
                __builder3.CloseComponent();
                // SimpleColumn
                __builder3.OpenComponent<SimpleColumn<ChocoSourceUi>>(30);
                __builder3.AddComponentParameter(31, "Field", (Expression<Func<ChocoSourceUi, object>>)((x) => x.Status));
                __builder3.CloseComponent();
                // SimpleColumn
                __builder3.OpenComponent<SimpleColumn<ChocoSourceUi>>(33);
                // The Actions column sets a Title and custom content but no Field, so it shows no
                // bound value.
                __builder3.AddComponentParameter(34, "Title", LocalizationHelper.Localize<Index>(this, "Actions", null));
                __builder3.AddAttribute(35, "ChildContent", (RenderFragment<ChocoSourceUi>)((context) => __builder4 =>
                {
                    __builder4.OpenElement(36, "div");
                    __builder4.AddAttribute(37, "class", "delete-item");
                    __builder4.AddAttribute(38, "b-v2kvh430ug");
                    // LinkButton
                    __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(39);
                    __builder4.AddComponentParameter(40, "IconClass", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck("far fa-trash-alt"));
                    // The lambda captures the row's context, so each button deletes its own row's
                    // Id; the receiver is this component, which re-renders after DeleteItem
                    // completes.
                    __builder4.AddComponentParameter(41, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, async () => await DeleteItem(context.Id))));
                    __builder4.AddComponentParameter(42, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<AuthAccessType?>(global::TalleRex.Core.WebPortal.Components.AuthAccessType.Delete));
                    __builder4.CloseComponent();
                    __builder4.CloseElement();
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.AddComponentReferenceCapture(43, (__value) => {
                _table = (TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds.ChocoSourceUi>)__value;
            }
            );
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Static because the add URL depends only on the ChocoSources_Add control constant.
    /// </summary>
    private static string BuildAddChocoFeedUrl()
    {
        var url = UrlInfo.BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.ChocoSources_Add);

        return url;
    }

    /// <summary>
    /// Builds the edit URL with the feed id as the Id query parameter; the invariant culture keeps
    /// the number independent of the user's locale, so 42 becomes "42".
    /// </summary>
    private static string BuildChocoSourceEditPageUrl(int chocoId)
    {
        var navigationParams = new QueryParams
        {
            { QueryParam.Id, chocoId.ToString(System.Globalization.CultureInfo.InvariantCulture) }
        };

        var url = UrlInfo.BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.ChocoSources_Edit, queryParams: navigationParams);

        return url;
    }

    private async Task DeleteItem(int chocoId)
    {
        // The prompt comes first; the method then returns without any request when the user
        // declines or the id is 0.
        var confirm = await JsHelper.Confirm(Js, LocalizationHelper.Localize<Index>(this, "DeleteItemConfirmation"));

        if (chocoId == 0 || !confirm) return;

        try
        {
            await ChocoSourceController.DeleteChocoSource(chocoId);
            // The reload runs before the success toast, so if the reload throws, control goes to
            // the catch and no success toast is shown even though the delete went through.
            await _table.Reload(true);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "SuccessfullyDeletedItem"), timeout: 5000);
        }
        catch (Exception e)
        {
            // Any failure in the delete or the reload is shown as a toast for 5000 ms and not
            // rethrown.
            await ErrorHelper.ToastError(Js, e, timeoutMs: 5000);
        }
    }
}
