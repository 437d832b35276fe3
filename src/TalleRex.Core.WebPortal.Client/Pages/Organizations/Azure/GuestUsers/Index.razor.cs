/*
 * Shows a paged, selectable table of guest users for the organization item named in the query
 * string, with add and edit dialogs, per-row enable, disable and delete actions, bulk actions, a
 * report link and a filter on users who have not signed in. The table asks GetGuestUsers for each
 * page, which adds OrgItemId and the chosen no-login filter and calls the injected guest users
 * controller. Each row action calls the controller, shows a toast and reloads the table, and both
 * dialogs reload it to the first page after a save. The table and dialog references are captured
 * during rendering, and the handlers that use them only run after that render.
 */
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Globalization;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.GuestUsers;

/// <summary>
/// The page builds its tree in BuildRenderTree rather than from markup, so the literal sequence
/// numbers there must stay unique and stable within each builder when elements are added or moved.
/// </summary>
[Authorize]
[Route("/organizations/azure/guest-users")]
[Layout(typeof(MainLayout))]
public class Index : ComponentBase
{
    /// <summary>
    /// Set by the reference capture in BuildRenderTree and null until the first render completes,
    /// which is why NoLoginFilterChanged checks it; default! only silences the nullable warning.
    /// </summary>
    private SimpleTable<GuestUserUi> _table = default!;
    /// <summary>
    /// Captured in BuildRenderTree when the add dialog renders; NewGuestUserClick calls through it.
    /// </summary>
    private AddNewGuestUser _addNewGuestUserRef = default!;
    /// <summary>
    /// Captured in BuildRenderTree when the edit dialog renders; EditGuestUserClick calls through
    /// it.
    /// </summary>
    private EditGuestUser _editGuestUserRef = default!;
    /// <summary>
    /// ObjectId of the row whose enable or disable call is running, compared with each row in the
    /// actions column to set IsLoading; null when none. Being a single field, a second change
    /// started meanwhile overwrites it and the first one's finally clears it.
    /// </summary>
    private Guid? _userStateChangingObjectId;
    /// <summary>
    /// Starts at the enum's default value and changes only through NoLoginFilterChanged; Filter
    /// reads it on every page request.
    /// </summary>
    private NoLoginFilterUi _selectedNoLoginFilter;

    /// <summary>
    /// Filled from ?orgItemId=, or 0 when the query has none; passed to every controller call and
    /// to both dialogs.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Filled from ?packageId=; only SendGuestUsersReport uses it.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Copies the table's current selection into an array, so GuestUsersActions gets the selection
    /// as it was when the actions bar last rendered.
    /// </summary>
    private GuestUserUi[] GetSelectedUsers()
    {
        return _table.Selected.ToArray();
    }

    /// <summary>
    /// Returns an em dash for null, empty or whitespace values, e.g. "   " gives "—", and the value
    /// unchanged otherwise.
    /// </summary>
    private static string FormatValue(string? value)
    {
        return string.IsNullOrWhiteSpace(value) ? "—" : value;
    }

    /// <summary>
    /// Builds up to two uppercase initials from the first two space-separated words: "ada king
    /// lovelace" gives "AK", and " bob " gives "B".
    /// </summary>
    private static string GetInitials(string? displayName)
    {
        // Null, empty or whitespace names get "?", so the avatar is never empty.
        if (string.IsNullOrWhiteSpace(displayName))
        {
            return "?";
        }

        // Splits only on spaces; RemoveEmptyEntries drops the empty pieces from repeated spaces,
        // so word[0] always exists. A hyphenated name like "Ann-Marie" counts as one word and
        // gives "A".
        var words = displayName
            .Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Take(2)
            .Select(word => char.ToUpperInvariant(word[0]));

        return string.Concat(words);
    }

    #region Filter

    // Build filter with current values
    private GuestUsersTablePagedFilter Filter => new()
    {
        OrgItemId = OrgItemId,
        NoLoginFilter = _selectedNoLoginFilter
    };

