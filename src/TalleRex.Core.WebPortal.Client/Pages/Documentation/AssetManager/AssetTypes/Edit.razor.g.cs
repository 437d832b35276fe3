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

    [global::Microsoft.AspNetCore.Authorization.AuthorizeAttribute]
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(global::TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/settings/documentation/asset-manager/asset-type/edit")]
    public class Edit : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.FormGroups.PageContainerExt>(0);
            __builder.AddComponentParameter(1, "Control", 
                                              Control.UserAccountPolicySettings_AssetManagerAssetTypesEdit
            );
            __builder.AddComponentParameter(2, "GetTitle", 
                                   (Func<string, string>)((string title) => title)
            );
            __builder.AddComponentParameter(3, "ShowSpinner", 
                                     _isLoading
            );
            __builder.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                if (_model is null)
                {
                    __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Spinner>(5);
                    __builder2.AddComponentParameter(6, "DisplayLabel", 
                                                  true
                    );
                    __builder2.CloseComponent();
                }
                else
                {
                    __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.AssetTypes.Components.AssetTypeEditor>(7);
                    __builder2.AddComponentParameter(8, "Model", 
                                    _model
                    );
                    __builder2.AddComponentParameter(9, "OnSave", 
                                                 (Func<Task<string>>)OnSave
                    );
                    __builder2.CloseComponent();
                }
            }
            ));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
       
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }
    
    [Inject] private IAssetManagerAssetTypesController DocAssetTypes { get; set; }

    private bool _isLoading = true;
    
    private AssetManagerAssetTypeUi _model;
    
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;
            _model = await DocAssetTypes.GetAssetType(Id);
        }
        finally
        {
            _isLoading = false;
        }

        await base.OnInitializedAsync();
    }

    private async Task<string> OnSave()
    {
        try
        {
            _isLoading = true;
            await DocAssetTypes.UpdateAssetType(_model);
            return string.Empty;
        }
        finally
        {
            _isLoading = false;
        }
    }

    }
}
#pragma warning restore 1591
