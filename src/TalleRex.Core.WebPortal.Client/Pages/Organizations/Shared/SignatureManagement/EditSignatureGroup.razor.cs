/*
 * Backs a page that creates or edits an email signature group. On initialization it either fetches
 * the existing group for GroupId or builds an empty one for OrgItemId, and the form submit sends
 * that model to the signature controller inside the cascading BackgroundActions. After a create,
 * the returned id is kept in GroupId, so later submits on the same page update the group instead
 * of creating another. The _isLoading and _isUpdating flags bracket the load and the save, and a
 * save-and-exit submit navigates back to the groups tab of the signature management page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;

public partial class EditSignatureGroup : ComponentBase
{
    private readonly ExchangeOnlineAccountOptions? _accountsOptions = ExchangeOnlineAccountOptions.None;
    /// <summary>
    /// Null until OnInitializedAsync finishes, and stays null if loading the group throws.
    /// </summary>
    private EmailSignatureGroupUi? _model;

    private bool _isUpdating;
    private bool _isLoading;

    private EditForm? _editForm;
    private SubmitButtonsPanel? _buttons;

    // Bindings
    [Inject] public IOrganizationSignatureController SignatureController { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] protected NavigationManager NavigationManager { get; set; } = null!;

    // Parameters
    [Parameter] public int PackageId { get; set; }
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int UserId { get; set; }
    [Parameter] public int? GroupId { get; set; }

    [CascadingParameter] private BackgroundActions? BackgroundActions { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        _isLoading = true;
        try
        {
            // A new group starts with empty Accounts and EmailSignatures collections rather than
            // null, tied to the current OrgItemId.
            _model = GroupId.HasValue
                ? await SignatureController.GetSignatureGroup(GroupId.Value)
                : new EmailSignatureGroupUi
                {
                    OrgItemId = OrgItemId,
                    Accounts = [],
                    EmailSignatures = []
                };
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        // Reached after both success and a caught failure, so a failed load still clears the
        // loading flag.
        _isLoading = false;
    }

    private void RedirectBack()
    {
        var packageId = PackageId;
        var userId = UserId;
        var itemId = OrgItemId;

        // Builds the signature management URL for the same user, package and item, with the
        // Context query parameter set to the Groups tab name.
        var url = UrlInfo.BuildUrl(Control.SpaceExchangeOnline_EmailSignatureManagement, userId,
            packageId, itemId, new QueryParams { { QueryParam.Context, ListTabs.Groups.ToString() } });

        NavigationManager.NavigateTo(url);
    }

    private async Task HandleSubmit(EditContext editContext)
    {
        _isUpdating = true;
        try
        {
            // The null-forgiving operator assumes a BackgroundActions cascading value is supplied;
            // without one this line throws and the catch below handles it.
            await BackgroundActions!.RunActionAsync(
                async () =>
                {
                    if (GroupId.HasValue)
                        await SignatureController.UpdateSignatureGroup(_model ?? new EmailSignatureGroupUi());
                    else
                    {
                        var groupId = await SignatureController.CreateSignatureGroup(_model ?? new EmailSignatureGroupUi());
                        // Storing the new id switches the page into update mode, so pressing Save
                        // again calls UpdateSignatureGroup instead of creating a duplicate group.
                        GroupId = groupId;
                    }
                },
                LocalizationHelper.Localize<EditSignatureGroup>(this, GroupId.HasValue ? "Init.UpdateGroup" : "Init.AddGroup")!,
                LocalizationHelper.Localize<EditSignatureGroup>(this, GroupId.HasValue ? "Success.UpdateGroup" : "Success.AddGroup")!);

            // Only the save-and-exit button leaves the page, and a plain save keeps the user on
            // the form.
            if (_buttons!.IsSaveAndExitSubmit)
                RedirectBack();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        _isUpdating = false;
    }
}
