/*
 * Hosts the section editor for a new asset manager section inside a page container that shows a
 * spinner while saving. The editor gets a fresh, empty model and the OnSave delegate. OnSave adds
 * the section and hands the editor the edit page URL built from the new section's id.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Sections.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Sections;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/documentation/asset-manager/sections/create")]
public class Create : ComponentBase
{
    [Inject] private IAssetManagerSectionsController DocSections { get; set; }

    private PageContainerExt _container;
    /// <summary>
    /// Created when the component is built, so the editor never receives a null model to fill.
    /// </summary>
    private AssetManagerSectionUi _model = new AssetManagerSectionUi();
    private bool _isLoading = false;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        #region <PageContainer>

        __builder.OpenComponent<PageContainerExt>(0);
        __builder.AddComponentParameter(1, "Control",
            (object)Control.UserAccountPolicySettings_AssetManagerSectionsAdd);
        __builder.AddComponentParameter(2, "ShowSpinner", (object)_isLoading);
        __builder.AddAttribute(3, "ChildContent", (RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<SectionEditor>(4);
            __builder2.AddComponentParameter(5, "Model", (object)_model);
            __builder2.AddComponentParameter(6, "OnSave",
                (object)new Func<Task<string>>(OnSave));
            __builder2.AddComponentParameter(7, "IsCreation", (object)true);
            __builder2.CloseComponent();
        }));
        // Stores the rendered container instance in _container each time this tree is built.
        __builder.AddComponentReferenceCapture(8, (__value) => { _container = (PageContainerExt)__value; });
        __builder.CloseComponent();

        #endregion
    }

    //Called when the Save button is pressed. (when OnSave is not EventCallback type)
    private async Task<string> OnSave()
    {
        // If AddSection throws, the exception reaches the editor that invoked OnSave, and the
        // finally block still clears the loading flag.
        try
        {
            _isLoading = true;
            var newSectionId = await DocSections.AddSection(_model);
            // Example: a new id of 42 gives the edit route with id=42 in its query, which is the
            // value the Edit page reads into its Id parameter.
            return UrlInfo.BuildUrl(Control.UserAccountPolicySettings_AssetManagerSectionsEdit, null, null, null, new QueryParams
            {
                { QueryParam.Id, newSectionId.ToString() }
            });
        }
        finally
        {
            _isLoading = false;
        }
    }
}