    /// <summary>
    /// Shared OnSave handler of both dialogs; the saved user is ignored and the table reloads from
    /// the first page.
    /// </summary>
    private async Task OnSaved(GuestUserUi guestUser)
    {
        await _table.Reload(gotoFirstPage: true);
    }

    /// <summary>
    /// Passed to the table as PagedData, and the table calls it with its own paging, sorting and
    /// text filter. That filter is handed to ToDto together with a fresh GuestUsersTablePagedFilter
    /// from Filter, so the org item and no-login filter are read at request time. ForSimpleTable
    /// turns the controller result into the table's paged data.
    /// </summary>
    private async Task<SimpleTablePagedData<GuestUserUi>> GetGuestUsers(SimpleTablePagedFilter filter)
    {
        return await TableDataHelper.ForSimpleTable(GuestUsersController.GetGuestUsersPaged(
            TableDataHelper.ToDto<GuestUsersTablePagedFilter>(filter, Filter)));
    }

    #endregion Filter

    #region Actions

    private async Task Delete(Guid objectId, string userPrincipalName)
    {
        // Nothing happens unless the user confirms the localized prompt, which is formatted with
        // the user principal name.
        if (await JsHelper.Confirm(
            Js, 
            LocalizationHelper.LocalizeFormat<Index>(this, "ConfirmDelete", userPrincipalName), 
            "brilalin-trash"))
        {
            try
            {
                // The spinner handle is disposed when this block exits, whether normally or
                // through an exception, so the error toast in the catch comes after it.
                await using (await JsHelper.ShowSpinner(Js))
                {
                    // A null principal name is sent as an empty string; the object id goes along
                    // with it.
                    await GuestUsersController.RemoveGuestUser(OrgItemId, userPrincipalName ?? string.Empty, objectId);
                    await JsHelper.ToastSuccess(
                        Js,
                        LocalizationHelper.LocalizeFormat<Index>(this, "Azure_Guest_User_Delete_Success", userPrincipalName), 
                        null, 
                        5000);
                    // Because the reload is inside the try, an exception it throws is reported
                    // with the same delete error toast.
                    await _table.Reload(true);
                }
            }
            catch
            {
                // Every exception is caught here and only the localized message is shown. Unlike
                // OnUserActionsMessage, the exception itself is not passed on.
                await JsHelper.ToastError(
                    Js, 
                    LocalizationHelper.LocalizeFormat<Index>(this, "Azure_Guest_User_Delete_Error", userPrincipalName), 
                    null, 
                    5000);
            }
        }
    }

