/*
 * Runs a page that deletes one Exchange mailbox, identified by query-string ids. On start it loads
 * a delete model and the mailbox's email addresses. When forwarding is on, it also loads the
 * organization's other accounts as forwarding targets. The render tree is written by hand: option
 * checkboxes write straight into the model, and each address gets a drop-down whose choice is
 * stored on its linker object. On confirm, the chosen targets become forwarding entries and a link
 * to the deleted-user view is added. The model is then sent through a background action before the
 * page returns to the mailbox list.
 */
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/mailboxes/delete")]
public class Delete : ComponentBase
{
    /// <summary>
    /// Sentinel option value meaning "do not forward this address"; GetForwardings skips it, so it
    /// never reaches Convert.ToInt32.
    /// </summary>
    private const string IgnoreItem = "Ignore";

    /// <summary>
    /// Drop-down options shared by every address row. The array starts empty so Select2 gets an
    /// array before the accounts load, and GetForwardings looks selections up here.
    /// </summary>
    private Select2Item[] _newAliases = [];

    /// <summary>
    /// Null until the addresses load. While it is null, BuildContent shows a spinner instead of the
    /// alias panel and PopulateModel leaves Forwardings untouched.
    /// </summary>
    private ExchangeEmailAddressLinker[]? _emailAddresses;

    [Parameter] [SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }

    [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }

    [Parameter] [SupplyParameterFromQuery(Name = "accountId")] public int MailboxId { get; set; }

    [CascadingParameter] public BackgroundActions BackgroundActions { get; set; } = null!;

    [Inject] public IActiveUserDeleteController DeleteController { get; set; } = null!;

    [Inject] public IMailboxesController MailboxesController { get; set; } = null!;

    [Inject] public IInnerJS<EditMailboxBase> Js { get; set; } = null!;

    [Inject] protected NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// True only while OnInitializedAsync runs; it hides the content behind the spinner.
    /// </summary>
    private bool _isLoading;

    /// <summary>
    /// Assigned in OnInitializedAsync and stays null if that load throws, which BuildContent checks
    /// before using it.
    /// </summary>
    private MailboxDeleteUi _model = null!;

    /// <summary>
    /// Drives the delete button's loading state between confirmation and the end of the delete
    /// call.
    /// </summary>
    private bool _isDeleting;

