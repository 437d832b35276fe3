/*
 * Loads one asset manager section by the id query value and shows it in the section editor. The
 * categories list for the same id is rendered after the container. While the fetch is pending,
 * _model is null and the container body shows a labelled spinner instead of the editor. Saving
 * sends the edited model to the update call and returns an empty string to the editor.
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

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Sections;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/documentation/asset-manager/sections/edit")]
public class Edit : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    [Inject] private IAssetManagerSectionsController DocSections { get; set; }

    private AssetManagerSectionUi _model;
    /// <summary>
    /// Starts true so that any render before the fetch completes reports loading to the container.
    /// </summary>
    private bool _isLoading = true;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;
            // If GetSection throws, the flag is still cleared, but the exception leaves this
            // method before the base initialization runs.
            _model = await DocSections.GetSection(Id);
        }
        finally
        {
            _isLoading = false;
        }

        await base.OnInitializedAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        #region <PageContainer>

        __builder.OpenComponent<PageContainerExt>(0);
        __builder.AddComponentParameter(1, "Control",
            (object)Control.UserAccountPolicySettings_AssetManagerSectionsEdit);
        __builder.AddComponentParameter(2, "ShowSpinner", (object)_isLoading);
        __builder.AddAttribute(3, "ChildContent", (RenderFragment)((__builder2) =>
        {
            // This branch also covers a fetch that returned null, in which case the spinner
            // remains after loading has finished.
            if (_model == null)
            {
                __builder2.OpenComponent<Spinner>(4);
                __builder2.AddComponentParameter(5, "DisplayLabel", (object)true);
                __builder2.CloseComponent();
            }
            else
            {
                __builder2.OpenComponent<SectionEditor>(6);
                __builder2.AddComponentParameter(7, "Model", (object)_model);
                __builder2.AddComponentParameter(8, "OnSave",
                    (object)new Func<Task<string>>(
                        OnSave));
                __builder2.AddComponentParameter(9, "IsCreation", (object)false);
                __builder2.CloseComponent();
            }
        }));
        __builder.CloseComponent();

        #endregion

        __builder.AddMarkupContent(10, "\r\n");

        #region <Assets>

        // Rendered outside the container and regardless of load state, so the categories for Id
        // can show while the section itself is still loading.
        __builder.OpenComponent<AssetCategories>(11);
        __builder.AddComponentParameter(12, "IsModal", (object)false);
        __builder.AddComponentParameter(13, "Id", (object)Id);
        __builder.CloseComponent();

        #endregion
    }

    //Called when the Save button is pressed. (when OnSave is not EventCallback type)
    private async Task<string> OnSave()
    {
        try
        {
            _isLoading = true;
            await DocSections.UpdateSection(_model);
            // Unlike creation, which returns the edit page URL for the new id, an update hands the
            // editor an empty string.
            return string.Empty;
        }
        finally
        {
            _isLoading = false;
        }
    }
}
