/*
 * Adds or edits a package's mail list. When ItemId is above zero the page loads the existing list;
 * otherwise it builds a new one for PackageId. After loading, it asks the package's mail provider
 * for an editor control name, resolves that name to a type in the sibling Components namespace,
 * and passes the list to the rendered instance through IMailListEditControl. Save adds or updates
 * depending on ItemId, while delete asks for confirmation first. Both return to the package's list
 * index on success.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Mail.Lists;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit;

[Authorize]
[Route("/mail/lists/edit")]
[Layout(typeof(MainLayout))]
public partial class Edit
{
    /// <summary>
    /// The DynamicComponent that renders _controlType; its Instance is cast to IMailListEditControl
    /// when binding.
    /// </summary>
    DynamicComponent? _dcRef;
    Type? _controlType;
    MailListUi? _mailList;
    /// <summary>
    /// Button busy flags; each is cleared in a finally block so a failed request cannot leave a
    /// button stuck.
    /// </summary>
    bool _isSaveButtonLoading;
    bool _isDeleteButtonLoading;
    /// <summary>
    /// A failed load sets _loadFailed; _loadErrorMessage is filled only for the not-found case,
    /// since exceptions are toasted instead.
    /// </summary>
    bool _loadFailed;
    string? _loadErrorMessage;
    private EditForm? _form;

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public int ItemId { get; set; }

    [Inject]
    protected IJSRuntime Js { get; set; } = default!;

    [Inject]
    protected IMailController MailController { get; set; } = default!;

    [Inject]
    protected IPackageController PackageController { get; set; } = default!;

    [Inject]
    protected NavigationManager NavigationManager { get; set; }

    [Inject]
    protected IconsService Icons { get; set; } = default!;

    /// <summary>
    /// Access required for saving this form: <see cref="AuthAccessType.Edit"/> when an
    /// existing mail list row is loaded (<see cref="ItemId"/> &gt; 0), otherwise
    /// <see cref="AuthAccessType.Add"/> for the add flow.
    /// </summary>
    AuthAccessType SaveAccess => ItemId > 0
        ? AuthAccessType.Edit
        : AuthAccessType.Add;

    protected override async Task OnInitializedAsync()
    {
        await LoadAsync();

        await base.OnInitializedAsync();
    }

    async Task ReloadAsync()
    {
        // Clearing both fields first drops the old list and editor before LoadAsync fills them
        // again.
        _mailList = null;
        _controlType = null;
        await LoadAsync();
    }

    async Task LoadAsync()
    {
        _loadFailed = false;
        _loadErrorMessage = null;

        try
        {
            // In the add flow the new list is tied to PackageId from the query string, with both
            // existing-password flags false.
            _mailList = ItemId > 0
                ? await MailController.GetMailList(ItemId)
                : new MailListUi
                {
                    PackageId = PackageId,
                    UseExistingPassword = false,
                    UseExistingCommandPassword = false
                };

            // A null result for an existing id is reported as the localized NotFound message, and
            // no editor type is resolved.
            if (_mailList == null)
            {
                _loadFailed = true;
                _loadErrorMessage = LocalizationHelper.Localize<Edit>(this, "NotFound");
                return;
            }

            // Example: the namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit with
            // EditorControl ArgoMail gives
            // TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components.ArgoMail.
            var myAssemblyName = typeof(Edit).Namespace;
            var sectionAssemblyName = myAssemblyName + ".Components";

            var serverType = await PackageController.GetPackageServiceProvider(PackageId, ResourceGroupsUi.Mail);
            // If no provider is returned, controlTypeString is null and the built name ends in a
            // bare trailing dot.
            var controlTypeString = serverType?.EditorControl;

            var typeName = sectionAssemblyName + "." + controlTypeString;
            // Type.GetType matches the exact name only; on null, TypeHelper.GetTypeIgnoringCase is
            // tried with the same name and namespace.
            _controlType = Type.GetType(typeName) ?? TypeHelper.GetTypeIgnoringCase(typeName, sectionAssemblyName);

            StateHasChanged();
        }
        catch (Exception ex)
        {
            // On any exception the list is cleared, the error is toasted, and binding is skipped.
            _mailList = null;
            _loadFailed = true;
            await ErrorHelper.ToastError(Js, ex);
            return;
        }

        // Binding happens only if _dcRef already holds an instance; otherwise nothing is bound and
        // no error is shown.
        await BindEditControlAsync();
    }

    async Task BindEditControlAsync()
    {
        try
        {
            // The explicit cast throws if the instance does not implement IMailListEditControl,
            // and the catch below toasts that error.
            var editControl = (IMailListEditControl?)_dcRef?.Instance;
            if (editControl != null && _mailList is not null)
            {
                await editControl.BindMailList(_mailList);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    async Task UpdateMailList()
    {
        // The busy state is rendered before validation, and the finally resets it on every exit,
        // including the early return.
        _isSaveButtonLoading = true;
        StateHasChanged();

        try
        {
            if (_mailList == null || await _form.Validate() == false)
            {
                return;
            }

            // ItemId picks the call the same way SaveAccess does: above zero updates, zero or
            // below adds.
            if (ItemId > 0)
            {
                await MailController.UpdateMailList(_mailList);
            }
            else
            {
                await MailController.AddMailList(_mailList);
            }

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Edit>(this, "UpdateMailListSuccess"));
            RedirectBack();

        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isSaveButtonLoading = false;
            StateHasChanged();
        }
    }

    async Task DeleteMailList()
    {
        try
        {
            // The dialog comes first; declining sends no request and leaves the page as it is.
            var confirm = await Js.ConfirmYesNo(LocalizationHelper.Localize<Edit>(this, "DeleteMailListConfirm"),
                Icons.Class(IconUi.Trash, IconSize.Large), true);

            if (confirm)
            {
                _isDeleteButtonLoading = true;

                await MailController.DeleteMailList(ItemId);

                await Js.ToastSuccess(LocalizationHelper.Localize<Edit>(this, "DeleteMailListSuccess"));

                RedirectBack();
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isDeleteButtonLoading = false;
        }
    }

    /// <summary>
    /// Navigates to the same package's mail list index after a successful save or delete.
    /// </summary>
    void RedirectBack()
    {
        NavigationManager.NavigateTo(
            UrlInfo.BuildUrl(Control.SpaceMailLists_Index, packageId: PackageId));
    }
}
