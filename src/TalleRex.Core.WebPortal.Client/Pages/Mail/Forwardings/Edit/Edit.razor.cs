/*
 * Page for creating or editing a mail forwarding inside a package. On init, LoadAsync either
 * fetches the existing forwarding by id or builds a new one tied to the package. It then resolves
 * an editor component type by name from the package's mail service provider, inside the Components
 * namespace, and passes the forwarding to that component when the dynamic component reference has
 * an instance. Saving validates the form, then calls update or add depending on whether the id is
 * positive. Deleting first asks for confirmation, and both actions return to the package's
 * forwarding list on success. Failures are reported as toasts instead of being rethrown.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Forwardings.Edit.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Forwardings.Edit;

[Authorize]
[Route("/mail/forwardings/edit")]
[Layout(typeof(MainLayout))]
public partial class Edit : ComponentBase
{
    [Inject] protected IJSRuntime Js { get; set; } = null!;

    [Inject] protected IMailController MailController { get; set; } = null!;

    [Inject] protected IPackageController PackageController { get; set; } = null!;

    [Inject] protected NavigationManager NavigationManager { get; set; } = null!;

    [Inject] protected IconsService Icons { get; set; } = null!;

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public int ItemId { get; set; }

    private DynamicComponent? _dcRef;
    private Type? _controlType;

    private MailAliasUi? _mailAlias;

    private bool _isSaveButtonLoading;
    private bool _isDeleteButtonLoading;
    private bool _loadFailed;
    private string? _loadErrorMessage;

    private EditForm? _form;

    /// <summary>
    /// A positive ItemId means an existing forwarding, so saving needs edit access; zero or below
    /// means a new one, needing add access.
    /// </summary>
    private AuthAccessType SaveAccess => ItemId > 0 ? AuthAccessType.Edit : AuthAccessType.Add;



    protected override async Task OnInitializedAsync()
    {
        await LoadAsync();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Clears the current forwarding and editor type so LoadAsync starts from an empty state.
    /// </summary>
    private async Task ReloadAsync()
    {
        _mailAlias = null;
        _controlType = null;

        await LoadAsync();
    }

    private async Task LoadAsync()
    {
        // Resets the error state so a retry after an earlier failure is not still shown as failed.
        _loadFailed = false;
        _loadErrorMessage = null;

        try
        {
            if (ItemId > 0)
            {
                // A null result is treated below as not found.
                _mailAlias = await MailController.GetMailForwarding(ItemId);
            }
            else
            {
                // A new forwarding carries only the package id; the remaining fields are left for
                // the editor component and form to fill.
                _mailAlias = new MailAliasUi
                {
                    PackageId = PackageId
                };
            }

            if (_mailAlias == null)
            {
                _loadFailed = true;
                _loadErrorMessage = LocalizationHelper.Localize<Edit>(this, "NotFound");
                return;
            }

            var packageServiceProvider = await PackageController.GetPackageServiceProvider(PackageId, ResourceGroupsUi.Mail);
            var editorControl = packageServiceProvider?.EditorControl;

            // For an EditorControl value of "X", the full name becomes
            // "TalleRex.Core.WebPortal.Client.Pages.Mail.Forwardings.Edit.Components.X"; if the
            // provider or its EditorControl is null, the name ends in a bare dot.
            var pageNamespace = typeof(Edit).Namespace + ".Components";
            var controlFullName = $"{pageNamespace}.{editorControl}";

            // Tries an exact type lookup first, then a case-insensitive search within the
            // namespace; _controlType may still end up null.
            _controlType = Type.GetType(controlFullName) ?? TypeHelper.GetTypeIgnoringCase(controlFullName, pageNamespace);

            // Requests a render so a dynamic component for the resolved type can be created before
            // binding.
            StateHasChanged();
        }
        catch (Exception ex)
        {
            _mailAlias = null;
            _loadFailed = true;
            await ErrorHelper.ToastError(Js, ex);
            return;
        }

        // Reached only when loading succeeded; the error paths return early.
        await BindEditControlAsync();
    }



    private async Task BindEditControlAsync()
    {
        try
        {
            // If the instance does not implement IMailAliasEditControl the cast throws and the
            // catch shows a toast; with no instance yet, binding is skipped.
            var control = (IMailAliasEditControl?)_dcRef?.Instance;
            if (control != null && _mailAlias != null)
            {
                await control.BindMailAlias(_mailAlias);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task UpdateMailAlias()
    {
        _isSaveButtonLoading = true;
        StateHasChanged();

        try
        {
            // Returns without saving when there is no forwarding or validation fails; the finally
            // block still clears the loading flag.
            if (_mailAlias == null || !await _form!.Validate())
            {
                return;
            }

            // Uses the same id rule as SaveAccess to choose update or add.
            if (ItemId > 0)
            {
                await MailController.UpdateMailForwarding(_mailAlias);
            }
            else
            {
                await MailController.AddMailForwarding(_mailAlias);
            }

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Edit>(this, "UpdateMailAliasSuccess"));

            // Navigates away only after a successful save, so on an exception the user stays on
            // the page with their input.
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

    private async Task DeleteMailAlias()
    {
        try
        {
            // Does nothing if the user declines; the loading flag is set only after confirmation.
            if (await JsHelper.ConfirmYesNo(Js, LocalizationHelper.Localize<Edit>(this, "DeleteMailAliasConfirm"), iconClass: Icons.Class(IconUi.Trash, IconSize.Normal)))
            {
                _isDeleteButtonLoading = true;

                await MailController.DeleteMailForwarding(ItemId);

                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Edit>(this, "DeleteMailAliasSuccess"));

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

    private void RedirectBack()
    {
        // Returns to the forwarding list for the same package id.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceMailForwardings_Index, packageId: PackageId));
    }
}
