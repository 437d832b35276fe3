/*
 * Creates or edits a mail group in a package, using the `packageId` and `id` query values. On
 * initialization it loads the group, or makes a new one tied to PackageId when the id is zero or
 * less. It then asks the package controller for the mail service provider's editor name, resolves
 * that name to a type in the Components sub-namespace and hands the group to that control through
 * IMailGroupEditControl. Saving validates the form, then updates or adds depending on ItemId. A
 * successful save or delete returns to the package's mail group list, and every failure is shown
 * as a toast instead of being rethrown.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Groups.Edit.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;

using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Groups.Edit;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/mail/groups/edit")]
public partial class Edit : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int ItemId { get; set; }

    [Inject] protected IJSRuntime Js { get; set; } = null!;
    [Inject] protected IMailController MailController { get; set; } = null!;
    [Inject] protected IPackageController PackageController { get; set; } = null!;
    [Inject] protected NavigationManager NavigationManager { get; set; } = null!;
    [Inject] protected IconsService Icons { get; set; } = null!;

    /// <summary>
    /// An id of zero or less means a new group, so saving needs Add access; for example, id 0 needs
    /// Add and id 12 needs Edit.
    /// </summary>
    private AuthAccessType SaveAccess => ItemId <= 0 /*insert*/ ? AuthAccessType.Add : AuthAccessType.Edit;

    /// <summary>
    /// BindEditControlAsync reads the rendered editor through this reference and binds nothing
    /// while the reference or its Instance is null.
    /// </summary>
    private DynamicComponent? _dcRef = null!;
    /// <summary>
    /// Stays null until LoadAsync resolves a type, and remains null when no type matches the
    /// provider's editor name.
    /// </summary>
    private Type? _controlType;
    private MailGroupUi? _mailGroup = null;
    private bool _isSaveButtonLoading = false;
    private bool _isDeleteButtonLoading = false;
    
    /// <summary>
    /// A missing group sets both of these fields, while an exception sets only the flag and reports
    /// the error through a toast.
    /// </summary>
    private bool _loadFailed = false;
    private string? _loadErrorMessage;

    private EditForm _form = null!;
    
    protected override async Task OnInitializedAsync()
    {
        await LoadAsync();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Clearing both fields first means neither keeps its previous value if the new load stops
    /// early.
    /// </summary>
    private async Task ReloadAsync()
    {
        _mailGroup = null;
        _controlType = null;
        await LoadAsync();
    }
    
    private async Task LoadAsync()
    {
        _loadFailed = false;
        _loadErrorMessage = null;
        try
        {
            // Only a positive id reads from the server; otherwise the new group carries nothing
            // but PackageId.
            _mailGroup = ItemId > 0
                ? await MailController.GetMailGroup(ItemId)
                : new MailGroupUi { PackageId = PackageId };

            if (_mailGroup is null)
            {
                _loadFailed = true;
                _loadErrorMessage = LocalizationHelper.Localize(this, "NotFound");
                return;
            }

            // With an editor name X, the lookup name becomes this namespace plus ".Components.X";
            // a null provider or editor name leaves it ending in a bare dot.
            var controlTypeNamespace = typeof(Edit).Namespace + ".Components";
            var serviceProviderEditor = (await PackageController.GetPackageServiceProvider(PackageId, ResourceGroupsUi.Mail))?.EditorControl;
            var controlType = controlTypeNamespace + "." + serviceProviderEditor;

            // An exact lookup comes first, then a case-insensitive search within the Components
            // namespace.
            _controlType = Type.GetType(controlType) ?? TypeHelper.GetTypeIgnoringCase(controlType, controlTypeNamespace);
            StateHasChanged();
        }
        catch (Exception e)
        {
            // Dropping the group, along with the flag, leaves the page showing the failed state
            // instead of a partly loaded group.
            _mailGroup = null;
            _loadFailed = true;
            await ErrorHelper.ToastError(Js, e);
            return;
        }

        // Reached only after a successful load, because the not-found and exception paths return
        // before it.
        await BindEditControlAsync();
    }

    private async Task BindEditControlAsync()
    {
        try
        {
            // A component that does not implement IMailGroupEditControl makes this cast throw; the
            // catch below turns that into a toast.
            var instance = (IMailGroupEditControl?)_dcRef?.Instance;
            if (instance is not null && _mailGroup is not null)
            {
                await instance.BindMailGroup(_mailGroup);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private async Task UpdateMailGroup()
    {
        _isSaveButtonLoading = true;
        StateHasChanged();
        try
        {
            // A missing group or failed validation returns without saving, and the finally block
            // still clears the loading flag.
            if (_mailGroup is null || !await _form.Validate())
            {
                return;
            }

            // Uses the same positive-id rule as SaveAccess to choose between update and add.
            if (ItemId > 0)
            {
                await MailController.UpdateMailGroup(_mailGroup);
            }
            else
            {
                await MailController.AddMailGroup(_mailGroup);
            }

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "UpdateMailGroupSuccess"));
            // Navigation happens only after a successful save; after an exception the user stays
            // on the page with the entered data.
            RedirectBack();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isSaveButtonLoading = false;
            StateHasChanged();
        }
    }

    private async Task DeleteMailGroup()
    {
        try
        {
            // Nothing is deleted unless the user confirms the dialog.
            if (await JsHelper.ConfirmYesNo(Js, LocalizationHelper.Localize(this, "DeleteMailGroupConfirm"), iconClass: Icons.Class(IconUi.TrashAlt)))
            {
                _isDeleteButtonLoading = true;
                await MailController.DeleteMailGroup(ItemId);

                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "DeleteMailGroupSuccess"));
                RedirectBack();
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            // Cleared on every path, including a declined confirmation or a failed delete.
            _isDeleteButtonLoading = false;
        }
    }

    private void RedirectBack()
    {
        // Returns to the mail group list for the same package.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceMailGroups_Index, packageId: PackageId));
    }
}
