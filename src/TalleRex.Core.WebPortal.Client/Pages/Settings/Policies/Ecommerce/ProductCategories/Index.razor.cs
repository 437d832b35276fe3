/*
 * Page listing e-commerce product categories as a tree, with delete and edit actions. On
 * initialization it imports the tree-view stylesheet and loads the tree for the user id from the
 * query string. Deleting asks for confirmation, calls the controller under a spinner, toasts the
 * outcome and reloads the tree. Editing passes the category id, or null, to the child edit modal.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Ecommerce.ProductCategories;

[Authorize]
[Authorize(Policy = "AccessToPolicies")]
[Layout(typeof(Shared.MainLayout))]
[Route("/settings/policies/ecommerce/product-categories")]
public partial class Index : ComponentBase
{
    #region Injects

    [Inject] protected IEcommerceController EcommerceController { get; set; }

    [Inject] protected IJSRuntime Js { get; set; }

    [Inject] protected CommonJS CommonJs { get; set; }

    #endregion

    #region Properties

    /// <summary>
    /// Starts as an empty array, so rendering before the first load completes has no null to
    /// handle.
    /// </summary>
    private ProductCategoryTree[] Data { get; set; } = [];

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    #endregion

    /// <summary>
    /// Starts true, so it is already set while initialization is still loading the tree.
    /// </summary>
    private bool _isLoading = true;

    private EditModalDialog _editModal;

    #region Events

    protected override async Task OnInitializedAsync()
    {
        await CommonJs.ImportCss("./css/tree-view-with-actions.css");

        await LoadData();

        await base.OnInitializedAsync();
    }

    #endregion

    #region Other methods

    private async Task LoadData()
    {
        _isLoading = true;

        // Only UserId is passed to the load; PackageId and OrgItemId are not used by the code
        // here.
        Data = await EcommerceController.GetEcProductCategoryTree(UserId);

        StateHasChanged();
        
        _isLoading = false;
    }

    private async Task DeleteCategory(int categoryId)
    {
        // When the user cancels the confirmation, nothing is called and nothing is toasted.
        if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<Index>(this, "Message_ConfirmDelete")))
        {
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);
                
                await EcommerceController.DeleteEcProductCategory(categoryId);
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "Message_DeleteSuccess"));

                // The tree is reloaded only after a successful delete, so a failed delete leaves
                // the current tree shown.
                await LoadData();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<Index>(this, "Message_DeleteFailed"));
            }
        }
    }

    /// <summary>
    /// The id is passed on unchanged, including null; nothing happens when the modal has not
    /// rendered yet.
    /// </summary>
    private async Task EditCategory(int? categoryId)
    {
        if (_editModal != null)
            await _editModal.OpenDialog(categoryId);
    }

    #endregion
}