    protected override async Task OnInitializedAsync()
    {
        // Set before any await so the first render shows the spinner.
        _isLoading = true;

        try
        {
            _model = await MailboxesController.GetMailboxDeleteModel(OrgItemId, PackageId, MailboxId);

            // Loaded whatever the forwarding flag is; if forwarding is already on, the call below
            // fetches them again and also loads the target accounts.
            var emailAddresses = await DeleteController.GetEmailAddresses(OrgItemId, MailboxId);

            _emailAddresses = emailAddresses.Select(a => new ExchangeEmailAddressLinker(a)).ToArray();

            // Replays the model's initial forwarding flag through the same handler the checkbox
            // uses, so targets are loaded when the model starts with forwarding on.
            await ForwardingCheckedChanged(_model.EmailForwarding);
        }
        catch (Exception ex)
        {
            // Any failure, including the model fetch, is only toasted. _model may then be null,
            // and BuildContent renders just the heading text.
            await ErrorHelper.ToastError(Js, ex);
        }

        // Reached on success and failure alike, so the loading spinner is cleared either way.
        _isLoading = false;

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Re-fetches the addresses as fresh linker objects, which discards any targets already picked,
    /// then rebuilds the target list. When forwarding is off it only re-renders.
    /// </summary>
    private async Task LoadEmailForwardingData()
    {
        try
        {
            if (_model.EmailForwarding)
            {
                var emailAddresses = await DeleteController.GetEmailAddresses(OrgItemId, MailboxId);

                _emailAddresses = emailAddresses.Select(x => new ExchangeEmailAddressLinker(x)).ToArray();

                await LoadNewAliases();
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        StateHasChanged();
    }

    /// <summary>
    /// Builds the options with Ignore first, then every other account of the organization sorted by
    /// display name. Users and room mailboxes get the user label and all other types the group
    /// label; e.g. a room mailbox "Room 1" with id 42 becomes Value "42" and Text "&lt;user
    /// label&gt; Room 1".
    /// </summary>
    private async Task LoadNewAliases()
    {
        var accounts = await DeleteController.GetExchangeAccounts(OrgItemId);

        // Excludes the mailbox being deleted, so it can't be chosen as its own forwarding target.
        accounts = accounts.Where(x => x.AccountId != MailboxId).OrderBy(x => x.DisplayName).ToArray();

        var items = new List<Select2Item>
        {
            new() { Value = IgnoreItem, Text = LocalizationHelper.Localize<Delete>(this, "Label.Ignore") }
        };

        items.AddRange(accounts.Select(x =>
        {
            var type = x.AccountType is ExchangeAccountType.User or ExchangeAccountType.RoomMailbox ? LocalizationHelper.Localize<Delete>(this, "AccountType.User") : LocalizationHelper.Localize<Delete>(this, "AccountType.Group");

            return new Select2Item
            {
                Value = x.AccountId.ToString(CultureInfo.InvariantCulture),
                Text = type + " " + x.DisplayName
            };
        }));

        _newAliases = items.ToArray();
    }

    /// <summary>
    /// Serves as both the checkbox handler and an init step: it stores the flag and, on switching
    /// on, reloads addresses and targets. Switching off keeps the loaded addresses, but
    /// GetForwardings then yields nothing.
    /// </summary>
    private async Task ForwardingCheckedChanged(bool emailForwarding)
    {
        _model.EmailForwarding = emailForwarding;

        if (emailForwarding)
        {
            await LoadEmailForwardingData();
        }

        StateHasChanged();
    }

    private async Task DeleteMailbox()
    {
        // Cancelling the confirm returns before any state changes.
        var isConfirmed = await JsHelper.Confirm(Js, LocalizationHelper.Localize<Delete>(this, "Confirm.Delete"));

        if (!isConfirmed)
            return;

        try
        {
            // Forwardings must be filled before the call below, since the model is the only
            // payload sent to DeleteMailbox.
            PopulateModel();

            _model.DeletedUserLink = GetDeletedUserLink();

            _isDeleting = true;

            var spinner = await JsHelper.ShowSpinner(Js);

            // The spinner is disposed when the try block exits, whether the delete succeeds or
            // throws.
            await using var _ = spinner;

            // RunActionAsync gets the localized init and success messages; the redirect follows
            // only when it returns without throwing.
            await BackgroundActions.RunActionAsync(async () =>
            {
                await MailboxesController.DeleteMailbox(OrgItemId, MailboxId, _model);
            }, LocalizationHelper.Localize<Delete>(this, "Init.Delete"), LocalizationHelper.Localize<Delete>(this, "Success.Delete"), "");

            RedirectToList();
        }
        catch (Exception ex)
        {
            // On failure the page stays open, so the user can try again.
            await ErrorHelper.ToastError(Js, ex);
        }

        _isDeleting = false;
    }

    /// <summary>
    /// Leaves Forwardings as loaded when forwarding isn't enabled for this mailbox or the addresses
    /// never loaded.
    /// </summary>
    private void PopulateModel()
    {
        if (!_model.EmailForwardingEnabled)
        {
            return;
        }

        if (_emailAddresses == null)
            return;

        _model.Forwardings = GetForwardings().ToArray();
    }

    /// <summary>
    /// Yields one entry per address whose selection matches a real option; blank, Ignore, and ids
    /// missing from _newAliases are skipped. E.g. address a@x with SelectedAccountId "42" and
    /// option {Value "42", Text "User Bob"} gives AccountId 42, OldEmail a@x and NewEmail "User
    /// Bob".
    /// </summary>
    private IEnumerable<ExchangeMailForwardingModel> GetForwardings()
    {
        // Checks the live forwarding flag, because PopulateModel only checks the enabled flag.
        if (_emailAddresses == null || !_model.EmailForwarding)
            yield break;

        foreach (var alias in _emailAddresses)
        {
            if (string.IsNullOrWhiteSpace(alias.SelectedAccountId) || alias.SelectedAccountId == IgnoreItem)
                continue;

            // Parsing uses the invariant culture, matching how LoadNewAliases wrote the id.
            var account = Array.Find(_newAliases, x => x.Value == alias.SelectedAccountId);

            if (account == null)
                continue;

            yield return new ExchangeMailForwardingModel
            {
                AccountId = Convert.ToInt32(account.Value, CultureInfo.InvariantCulture),
                OldEmail = alias.EmailAddress,
                NewEmail = account.Text
            };
        }
    }

    private void RedirectToList()
    {
        // Used after a successful delete and by the cancel button; it returns to the mailbox list
        // of the same package and organization.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_Mailboxes, packageId: PackageId, orgItemId: OrgItemId));
    }

    /// <summary>
    /// Fills the localized quota template with usage, quota and remaining space. N0 inside
    /// interpolated strings uses current-culture group separators; e.g. quota 10000 and usage 2500
    /// give "2,500", "10,000" and "7,500" under en-US.
    /// </summary>
    private string GetOneDriveUsageLabel() => string.Format(
        CultureInfo.InvariantCulture,
        LocalizationHelper.Localize<Delete>(this, "Label.QuotaUsageOneDrive"),
        $"{_model.OneDriveStorageUsage:N0}",
        $"{_model.OneDriveStorageQuota:N0}",
        $"{_model.OneDriveStorageQuota - _model.OneDriveStorageUsage:N0}"
        );

    /// <summary>
    /// Points to the deleted-user view for this account. ToAbsoluteUri resolves it against the
    /// app's base URI, so the stored link carries scheme and host.
    /// </summary>
    private string GetDeletedUserLink()
    {
        var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_ViewDeletedUser, packageId: PackageId, orgItemId: OrgItemId, queryParams: new QueryParams
        {
            { QueryParam.Context, "user" },
            { QueryParam.AccountId, MailboxId.ToString(CultureInfo.InvariantCulture) }
        });

        return NavigationManager.ToAbsoluteUri(url).ToString();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers here are fixed literals per source position; keep them unique and
        // unchanged when editing so Blazor's diffing stays correct.
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_MailboxDelete);
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(3, "ContainerClass", "");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildContent);
        builder.CloseComponent();
    }