    private async Task ChangeUserState(Guid objectId, string userPrincipalName, bool disable)
    {
        // Only disabling asks for confirmation; enabling goes straight to the controller call.
        if (disable)
        {
            // Formats the prompt through the injected localizer with invariant culture instead of
            // LocalizationHelper; a declined prompt returns before the loading marker is set.
            if (!await JsHelper.Confirm(Js, string.Format(CultureInfo.InvariantCulture, L["ConfirmDisable"], userPrincipalName), "brilalin-lock"))
            {
                return;
            }
        }

        // Marks the row as busy and re-renders at once, so its button shows a loading state while
        // the call runs.
        _userStateChangingObjectId = objectId;
        StateHasChanged();

        try
        {
            await using (await JsHelper.ShowSpinner(Js))
            {
                // disable true disables the account and false enables it; a null principal name is
                // sent as an empty string.
                await GuestUsersController.SetGuestUserState(OrgItemId, userPrincipalName ?? string.Empty, objectId, disable);
                // The success text gets a second argument chosen by disable from SetStateDisabled
                // or SetStateEnabled.
                await JsHelper.ToastSuccess(
                    Js,
                    LocalizationHelper.LocalizeFormat<Index>(this, "Azure_Guest_User_SetState_Success", userPrincipalName,
                        disable ? L["SetStateDisabled"] : L["SetStateEnabled"]),
                    null,
                    5000);
                await _table.Reload(true);
            }
        }
        catch
        {
            // The error text uses its own pair of keys, SetStateDisable and SetStateEnable, chosen
            // the same way.
            await JsHelper.ToastError(
                Js, 
                LocalizationHelper.LocalizeFormat<Index>(this, "Azure_Guest_User_SetState_Error", userPrincipalName, 
                    disable ? L["SetStateDisable"] : L["SetStateEnable"]),
                null, 
                5000);
        }
        finally
        {
            // Runs after success and after failure, so the row always leaves its loading state.
            // The explicit StateHasChanged makes the cleared marker render.
            _userStateChangingObjectId = null;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Opens the edit dialog for the given object id; the dialog's save comes back through OnSaved.
    /// </summary>
    private async Task EditGuestUserClick(Guid objectId)
    {
        await _editGuestUserRef.OpenDialog(objectId);
    }

    /// <summary>
    /// Opens the empty add dialog; its save comes back through OnSaved.
    /// </summary>
    private async Task NewGuestUserClick()
    {
        await _addNewGuestUserRef.OpenDialog();
    }

    /// <summary>
    /// Messages raised by GuestUsersActions become toasts. An error that carries an exception goes
    /// to ErrorHelper with both the exception and the message and stops here, while an error
    /// without one falls through to the switch.
    /// </summary>
    private async Task OnUserActionsMessage(MessageEventArgs arg)
    {
        if (arg.Type == MessageType.Error && arg.Exception != null)
        {
            await ErrorHelper.ToastError(Js, arg.Exception, arg.Message, 5000);
            return;
        }

        // Question maps to a warning toast. A type not listed here shows no toast.
        switch (arg.Type)
        {
            case MessageType.Information:
                await JsHelper.ToastInfo(Js, arg.Message, null, 5000);
                break;
            case MessageType.Question:
                await JsHelper.ToastWarning(Js, arg.Message, null, 5000);
                break;
            case MessageType.Error:
                await JsHelper.ToastError(Js, arg.Message, null, 5000);
                break;
            case MessageType.Success:
                await JsHelper.ToastSuccess(Js, arg.Message, null, 5000);
                break;
        }
    }

    /// <summary>
    /// A change that arrives before the table reference exists is dropped, and the value is not
    /// stored either.
    /// </summary>
    private async Task NoLoginFilterChanged(NoLoginFilterUi? value)
    {
        if (_table == null)
        {
            return;
        }

        // A null selection becomes the enum's default value. The reload starts from the first page
        // because the result set changes.
        _selectedNoLoginFilter = value.GetValueOrDefault();
        await _table.Reload(gotoFirstPage: true);
    }

    private void SendGuestUsersReport()
    {
        // Builds the report URL from the report control, PackageId and OrgItemId, with null for
        // the two other parts.
        var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_OrganizationAzureGuestUsersReport, null, PackageId,
            OrgItemId, null);
        // Navigates inside the app without forcing a full page load and without replacing the
        // current history entry.
        NavigationManager.NavigateTo(url, false, false);
    }

    #endregion Actions

    #region Layout

    /// <summary>
    /// The root div wraps an Authorize component that receives the page's control with Read access.
    /// Its ChildContent renders the table and both dialogs, so none of them, and none of the
    /// captured references, exist unless that content is rendered.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "guest-users-page");
        builder.OpenComponent<Authorize>(2);
        builder.AddComponentParameter(3, "Control", Control.SpaceExchangeServer_OrganizationAzureGuestUsers);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddAttribute(5, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
        {
            content.OpenComponent<SimpleTable<GuestUserUi>>(6);
            content.AddComponentParameter(7, "Title", LocalizationHelper.Localize<Index>(this, "Title", null));
            content.AddComponentParameter(8, "Selectable", true);
            content.AddComponentParameter(9, "IconClass", "brilalin-user");
            // The method group is wrapped in an explicit Func because AddComponentParameter takes
            // the value as object.
            content.AddComponentParameter(10, "PagedData",
                new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<GuestUserUi>>>(GetGuestUsers));
            content.AddComponentParameter(11, "FilterValueFormat", "{0}");
            // Rows start sorted by DisplayName ascending until the user picks another sortable
            // column.
            content.AddComponentParameter(12, "DefaultOrderByAsc", (Expression<Func<GuestUserUi, object>>)(x => x.DisplayName));
            content.AddAttribute(13, "Columns", (RenderFragment)RenderColumns);
            content.AddAttribute(14, "ActionsBar", (RenderFragment)RenderActionsBar);
            // Runs on each render of the table and stores the instance that the handlers and the
            // actions bar use.
            content.AddComponentReferenceCapture(15, value => _table = (SimpleTable<GuestUserUi>)value);
            content.CloseComponent();

            content.OpenComponent<AddNewGuestUser>(16);
            // Both dialogs use OnSaved and get the same OrgItemId.
            content.AddComponentParameter(17, "OnSave", EventCallback.Factory.Create<GuestUserUi>(this, OnSaved));
            content.AddComponentParameter(18, "OrgItemId", OrgItemId);
            content.AddComponentReferenceCapture(19, value => _addNewGuestUserRef = (AddNewGuestUser)value);
            content.CloseComponent();

            content.OpenComponent<EditGuestUser>(20);
            content.AddComponentParameter(21, "OnSave", EventCallback.Factory.Create<GuestUserUi>(this, OnSaved));
            content.AddComponentParameter(22, "OrgItemId", OrgItemId);
            content.AddComponentReferenceCapture(23, value => _editGuestUserRef = (EditGuestUser)value);
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderColumns(RenderTreeBuilder builder)
    {
        // The identity column is sorted and filtered on DisplayName and is 220 wide.
        builder.OpenComponent<SimpleColumn<GuestUserUi>>(0);
        builder.AddComponentParameter(1, "Field", (Expression<Func<GuestUserUi, object>>)(x => x.DisplayName));
        builder.AddComponentParameter(2, "Sortable", true);
        builder.AddComponentParameter(3, "Filterable", true);
        builder.AddComponentParameter(4, "Width", (int?)220);
        builder.AddAttribute(5, "ChildContent", (RenderFragment<GuestUserUi>)(guestUser => content =>
        {
            // A null AccountEnabled counts as disabled here and in the actions column, so such
            // rows show the disabled badge, the enable button and a disabled edit button.
            var enabled = guestUser.AccountEnabled.GetValueOrDefault();

            content.OpenElement(6, "div");
            content.AddAttribute(7, "class", "guest-user-identity");
            content.OpenElement(8, "span");
            content.AddAttribute(9, "class", "guest-user-avatar");
            content.AddAttribute(10, "aria-hidden", "true");
            // The initials avatar is aria-hidden, so assistive tools read the name span next to it
            // instead.
            content.AddContent(11, GetInitials(guestUser.DisplayName));
            content.CloseElement();
            content.AddMarkupContent(12, " ");
            content.OpenElement(13, "div");
            content.AddAttribute(14, "class", "guest-user-identity-copy");
            content.OpenElement(15, "span");
            content.AddAttribute(16, "class", "guest-user-name");
            content.AddAttribute(17, "title", guestUser.DisplayName);
            // A blank display name shows the localized UnknownUser text, while the title attribute
            // still carries the raw value.
            content.AddContent(18, string.IsNullOrWhiteSpace(guestUser.DisplayName)
                ? LocalizationHelper.Localize<Index>(this, "UnknownUser", null)
                : guestUser.DisplayName);
            content.CloseElement();
            content.AddMarkupContent(19, " ");
            content.OpenElement(20, "span");
            // The state badge keeps the base class and adds an enabled or disabled modifier with a
            // matching icon and localized label.
            content.AddAttribute(21, "class", enabled
                ? "guest-user-state guest-user-state--enabled"
                : "guest-user-state guest-user-state--disabled");
            content.OpenElement(22, "i");
            content.AddAttribute(23, "class", enabled ? "brilalin-check" : "brilalin-cross");
            content.AddAttribute(24, "aria-hidden", "true");
            content.CloseElement();
            content.AddMarkupContent(25, " ");
            content.AddContent(26, enabled ? L["Enabled"].Value : L["Disabled"].Value);
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<GuestUserUi>>(27);
        builder.AddComponentParameter(28, "Field", (Expression<Func<GuestUserUi, object>>)(x => x.UserPrincipalName));
        builder.AddComponentParameter(29, "Sortable", true);
        builder.AddComponentParameter(30, "Filterable", true);
        builder.AddAttribute(31, "ChildContent", (RenderFragment<GuestUserUi>)(guestUser => content =>
        {
            content.OpenElement(32, "span");
            content.AddAttribute(33, "class", "guest-user-value");
            content.AddAttribute(34, "title", guestUser.UserPrincipalName);
            // FormatValue shows an em dash when the principal name is blank; the title keeps the
            // raw value.
            content.AddContent(35, FormatValue(guestUser.UserPrincipalName));
            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<GuestUserUi>>(36);
        builder.AddComponentParameter(37, "Field", (Expression<Func<GuestUserUi, object>>)(x => x.EmailAddress));
        builder.AddComponentParameter(38, "Sortable", true);
        builder.AddComponentParameter(39, "Filterable", true);
        builder.AddAttribute(40, "ChildContent", (RenderFragment<GuestUserUi>)(guestUser => content =>
        {
            // A non-blank address becomes a mailto link showing the address.
            if (!string.IsNullOrWhiteSpace(guestUser.EmailAddress))
            {
                content.OpenElement(41, "a");
                content.AddAttribute(42, "class", "guest-user-email");
                content.AddAttribute(43, "href", "mailto:" + guestUser.EmailAddress);
                content.AddAttribute(44, "title", guestUser.EmailAddress);
                content.AddContent(45, guestUser.EmailAddress);
                content.CloseElement();
            }
            else
            {
                // Blank addresses get the same em dash as FormatValue, wrapped in a span with its
                // own class so it can be styled apart.
                content.AddMarkupContent(46, "<span class=\"guest-user-empty-value\">—</span>");
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<GuestUserUi>>(47);
        // Expiration and last sign-in are sortable but not filterable. Both format dates with "g",
        // the short date and time pattern of the current culture.
        builder.AddComponentParameter(48, "Field", (Expression<Func<GuestUserUi, object>>)(x => x.ExpirationTime));
        builder.AddComponentParameter(49, "Sortable", true);
        builder.AddAttribute(50, "ChildContent", (RenderFragment<GuestUserUi>)(guestUser => content =>
        {
            content.OpenElement(51, "span");
            content.AddAttribute(52, "class", "guest-user-date");
            // A null expiration shows the localized NoExpiration text.
            content.AddContent(53, guestUser.ExpirationTime?.ToString("g", CultureInfo.CurrentCulture)
                ?? L["NoExpiration"].Value);
            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<GuestUserUi>>(54);
        builder.AddComponentParameter(55, "Field", (Expression<Func<GuestUserUi, object>>)(x => x.LastSignInDateTime));
        builder.AddComponentParameter(56, "Sortable", true);
        builder.AddAttribute(57, "ChildContent", (RenderFragment<GuestUserUi>)(guestUser => content =>
        {
            content.OpenElement(58, "span");
            content.AddAttribute(59, "class", "guest-user-date");
            // A null last sign-in shows the localized Never text.
            content.AddContent(60, guestUser.LastSignInDateTime?.ToString("g", CultureInfo.CurrentCulture)
                ?? L["Never"].Value);
            content.CloseElement();
        }));
        builder.CloseComponent();

        // The actions column has no Field, so it cannot be sorted or filtered; it is 176 pixels
        // wide and right-aligned.
        builder.OpenComponent<SimpleColumn<GuestUserUi>>(61);
        builder.AddComponentParameter(62, "Title", LocalizationHelper.Localize<Index>(this, "Actions", null));
        builder.AddComponentParameter(63, "Width", (int?)176);
        builder.AddComponentParameter(64, "WidthUnit", SizeUnit.Pixel);
        builder.AddComponentParameter(65, "Align", (ColumnAlign?)ColumnAlign.Right);
        builder.AddAttribute(66, "ChildContent", (RenderFragment<GuestUserUi>)(guestUser => content =>
        {
            var enabled = guestUser.AccountEnabled.GetValueOrDefault();
            // Only the row whose ObjectId matches the marker set in ChangeUserState shows a
            // loading button.
            var isLoading = _userStateChangingObjectId == guestUser.ObjectId;

            content.OpenElement(67, "div");
            content.AddAttribute(68, "class", "guest-user-row-actions");

            content.OpenComponent<LinkButton>(69);
            content.AddComponentParameter(70, "Class", "guest-user-row-action");
            content.AddComponentParameter(71, "IconClass", "brilalin-edit");
            content.AddComponentParameter(72, "Title", LocalizationHelper.Localize<Index>(this, "Edit", null));
            content.AddComponentParameter(73, "OnClick",
                EventCallback.Factory.Create(this, () => EditGuestUserClick(guestUser.ObjectId)));
            // Editing is disabled for disabled accounts. This button has no Access parameter,
            // unlike the other row buttons, which require Edit.
            content.AddComponentParameter(74, "Disabled", !enabled);
            content.CloseComponent();

            // Each row shows exactly one state button chosen from its current state: enabled rows
            // get disable (true), and others get enable (false).
            if (enabled)
            {
                content.OpenComponent<LinkButton>(75);
                content.AddComponentParameter(76, "Access", (AuthAccessType?)AuthAccessType.Edit);
                content.AddComponentParameter(77, "Class", "guest-user-row-action");
                content.AddComponentParameter(78, "IconClass", "brilalin-lock");
                content.AddComponentParameter(79, "Title", L["Disable"].Value);
                content.AddComponentParameter(80, "IsLoading", isLoading);
                content.AddComponentParameter(81, "OnClick",
                    EventCallback.Factory.Create(this, () => ChangeUserState(guestUser.ObjectId, guestUser.UserPrincipalName, true)));
                content.CloseComponent();
            }
            else
            {
                content.OpenComponent<LinkButton>(82);
                content.AddComponentParameter(83, "Access", (AuthAccessType?)AuthAccessType.Edit);
                content.AddComponentParameter(84, "Class", "guest-user-row-action");
                content.AddComponentParameter(85, "IconClass", "brilalin-lock-open");
                content.AddComponentParameter(86, "Title", L["Enable"].Value);
                content.AddComponentParameter(87, "IsLoading", isLoading);
                content.AddComponentParameter(88, "OnClick",
                    EventCallback.Factory.Create(this, () => ChangeUserState(guestUser.ObjectId, guestUser.UserPrincipalName, false)));
                content.CloseComponent();
            }

            // The delete button renders on every row, whatever the account state.
            content.OpenComponent<LinkButton>(89);
            content.AddComponentParameter(90, "Access", (AuthAccessType?)AuthAccessType.Edit);
            content.AddComponentParameter(91, "Class", "guest-user-row-action guest-user-row-action--delete");
            content.AddComponentParameter(92, "IconClass", "brilalin-trash");
            content.AddComponentParameter(93, "Title", L["Delete"].Value);
            content.AddComponentParameter(94, "OnClick",
                EventCallback.Factory.Create(this, () => Delete(guestUser.ObjectId, guestUser.UserPrincipalName)));
            content.CloseComponent();

            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out the create button, bulk actions and report button in a primary group, with the
    /// no-login dropdown after that group.
    /// </summary>
    private void RenderActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "guest-users-actions");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "guest-users-actions-primary");

        builder.OpenComponent<Button>(4);
        builder.AddComponentParameter(5, "Class", "guest-users-create-button");
        builder.AddComponentParameter(6, "IconClass", "brilalin-user-plus");
        builder.AddComponentParameter(7, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, NewGuestUserClick));
        // Creating needs Create access, while the row actions need Edit.
        builder.AddComponentParameter(9, "Access", (AuthAccessType?)AuthAccessType.Create);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
            content.AddContent(11, LocalizationHelper.Localize<Index>(this, "NewGuestUser", null))));
        builder.CloseComponent();
        builder.AddMarkupContent(12, " ");

        builder.OpenComponent<GuestUsersActions>(13);
        // GetSelectedUsers runs each time the actions bar renders, so GuestUsersActions sees the
        // selection as of that render.
        builder.AddComponentParameter(14, "SelectedUsers", GetSelectedUsers());
        builder.AddComponentParameter(15, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(16, "OnActionMessage",
            EventCallback.Factory.Create<MessageEventArgs>(this, OnUserActionsMessage));
        // Bulk actions reload with false, unlike the true passed after single-row actions and
        // saves.
        builder.AddComponentParameter(17, "OnRefreshTableRequired",
            EventCallback.Factory.Create(this, async () => await _table.Reload(false)));
        builder.CloseComponent();
        builder.AddMarkupContent(18, " ");

        builder.OpenComponent<Button>(19);
        builder.AddComponentParameter(20, "Class", "guest-users-report-button");
        builder.AddComponentParameter(21, "IconClass", "brilalin-mailbox-arrow");
        builder.AddComponentParameter(22, "Style", ButtonStyle.Outline);
        // The report button has no Access parameter and only navigates through
        // SendGuestUsersReport.
        builder.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create(this, SendGuestUsersReport));
        builder.AddAttribute(24, "ChildContent", (RenderFragment)(content =>
            content.AddContent(25, LocalizationHelper.Localize<Index>(this, "SendReport", null))));
        builder.CloseComponent();

        builder.CloseElement();
        builder.AddMarkupContent(26, " ");

        builder.OpenComponent<EnumDropdownSelector<NoLoginFilterUi>>(27);
        builder.AddComponentParameter(28, "Class", "guest-users-filter");
        // Cast to the nullable type that ValueChanged also uses; changes go through
        // NoLoginFilterChanged, which stores the value and reloads the table.
        builder.AddComponentParameter(29, "Value", (NoLoginFilterUi?)_selectedNoLoginFilter);
        builder.AddComponentParameter(30, "ValueChanged",
            EventCallback.Factory.Create<NoLoginFilterUi?>(this, NoLoginFilterChanged));
        // HideCheckmarks is false, so the dropdown shows its checkmarks.
        builder.AddComponentParameter(31, "HideCheckmarks", false);
        builder.CloseComponent();

        builder.CloseElement();
    }

    #endregion Layout

    #region Services

    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    /// <summary>
    /// Used for direct lookups such as button titles and state labels, alongside LocalizationHelper
    /// calls.
    /// </summary>
    [Inject] private IStringLocalizer<Index> L { get; set; } = default!;
    /// <summary>
    /// Every list, remove and state call on this page goes through this controller, always with
    /// OrgItemId.
    /// </summary>
    [Inject] private IAzureGuestUsersController GuestUsersController { get; set; } = default!;
    /// <summary>
    /// Passed to every confirm, spinner and toast helper call.
    /// </summary>
    [Inject] private IJSRuntime Js { get; set; } = default!;

    #endregion Services
}
