#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Categories
{
    using System;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using System.Net.Http;
    using System.Net.Http.Json;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.JSInterop;
    using TalleRex.Core.WebPortal.Client;
    using TalleRex.Core.WebPortal.Client.Helpers;
    using TalleRex.Core.WebPortal.Client.Shared;
    using TalleRex.Core.WebPortal.Components;
    using TalleRex.Core.WebPortal.Components.FormControls;
    using TalleRex.Core.WebPortal.Components.Helpers;
    using TalleRex.Core.WebPortal.Components.SimpleTable;
    using TalleRex.Core.WebPortal.Dto.AssetManager;
    using TalleRex.Core.WebPortal.Controllers.AssetManager;
    using TalleRex.Core.WebPortal.Shared.Consts;
    using TalleRex.Core.WebPortal.Shared.Helpers;
    using TalleRex.Core.WebPortal.Shared.Url;
    using TalleRex.Core.WebPortal.Components.FormControls.Button;

    [global::Microsoft.AspNetCore.Authorization.AuthorizeAttribute]
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(global::TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/settings/documentation/asset-manager/categories/index")]
    public class Index : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<global::TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerCategoryUi>>(0);
            __builder.AddComponentParameter(1, "Title", 
                Control.UserAccountPolicySettings_AssetManagerCategoriesIndex.Title
            );
            __builder.AddComponentParameter(2, "IconClass", 
                Control.UserAccountPolicySettings_AssetManagerCategoriesIndex.Icon.Class()
            );
            __builder.AddComponentParameter(3, "Data", 
                (Func<Task<AssetManagerCategoryUi[]>>)(() => CategoriesProxy.GetCategories())
            );
            __builder.AddComponentParameter(4, "DefaultOrderByAsc", 
                (Expression<Func<AssetManagerCategoryUi, object>>)(x => x.Name)
            );
            __builder.AddComponentParameter(5, "Selectable", 
                true
            );
            __builder.AddAttribute(6, "Columns", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<global::TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerCategoryUi>>(7);
                __builder2.AddComponentParameter(8, "Field", (Expression<Func<AssetManagerCategoryUi, object>>)(x => x.Name));
                __builder2.AddComponentParameter(9, "Sortable", true);
                __builder2.AddComponentParameter(10, "Filterable", true);
                __builder2.AddAttribute(11, "Template", new global::Microsoft.AspNetCore.Components.RenderFragment<global::TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerCategoryUi>((context) => (__builder3) => {
                        __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(12);
                        __builder3.AddComponentParameter(13, "Url", 
                            UrlInfo.BuildUrl(Control.UserAccountPolicySettings_AssetManagerCategoriesEdit, queryParams: new QueryParams { { QueryParam.Id, $"{context.Id}" } })
                        );
                        __builder3.AddAttribute(14, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.AddContent(15, 
                            context.Name
                            );
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(16, "\r\n        ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<global::TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerCategoryUi>>(17);
                __builder2.AddComponentParameter(18, "Field", (Expression<Func<AssetManagerCategoryUi, object>>)(x => x.Section.Name));
                __builder2.AddComponentParameter(19, "Sortable", true);
                __builder2.AddComponentParameter(20, "Filterable", true);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(21, "\r\n        ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<global::TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerCategoryUi>>(22);
                __builder2.AddComponentParameter(23, "Width", (int?)50);
                __builder2.AddAttribute(24, "Template", new global::Microsoft.AspNetCore.Components.RenderFragment<global::TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerCategoryUi>((context) => (__builder3) => {
                        __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(25);
                        __builder3.AddComponentParameter(26, "IconClass", "far fa-trash-alt fa-lg");
                        __builder3.AddComponentParameter(27, "Title", 
                            this.Localize("DeleteCategory")
                        );
                        __builder3.AddComponentParameter(28, "OnClick", 
                            EventCallback.Factory.Create(this, () => OnDeleteClick(context.Id, context.Name))
                        );
                        __builder3.CloseComponent();
                    }
                    ));
                __builder2.CloseComponent();
            }
            ));
            __builder.AddAttribute(29, "ActionsBar", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(30);
                __builder2.AddComponentParameter(31, "Class", "mr-1");
                __builder2.AddComponentParameter(32, "IconClass", "fas fa-plus");
                __builder2.AddComponentParameter(33, "NavigateUrl", 
                                     UrlInfo.BuildUrl(Control.UserAccountPolicySettings_AssetManagerCategoriesAdd)
                );
                __builder2.AddAttribute(34, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(35, 
                                                                                                   this.Localize("CreateCategory")
                    );
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.AddComponentReferenceCapture(36, (__value) => {
_table = (global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<global::TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerCategoryUi>)__value;
            }
            );
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
           
    private ISimpleTable _table;
    
    private async Task OnDeleteClick(int id, string title)
    {
        if (await JsHelper.Confirm(Js, string.Format(this.Localize("ConfirmDelete"), title)))
        {
            try
            {
                await using (await JsHelper.ShowSpinner(Js))
                {
                    await CategoriesProxy.DeleteCategory(id);
                    await JsHelper.ToastSuccess(Js);
                    await _table.Reload();
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
        }
    }

        #pragma warning disable 1998
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IAssetManagerCategoriesController CategoriesProxy { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IJSRuntime Js { get; set; }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
