/*
 * Shared shell for the edit tabs of a dynamic distribution list. It checks Edit access through
 * PageContainerExt and shows a spinner until the page's model arrives. It then renders a tab
 * strip, the page's own content and the save and cancel buttons inside a form. ValidSubmit runs
 * the page's callbacks in a fixed order: populate the model, validate when required, call the
 * submit callback, then return to the list page if Save and Exit was pressed. Tab and list links
 * are built from the package, org item and identity parameters.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList.Edit;

/// <summary>
/// EditDistributionList.razor.cs.
/// </summary>
[Authorize]
public class EditDistributionList<TEditorModel> : ComponentBase
{
    /// <summary>
    /// Both references are captured during rendering, so they are set only after the form has
    /// rendered with a non-null Model.
    /// </summary>
    private SubmitButtonsPanel _buttonsPanel = null!;
    private EditForm _editForm = null!;
    /// <summary>
    /// True only while OnValidSubmit runs. It drives the loading state of whichever save button was
    /// pressed.
    /// </summary>
    private bool _isUpdating;

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public string? Identity { get; set; }

    [Parameter]
    public TEditorModel? Model { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public EditTabs CurrentTab { get; set; }

    [Parameter]
    public EventCallback<EditContext> OnValidSubmit { get; set; }

    [Parameter]
    public EventCallback OnPopulateModel { get; set; }

    /// <summary>
    /// When false, IsValid skips form validation and every submit counts as valid.
    /// </summary>
    [Parameter]
    public bool ValidationRequired { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Maps each tab to its page control. Any value not listed, Unknown included, falls back to the
    /// group delegation page.
    /// </summary>
    private static Control GetControl(EditTabs currentTab)
    {
        return currentTab switch
        {
            EditTabs.General => Control.SpaceExchangeServer_EoDynamicDistributionListsEdit,
            EditTabs.DeliveryManagement => Control.SpaceExchangeServer_EoDynamicDistributionListsEditDeliveryManagement,
            EditTabs.MessageApproval => Control.SpaceExchangeServer_EoDynamicDistributionListsEditMessageApproval,
            EditTabs.EmailOptions => Control.SpaceExchangeServer_EoDynamicDistributionListsEditEmailOptions,
            EditTabs.MailTip => Control.SpaceExchangeServer_EoDynamicDistributionListsEditMailtip,
            EditTabs.AllMembers => Control.SpaceExchangeServer_EoDynamicDistributionListsEditAllMembers,
            _ => Control.SpaceExchangeServer_EoDynamicDistributionListsEditGroupDelegation
        };
    }

    private string GetTabPage(EditTabs tab)
    {
        var control = GetControl(tab);

        return UrlInfo.BuildUrl(control, packageId: PackageId, orgItemId: OrgItemId,
            queryParams: new QueryParams { { QueryParam.Id, Identity } });
    }

    private NavTabItem[] GetTabs()
    {
        // Lists every tab except Unknown in the enum's numeric order and marks the current tab
        // active. Each link keeps the package, org item and identity.
        return Enum.GetValues<EditTabs>()
            .Where(x => x != EditTabs.Unknown)
            .Select(x => new NavTabItem
            {
                Text = LocalizationHelper.Localize<EditTabs>(x),
                IsActive = x == CurrentTab,
                Url = GetTabPage(x)
            })
            .ToArray();
    }

    private async Task ValidSubmit(EditContext editContext)
    {
        // The spinner handle is disposed when the method ends, after the callbacks and any
        // navigation.
        await using var spinner = await JsHelper.ShowSpinner(Js);

        // Populating first lets the page copy its working state into Model, so validation checks
        // the values about to be saved.
        if (OnPopulateModel.HasDelegate)
        {
            await OnPopulateModel.InvokeAsync();
        }

        if (await IsValid())
        {
            if (OnValidSubmit.HasDelegate)
            {
                _isUpdating = true;
                await OnValidSubmit.InvokeAsync(editContext);
                _isUpdating = false;
            }

            // Read after the submit finishes, so Save and Exit goes to the list page only when
            // validation passed.
            if (_buttonsPanel.IsSaveAndExitSubmit)
            {
                NavigateToListPage();
            }
        }
    }

    /// <summary>
    /// Short-circuits, so _editForm.Validate is never called when ValidationRequired is false.
    /// </summary>
    private async Task<bool> IsValid() => !ValidationRequired || await _editForm.Validate();

    private void OnCancelAndExitClick()
    {
        NavigateToListPage();
    }

    private void NavigateToListPage()
    {
        // The list page URL carries only the package and org item, without the identity.
        var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoDynamicDistributionLists, packageId: PackageId,
            orgItemId: OrgItemId);

        NavigationManager.NavigateTo(url);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", GetControl(CurrentTab));
        builder.AddComponentParameter(2, "AccessControl", Control.SpaceExchangeServer_EoDynamicDistributionLists);
        builder.AddComponentParameter(3, "Access", (AuthAccessType?)AuthAccessType.Edit);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
        {
            // Without a model, no tabs, form or buttons are rendered, so the page's ChildContent
            // stays hidden until loading sets Model.
            if (Model == null)
            {
                content.OpenComponent<Spinner>(5);
                content.AddComponentParameter(6, "DisplayLabel", true);
                content.CloseComponent();
                return;
            }

            content.OpenComponent<NavTabs>(7);
            content.AddComponentParameter(8, "Items", GetTabs());
            content.AddComponentParameter(9, "Class", "mb-3");
            content.CloseComponent();

            content.OpenComponent<EditForm>(11);
            content.AddComponentParameter(12, "Model", Model);
            content.AddComponentParameter(13, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            content.AddAttribute(14, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.AddContent(15, ChildContent);

                form.OpenComponent<SubmitButtonsPanel>(17);
                form.AddComponentParameter(18, "ShowCancelAndExitButton", true);
                form.AddComponentParameter(19, "ShowSaveAndExitButton", true);
                form.AddComponentParameter(20, "SaveAccess", (AuthAccessType?)AuthAccessType.Edit);
                form.AddComponentParameter(21, "ShowSaveButton", true);
                // _isUpdating is tested first. The panel reference, still null on the first
                // render, is read only after a submit has started, and by then it has been
                // captured.
                form.AddComponentParameter(22, "IsSaveLoading", _isUpdating && !_buttonsPanel.IsSaveAndExitSubmit);
                form.AddComponentParameter(23, "IsSaveAndExitLoading", _isUpdating && _buttonsPanel.IsSaveAndExitSubmit);
                form.AddComponentParameter(24, "OnCancelAndExitClick", EventCallback.Factory.Create(this, OnCancelAndExitClick));
                form.AddComponentReferenceCapture(25, value => _buttonsPanel = (SubmitButtonsPanel)value);
                form.CloseComponent();
            }));
            content.AddComponentReferenceCapture(26, value => _editForm = (EditForm)value);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
