/*
 * Shows asset types in a sortable, filterable table whose rows come from the injected asset-types
 * proxy. Each name links to the edit page, and a trash-icon button on each row deletes that type
 * after a browser confirmation. The table component is stored in _table while rendering, so that
 * OnDeleteClick can reload it after a successful delete. An actions bar above the table holds a
 * button that navigates to the add page.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using Microsoft.AspNetCore.Authorization;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.AssetTypes;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/documentation/asset-manager/asset-type/index")]
public class Index : ComponentBase
{
    /// <summary>
    /// The same proxy supplies the table's rows (GetAssetTypes) and performs deletes
    /// (DeleteAssetType).
    /// </summary>
    [Inject] private IAssetManagerAssetTypesController AssetTypesProxy { get; set; }

    [Inject] private IJSRuntime Js { get; set; }

    /// <summary>
    /// Set by the reference capture at the end of BuildRenderTree. The delete buttons exist only
    /// inside that table, so it is already assigned whenever OnDeleteClick runs.
    /// </summary>
    private ISimpleTable _table;

    /// <summary>
    /// The row's name fills the localized confirmation template through string.Format. If the user
    /// declines, nothing is called and nothing changes.
    /// </summary>
    private async Task OnDeleteClick(int id, string title)
    {
        if (await JsHelper.Confirm(Js, string.Format(LocalizationHelper.Localize<Index>(this, "ConfirmDelete"), title)))
        {
            try
            {
                // Because of await using, the spinner is disposed when the block exits, even when
                // a call inside it throws. This happens before the catch shows the error.
                await using (var spinner = await JsHelper.ShowSpinner(Js))
                {
                    await AssetTypesProxy.DeleteAssetType(id);

                    await JsHelper.ToastSuccess(Js);

                    // The reload runs only after both the delete and the success toast complete. A
                    // failure in either one skips it and leaves the table showing the old rows.
                    await _table.Reload(true);
                }
            }
            catch (Exception ex)
            {
                // Failures from the spinner, the delete, the toast or the reload end up here. The
                // confirm call sits outside the try, so its failures are not caught.
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The integer arguments are Blazor sequence numbers used when comparing renders. They must
        // stay unique and fixed for each position in this method.
        __builder.OpenComponent<SimpleTable<AssetManagerAssetTypeUi>>(0);
        __builder.AddComponentParameter(1, "Title", Control.UserAccountPolicySettings_AssetManagerAssetTypesIndex.Title);
        __builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(Control.UserAccountPolicySettings_AssetManagerAssetTypesIndex.Icon));
        // This passes a delegate rather than a result, so the table decides when to fetch and can
        // fetch again when reloaded.
        __builder.AddComponentParameter(3, "Data", (Func<Task<AssetManagerAssetTypeUi[]>>)(() => AssetTypesProxy.GetAssetTypes()));
        __builder.AddComponentParameter(4, "DefaultOrderByAsc", (Expression<Func<AssetManagerAssetTypeUi, object>>)(x => x.Name));
        __builder.AddComponentParameter(5, "Selectable", true);
        __builder.AddAttribute(6, "Columns", (RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<SimpleColumn<AssetManagerAssetTypeUi>>(7);
            __builder2.AddComponentParameter(8, "Field", (Expression<Func<AssetManagerAssetTypeUi, object>>)(x => x.Name));
            __builder2.AddComponentParameter(9, "Sortable", true);
            __builder2.AddComponentParameter(10, "Filterable", true);
            __builder2.AddAttribute(11, "ChildContent", (RenderFragment<AssetManagerAssetTypeUi>)((context) => (__builder3) => {
                __builder3.OpenComponent<LinkButton>(12);
                // The row's Id becomes the edit page's Id query parameter, so an asset type with
                // Id 7 links with the value "7".
                __builder3.AddComponentParameter(13, "Url", UrlInfo.BuildUrl(Control.UserAccountPolicySettings_AssetManagerAssetTypesEdit, null, null, null, new QueryParams { { QueryParam.Id, $"{context.Id}" } }));
                __builder3.AddAttribute(14, "ChildContent", (RenderFragment)((__builder4) => {
                    __builder4.AddContent(15, context.Name);
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(16, "\r\n        ");
            __builder2.OpenComponent<SimpleColumn<AssetManagerAssetTypeUi>>(17);
            // This column shows the nested category name, reached through each row's Category.
            __builder2.AddComponentParameter(18, "Field", (Expression<Func<AssetManagerAssetTypeUi, object>>)(x => x.Category.Name));
            __builder2.AddComponentParameter(19, "Sortable", true);
            __builder2.AddComponentParameter(20, "Filterable", true);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(21, "\r\n        ");
            __builder2.OpenComponent<SimpleColumn<AssetManagerAssetTypeUi>>(22);
            __builder2.AddComponentParameter(23, "Width", (int?)50);
            __builder2.AddAttribute(24, "ChildContent", (RenderFragment<AssetManagerAssetTypeUi>)((context) => (__builder3) => {
                __builder3.OpenComponent<LinkButton>(25);
                __builder3.AddComponentParameter(26, "IconClass", "far fa-trash-alt fa-lg");
                __builder3.AddComponentParameter(27, "Title", LocalizationHelper.Localize<Index>(this, "DeleteAssetType"));
                // Each row's lambda captures its own context, so the button deletes that row's Id
                // and names that row in the confirmation.
                __builder3.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create(this, () => OnDeleteClick(context.Id, context.Name)));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.AddAttribute(29, "ActionsBar", (RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(30);
            __builder2.AddComponentParameter(31, "Class", "mr-1");
            __builder2.AddComponentParameter(32, "IconClass", "fas fa-plus");
            __builder2.AddComponentParameter(33, "NavigateUrl", UrlInfo.BuildUrl(Control.UserAccountPolicySettings_AssetManagerAssetTypesAdd, null, null, null, null));
            __builder2.AddAttribute(34, "ChildContent", (RenderFragment)((__builder3) => {
                __builder3.AddContent(35, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<Index>(this, "CreateAssetType"));
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        // The cast matches the component opened at the start of this method.
        __builder.AddComponentReferenceCapture(36, (__value) => {
            _table = (SimpleTable<AssetManagerAssetTypeUi>)__value;
        }
        );
        __builder.CloseComponent();
    }
}
