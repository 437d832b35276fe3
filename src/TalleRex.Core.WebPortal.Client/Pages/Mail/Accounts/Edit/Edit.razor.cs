/*
 * Blazor page for editing an existing mail account, or creating a new one inside a package.
 * OnInitializedAsync calls LoadAsync, which fetches the password policy, the account (or builds a
 * default one) and the package context and quotas. LoadAsync then works out which mailbox size
 * controls to show and resolves the provider editor type that _controlType holds for rendering.
 * BindEditControlAsync then hands _mailAccount to that editor's instance. UpdateMailAccount
 * validates the form, checks the password, lets the editor write its values into the account, then
 * updates or adds it and goes back to the package's account list.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Accounts.Edit.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Accounts.Edit
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/mail/accounts/edit")]
    public partial class Edit : ComponentBase
    {
        /// <summary>
        /// Reference to the DynamicComponent that renders _controlType; its Instance is cast to
        /// IMailAccountEditControl for binding and saving.
        /// </summary>
        private DynamicComponent? _dcRef = null;
        /// <summary>
        /// Stays null until LoadAsync resolves the provider editor; ReloadAsync clears it so the
        /// previous editor is dropped.
        /// </summary>
        private Type? _controlType = null;

        /// <summary>
        /// Null while loading or after a failed load; the binding, saving and change handlers check
        /// for this.
        /// </summary>
        private MailAccountUi? _mailAccount = null;

        private bool _isSaveButtonLoading = false;
        private bool _isDeleteButtonLoading = false;

        private bool _loadFailed = false;
        private string? _loadErrorMessage = null;

        private EditForm? _form;
        private PasswordBlock? _passwordRef;
        private PasswordPolicy? _passwordPolicy;
        /// <summary>
        /// Comes from the Mail_MaxMailBoxSizeMB quota, except that -1 is rewritten to 0 in one
        /// branch of LoadAsync.
        /// </summary>
        private int _maxMailBoxSizeLimit;
        private bool _isSecurityVisible;

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int ItemId { get; set; }

        [Inject]
        protected IJSRuntime Js { get; set; } = default!;

        [Inject]
        protected IMailController MailController { get; set; } = default!;

        [Inject]
        protected IPackageController PackageController { get; set; } = default!;

        [Inject]
        protected NavigationManager NavigationManager { get; set; } = default!;

        [Inject]
        protected IUsersController UsersController { get; set; } = default!;

        [Inject]
        protected IHomeController HomeController { get; set; } = default!;

        [Inject]
        protected IAuthController AuthController { get; set; } = default!;

        [Inject]
        protected PasswordGenerator PasswordGenerator { get; set; } = default!;

        [Inject]
        protected IPackageQuotasController PackageQuotasController { get; set; } = default!;

        [Inject]
        protected IconsService Icons { get; set; } = default!;

        /// <summary>
        /// New accounts (ItemId zero or negative) require Full access to save; existing ones
        /// require Admin.
        /// </summary>
        private AuthAccessType SaveAccess => ItemId <= 0 ? AuthAccessType.Full : AuthAccessType.Admin;

        protected override async Task OnInitializedAsync()
        {
            await LoadAsync();
            await base.OnInitializedAsync();
        }

        private async Task ReloadAsync()
        {
            _mailAccount = null;
            _controlType = null;
            await LoadAsync();
        }

        private async Task LoadAsync()
        {
            _loadFailed = false;
            _loadErrorMessage = null;

            try
            {
                // These details are used only for their UserId, to fetch the password policy.
                UserPeerEditDetailsModel details = await HomeController.GetEffectiveUserEditDetails();

                _passwordPolicy = await UsersController.GetPasswordPolicy(details.UserId);

                // A positive id loads the stored account; any other value builds a new account for
                // PackageId with unlimited size and a required password.
                if (ItemId > 0)
                {
                    _mailAccount = await MailController.GetMailAccount(ItemId);
                }
                else
                {
                    _mailAccount = new MailAccountUi
                    {
                        PackageId = PackageId,
                        Enabled = true,
                        UnlimitedSize = true,
                        UseExistingPassword = false
                    };
                }

                // Only the fetch of an existing account can yield null here; the page then shows
                // the not-found message and skips everything else.
                if (_mailAccount is null)
                {
                    _loadFailed = true;
                    _loadErrorMessage = LocalizationHelper.Localize<Edit>(this, "AccountNotFound");
                    return;
                }

                PackageContextUi packageContext = await PackageController.GetPackageContext(PackageId);

                // Check if the mailbox security feature is available in the package
                _isSecurityVisible = packageContext.Groups.Contains(ResourceGroupsUi.EmailSecurity);

                // Check the disable size editing quota
                QuotaValueInfoUi? quotaValueInfo = await PackageQuotasController.GetQuota(PackageId, QuotaUi.Mail_DisableSizeEditing);
                // This first fetch only supplies the quota name to look up in the package's quota
                // list. The size logic below runs only when the package defines that quota, and
                // the quota is fetched again inside.
                QuotaValueInfoUi mailDisableSizeEditQuota = quotaValueInfo;
                if (packageContext.QuotasArray.Any(x => x.QuotaName == mailDisableSizeEditQuota.QuotaName))
                {
                    quotaValueInfo = await PackageQuotasController.GetQuota(PackageId, QuotaUi.Mail_DisableSizeEditing);
                    // An allocated value of 0 means size editing is not disabled.
                    bool maxMailboxSizeChangeable = quotaValueInfo.QuotaAllocatedValue == 0;

                    // Handle max mailbox size visibility
                    quotaValueInfo = await PackageQuotasController.GetQuota(PackageId, QuotaUi.Mail_MaxMailBoxSizeMB);
                    _maxMailBoxSizeLimit = quotaValueInfo.QuotaAllocatedValue;

                    // With limit 500 the field shows only if editable. With -1 it shows only if
                    // editable. With any other negative, such as -2, it always shows.
                    if (_maxMailBoxSizeLimit >= 0)
                    {
                        _isMaxMailBoxSizeVisible = maxMailboxSizeChangeable;
                    }
                    else if (_maxMailBoxSizeLimit != -1 || maxMailboxSizeChangeable)
                    {
                        _isMaxMailBoxSizeVisible = true;
                    }
                    else
                    {
                        _isMaxMailBoxSizeVisible = false;
                    }

                    // Handle unlimited size checkbox visibility
                    if ((_maxMailBoxSizeLimit == -1 || _maxMailBoxSizeLimit == 0) && _mailAccount.UnlimitedSize)
                    {
                        _mailAccount.MaxMailboxSize = 0;
                        _isUnlimitedMailBoxSizeVisible = true;
                    }
                    else
                    {
                        if (_maxMailBoxSizeLimit == -1)
                        {
                            _maxMailBoxSizeLimit = 0;
                        }
                        else
                        {
                            _isUnlimitedMailBoxSizeVisible = false;
                        }

                        // Set default max size for new mailbox if unlimited size checkbox is not checked
                        if (ItemId == 0)
                        {
                            _mailAccount.MaxMailboxSize = _maxMailBoxSizeLimit;
                        }

                        _mailAccount.UnlimitedSize = false;
                    }
                }

                // For a provider whose EditorControl is "Foo" the name becomes this namespace plus
                // ".Components.Foo". With no provider, the name ends in a dot.
                string pakageServiceProviderEditorName = typeof(Edit).Namespace + ".Components";

                // Find the pakage service provider
                ProviderInfoUi? packageServiceProvider = await PackageController.GetPackageServiceProvider(PackageId, ResourceGroupsUi.Mail);
                string? pakageServiceProviderControlName = packageServiceProvider?.EditorControl;
                string controlName = $"{pakageServiceProviderEditorName}.{pakageServiceProviderControlName}";
                // A name without an assembly qualifier only searches the calling assembly and the
                // core library, so a null here falls back to TypeHelper.
                Type? pakageServiceProviderControlType = Type.GetType(controlName);

                // Try to find the pakage service provider control
                // from other libraries if it was not found in the current library.
                _controlType = pakageServiceProviderControlType ?? TypeHelper.GetTypeIgnoringCase(controlName, pakageServiceProviderEditorName);

                // Re-renders so the DynamicComponent can be created for the resolved type.
                StateHasChanged();
            }
            catch (Exception ex)
            {
                // Any failure clears the account and sets the failed flag without a message, and
                // the return skips binding the editor.
                _mailAccount = null;
                _loadFailed = true;
                await ErrorHelper.ToastError(Js, ex);
                return;
            }

            // Runs only after a successful load; it does nothing if the editor instance does not
            // exist yet.
            await BindEditControlAsync();
        }

        private async Task BindEditControlAsync()
        {
            try
            {
                // If the rendered component does not implement IMailAccountEditControl, the cast
                // throws and the error is shown as a toast.
                IMailAccountEditControl? mailAccountEditControl = (IMailAccountEditControl?)_dcRef?.Instance;
                if (mailAccountEditControl is not null && _mailAccount is not null)
                {
                    await mailAccountEditControl.BindMailAccount(_mailAccount);
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        private async Task UpdateMailAccount()
        {
            // Setting the flag and re-rendering before any await shows the loading state at once;
            // finally clears it on every exit, including early returns.
            _isSaveButtonLoading = true;
            StateHasChanged();

            try
            {
                // Stops without saving when there is no account or form validation fails.
                if (_mailAccount is null || !await _form.Validate())
                    return;

                // A password is required for a new account, or when the existing password is not
                // being kept.
                if ((ItemId == 0 || !_mailAccount.UseExistingPassword)
                    && string.IsNullOrEmpty(_mailAccount.Password))
                {
                    await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<Edit>(this, "PasswordRequired"));
                    if (_passwordRef is not null)
                    {
                        await _passwordRef.FocusAsync();
                    }
                    
                    return;
                }

                // Custom saving handler for current component
                IMailAccountEditControl? mailAccountEditControl = (IMailAccountEditControl?)_dcRef?.Instance;
                // Lets the provider editor copy its own fields into _mailAccount before it is
                // sent.
                mailAccountEditControl?.SaveMailAccount(_mailAccount);

                // Update or add mail account
                if (ItemId > 0)
                {
                    await MailController.UpdateMailAccount(_mailAccount);
                }
                else
                {
                    await MailController.AddMailAccount(_mailAccount);
                }

                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Edit>(this, "UpdateMailAccountSuccess"));
                // Navigation happens only after a successful save; on an exception the user stays
                // on the page with the error toast.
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

        private async Task DeleteMailAccount()
        {
            try
            {
                // Deletes only if the user answers yes; otherwise nothing changes.
                if (await JsHelper.ConfirmYesNo(Js, LocalizationHelper.Localize<Edit>(this, "DeleteMailAccountConfirm"), Icons.Class(IconUi.Delete)))
                {
                    // Reset in finally whether the delete succeeds or throws.
                    _isDeleteButtonLoading = true;
                    await MailController.DeleteMailAccount(ItemId);
                    await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Edit>(this, "DeleteMailAccountSuccess"));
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
        /// Keeping the existing password clears any typed one, so a stale value is not sent.
        /// </summary>
        private void UseExistingPasswordChanged(bool useExisting)
        {
            if (_mailAccount is not null)
            {
                _mailAccount.UseExistingPassword = useExisting;

                if (useExisting)
                {
                    _mailAccount.Password = string.Empty;
                }
            }
        }

        private void RedirectBack()
        {
            // Goes back to the mail account list of the same package.
            string listHref = UrlInfo.BuildUrl(Control.SpaceMailAccounts_Index, packageId: PackageId);
            NavigationManager.NavigateTo(listHref, replace: false);
        }

        /// <summary>
        /// Returns false without a server call when the policy sets no breach tolerance; otherwise
        /// the server check decides, using the tolerance as an int.
        /// </summary>
        private async Task<bool> IsCompromised(string password)
        {
            return _passwordPolicy?.BreachTolerance != null
                && await AuthController.IsPasswordCompromised(password, (int)_passwordPolicy.BreachTolerance);
        }

        /// <summary>
        /// Generates a password only once the policy is loaded, so it meets that policy's rules.
        /// </summary>
        private async Task GenerateRandomPassword()
        {
            if (_passwordPolicy != null)
                await _passwordRef.SetGeneratedPassword(PasswordGenerator.GeneratePassword(_passwordPolicy));
        }
        
        /// <summary>
        /// Both flags start true and change only when the package defines the size-editing quota.
        /// </summary>
        private bool _isMaxMailBoxSizeVisible = true;
        private bool _isUnlimitedMailBoxSizeVisible = true;

        /// <summary>
        /// Turning unlimited on resets the size to 0; turning it off leaves the current size
        /// unchanged.
        /// </summary>
        private void UnlimitedSizeChanged(bool isUnlimited)
        {
            if (_mailAccount != null)
            {
                _mailAccount.UnlimitedSize = isUnlimited;

                if (isUnlimited)
                {
                    _mailAccount.MaxMailboxSize = 0;
                }
            }
        }
    }
}
