#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.AssetTypes
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using TalleRex.Core.WebPortal.Components.Helpers;
    using TalleRex.Core.WebPortal.Controllers.AssetManager;
    using TalleRex.Core.WebPortal.Shared.Consts;
    using TalleRex.Core.WebPortal.Shared.Url;
    using System.Net.Http;
    using System.Net.Http.Json;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.JSInterop;
    using TalleRex.Core.WebPortal.Client;
    using TalleRex.Core.WebPortal.Client.Shared;
    using TalleRex.Core.WebPortal.Components;
    using TalleRex.Core.WebPortal.Components.FormControls;
    using TalleRex.Core.WebPortal.Components.SimpleTable;
    using TalleRex.Core.WebPortal.Dto.AssetManager;
    using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.AssetTypes.Components;
    using TalleRex.Core.WebPortal.Shared.Helpers;

    [global::Microsoft.AspNetCore.Authorization.AuthorizeAttribute]
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(global::TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/settings/documentation/asset-manager/asset-type/create")]
    public class Create : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.FormGroups.PageContainerExt>(0);
            __builder.AddComponentParameter(1, "Control", 
                                              Control.UserAccountPolicySettings_AssetManagerAssetTypesAdd
            );
            __builder.AddComponentParameter(2, "ShowSpinner", 
                                     _isLoading
            );
            __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.AssetTypes.Components.AssetTypeEditor>(4);
                __builder2.AddComponentParameter(5, "Model", 
                                _model
                );
                __builder2.AddComponentParameter(6, "OnSave", 
                                             (Func<Task<string>>)OnSave
                );
                __builder2.CloseComponent();
            }
            ));
            __builder.AddComponentReferenceCapture(7, (__value) => {
_container = (global::TalleRex.Core.WebPortal.Client.Shared.FormGroups.PageContainerExt)__value;
            }
            );
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
       
    private global::TalleRex.Core.WebPortal.Client.Shared.FormGroups.PageContainerExt _container;

    private bool _isLoading;

    [Parameter]
    [SupplyParameterFromQuery(Name = "categoryId")]
    public int CategoryId { get; set; }
    
    [Inject] private IAssetManagerAssetTypesController DocAssetTypes { get; set; }
    
    private AssetManagerAssetTypeUi _model = new();

    protected override void OnInitialized()
    {
        _model.CategoryId = CategoryId;
        base.OnInitialized();
    }


    private async Task<string> OnSave()
    {
        try
        {
            _isLoading = true;
            _model.CategoryId = CategoryId;
            var response = await DocAssetTypes.AddAssetType(_model);
            return UrlInfo.BuildUrl(Control.UserAccountPolicySettings_AssetManagerAssetTypesEdit,
                queryParams: new QueryParams
                {
                    {QueryParam.Id, response.ToString()}
                });
        }
        finally
        {
            _isLoading = false;
        }
    }

    }
}
#pragma warning restore 1591