    private void BuildContent(RenderTreeBuilder builder)
    {
        if (_isLoading)
        {
            // While loading, only the spinner is emitted.
            builder.OpenComponent<Spinner>(5);
            builder.AddComponentParameter(6, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        builder.AddContent(7, LocalizationHelper.Localize<Delete>(this, "Label.Delete"));

        if (_model == null)
            return;

        // The options panel appears when either forwarding or archiving is offered.
        if (_model.EmailForwardingVisible || _model.ArchiveVisible)
        {
            builder.OpenComponent<CollapsedPanel>(8);
            builder.AddAttribute(9, "Header", (RenderFragment)(header => header.AddContent(10, LocalizationHelper.Localize<Delete>(this, "Header.DeleteOptions"))));
            builder.AddAttribute(11, "Body", (RenderFragment)BuildDeleteOptions);
            builder.CloseComponent();
        }

        // The alias panel follows the live checkbox value, so toggling forwarding shows or hides
        // it.
        if (_model.EmailForwarding)
        {
            if (_emailAddresses == null)
            {
                builder.OpenComponent<Spinner>(38);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<CollapsedPanel>(39);
                builder.AddAttribute(40, "Header", (RenderFragment)(header => header.AddContent(41, LocalizationHelper.Localize<Delete>(this, "Header.EmailAliases"))));
                builder.AddAttribute(42, "Body", (RenderFragment)BuildEmailAliases);
                builder.CloseComponent();
            }
        }

        // The O365 panel appears only while the account is an O365 account and the delete-user box
        // is ticked; toggling that box re-renders the page.
        if (_model?.Account is { IsO365Account: true } && _model.DeleteUser)
        {
            builder.OpenComponent<CollapsedPanel>(53);
            builder.AddAttribute(54, "Header", (RenderFragment)(header => header.AddContent(55, LocalizationHelper.Localize<Delete>(this, "Header.O365"))));
            builder.AddAttribute(56, "Body", (RenderFragment)BuildO365Options);
            builder.CloseComponent();
        }

        builder.OpenComponent<SubmitButtonsPanel>(76);
        builder.AddComponentParameter(77, "ShowSaveButton", true);
        builder.AddComponentParameter(78, "SaveButtonStyle", (TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle?)TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Danger);
        builder.AddComponentParameter(79, "IsSaveLoading", _isDeleting);
        builder.AddComponentParameter(80, "SaveButtonText", LocalizationHelper.Localize<Delete>(this, "Button.Delete"));
        builder.AddComponentParameter(81, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(82, "OnSaveClick", EventCallback.Factory.Create(this, DeleteMailbox));
        builder.AddComponentParameter(83, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectToList));
        // _model is non-null here, since a failed load returns earlier in this method.
        builder.AddComponentParameter(84, "IsSaveAndExitLoading", _model!.Disabled);
        builder.AddComponentParameter(85, "SaveButtonIconClass", "fas fa-trash");
        builder.CloseComponent();
    }

    private void BuildDeleteOptions(RenderTreeBuilder builder)
    {
        // Each AddCheckBox call uses five sequence numbers, so the starting numbers are spaced at
        // least five apart (12, 18, 23, 28, 33).
        AddCheckBox(builder, 12, () => _model.DeleteUser, _model.Disabled, _model.DeleteUser,
            EventCallback.Factory.Create<bool>(this, value => _model.DeleteUser = value));

        // The archive-user box is also disabled when the model disallows it, not only when the
        // whole form is disabled.
        AddCheckBox(builder, 18, () => _model.ArchiveUser, _model.Disabled || !_model.ArchiveUserEnabled, _model.ArchiveUser,
            EventCallback.Factory.Create<bool>(this, value => _model.ArchiveUser = value));

        if (_model.ArchiveVisible)
        {
            AddCheckBox(builder, 23, () => _model.Archive, _model.Disabled, _model.Archive,
                EventCallback.Factory.Create<bool>(this, value => _model.Archive = value));
        }

        if (_model.DeleteFromRemoteAdVisible)
        {
            AddCheckBox(builder, 28, () => _model.DeleteFromRemoteAd, _model.Disabled, _model.DeleteFromRemoteAd,
                EventCallback.Factory.Create<bool>(this, value => _model.DeleteFromRemoteAd = value));
        }

        if (_model.EmailForwardingVisible)
        {
            // Routed through ForwardingCheckedChanged rather than a plain setter, so turning
            // forwarding on loads the addresses and targets.
            AddCheckBox(builder, 33, () => _model.EmailForwarding, _model.Disabled || !_model.EmailForwardingEnabled, _model.EmailForwarding,
                EventCallback.Factory.Create<bool>(this, ForwardingCheckedChanged));
        }
    }

    private void BuildEmailAliases(RenderTreeBuilder builder)
    {
        if (_emailAddresses == null)
            return;

        // Adds one labeled drop-down per address; each lambda captures that address's linker, so
        // the choice lands on the right object.
        foreach (var address in _emailAddresses)
        {
            builder.OpenComponent<EditorWithLabel>(43);
            builder.AddComponentParameter(44, "Label", address.EmailAddress);
            builder.AddAttribute(45, "ChildContent", (RenderFragment)(content => BuildAliasSelect(content, address)));
            builder.CloseComponent();
        }
    }

    private void BuildAliasSelect(RenderTreeBuilder builder, ExchangeEmailAddressLinker address)
    {
        builder.OpenComponent<Select2<Select2Item, string>>(46);
        builder.AddComponentParameter(47, "Items", _newAliases);
        // Once the targets are loaded, Ignore is the first entry of _newAliases.
        builder.AddComponentParameter(48, "SelectFirstByDefault", true);
        builder.AddComponentParameter(49, "AllowClear", false);
        builder.AddComponentParameter(50, "PlaceHolder", LocalizationHelper.Localize<Delete>(this, "Placeholder.Select"));
        builder.AddComponentParameter(51, "SelectedValue", address.SelectedAccountId);
        // Writes the choice straight onto the linker; GetForwardings reads it at delete time.
        builder.AddComponentParameter(52, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => address.SelectedAccountId = value));
        builder.CloseComponent();
    }

    private void BuildO365Options(RenderTreeBuilder builder)
    {
        if (_model.LeaveO365UserVisible)
        {
            AddCheckBox(builder, 57, () => _model.LeaveO365User, _model.Disabled, _model.LeaveO365User,
                EventCallback.Factory.Create<bool>(this, value => _model.LeaveO365User = value));
        }

        builder.OpenComponent<FormGroup>(62);
        builder.AddAttribute(63, "ChildContent", (RenderFragment)BuildOneDriveGauge);
        builder.CloseComponent();

        if (_model.ArchiveExchangeOnlineMailboxVisible)
        {
            AddCheckBox(builder, 71, () => _model.ArchiveExchangeOnlineMailbox, _model.Disabled, _model.ArchiveExchangeOnlineMailbox,
                EventCallback.Factory.Create<bool>(this, value => _model.ArchiveExchangeOnlineMailbox = value));
        }

        if (!_model.O365UserHasMailbox)
        {
            // Shown when the O365 user has no mailbox.
            builder.AddContent(86, LocalizationHelper.Localize<Delete>(this, "Label.MailboxNotEsists"));
        }
    }

    private void BuildOneDriveGauge(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Gauge>(64);
        builder.AddComponentParameter(65, "DisplayGauge", true);
        builder.AddComponentParameter(66, "ProgressBarVisible", true);
        // Quota and usage are cast to int for the gauge, and Available is their difference; e.g.
        // quota 1000 and usage 250 give 750.
        builder.AddComponentParameter(67, "Total", (int)_model.OneDriveStorageQuota);
        builder.AddComponentParameter(68, "Progress", (int)_model.OneDriveStorageUsage);
        builder.AddComponentParameter(69, "Available", (int)(_model.OneDriveStorageQuota - _model.OneDriveStorageUsage));
        builder.AddComponentParameter(70, "CustomLabel", GetOneDriveUsageLabel());
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses sequence through sequence+4, so callers must leave a gap of five before the next
    /// number.
    /// </summary>
    private static void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool disabled, bool value, EventCallback<bool> valueChanged)
    {
        builder.OpenComponent<CheckBoxFor<bool>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "Disabled", disabled);
        builder.AddComponentParameter(sequence + 3, "Value", value);
        builder.AddComponentParameter(sequence + 4, "ValueChanged", valueChanged);
        builder.CloseComponent();
    }

    /// <summary>
    /// Copies the address fields from a loaded item and adds that address's target selection.
    /// </summary>
    private class ExchangeEmailAddressLinker : ExchangeEmailAddressUi
    {
        public ExchangeEmailAddressLinker(ExchangeEmailAddressUi emailAddress)
        {
            EmailAddress = emailAddress.EmailAddress;
            IsUserPrincipalName = emailAddress.IsUserPrincipalName;
            IsPrimary = emailAddress.IsPrimary;
        }

        /// <summary>
        /// Holds the selected option's Value: an account id string, Ignore, or null when nothing
        /// was chosen.
        /// </summary>
        public string? SelectedAccountId { get; set; }
    }
}
