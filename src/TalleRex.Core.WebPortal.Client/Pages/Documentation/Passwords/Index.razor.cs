/*
 * Code-behind for a Blazor page that lists documentation password entries for the user named by
 * the userId query parameter. Initialization reads the current auth state once to decide whether
 * password values and MFA codes may be revealed. Each change of userId resets per-user state and
 * loads that user's info, using a version counter to drop results from earlier loads. Filter,
 * delete, disable and enable actions change fields or call the password controller, then reload
 * the table. Copy actions fetch a secret, put it on the clipboard, and mark the row only if the
 * user context is unchanged.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords;

[Authorize]
public partial class Index
{
    private ISimpleTable _table = default!;
    private DocAccessRequestCreationModal _accessCreationModal = default!;
    private UserUi? _user;
    private int? _loadedUserId;
    /// <summary>
    /// Incremented on every userId change; async code captures it first and compares afterwards so
    /// work started for an earlier user cannot touch the current state.
    /// </summary>
    private int _userLoadVersion;
    /// <summary>
    /// Row ids whose password or MFA code was last copied; both are cleared whenever the user
    /// changes.
    /// </summary>
    private int? _copiedPasswordId;
    private int? _copiedMfaId;
    private bool _canShowPasswordValue;
    private bool _canShowMfaCode;
    private bool _showDisabled;

    private ISimpleTable Table => _table;

    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Inject] private AuthStateProvider AuthStateProvider { get; set; } = default!;
    [Inject] private IconsService Icons { get; set; } = default!;
    [Inject] private IUsersController Users { get; set; } = default!;
    [Inject] private IStringLocalizer<Index> Loc { get; set; } = default!;
    [Inject] private IJSRuntime Js { get; set; } = default!;
    [Inject] private IDocPasswordsController DocPasswords { get; set; } = default!;

    /// <summary>
    /// A new instance is built on every read, so it always reflects the current UserId, disabled
    /// flag and tag list.
    /// </summary>
    private DocPasswordTablePagedFilter Filter => new()
    {
        UserId = UserId,
        ShowDisabled = _showDisabled,
        Tags = FilterByTags,
    };

    private List<DocTag> FilterByTags { get; set; } = [];

    protected override async Task OnInitializedAsync()
    {
        var authState = await AuthStateProvider.GetCurrentUser();
        _canShowPasswordValue = DocRevealPermissions.CanShowPasswordValue(authState);
        _canShowMfaCode = DocRevealPermissions.CanShowMfaCode(authState);
    }

    protected override async Task OnParametersSetAsync()
    {
        // This runs on every parameter set, not only on navigation, so filters survive re-renders
        // with the same user. Because _loadedUserId starts as null, the first call always loads,
        // even for UserId 0.
        if (_loadedUserId == UserId)
        {
            return;
        }

        _loadedUserId = UserId;
        _copiedPasswordId = null;
        _copiedMfaId = null;

        var requestedUserId = UserId;
        // Captured before awaiting. Example: a load for user 5 takes version 1, then user 7 takes
        // version 2; when user 5's reply arrives, 1 != 2, so it is ignored.
        var loadVersion = ++_userLoadVersion;

        // Cleared before the fetch so the previous user's info and filters are not shown while the
        // new user loads.
        _user = null;
        _showDisabled = false;
        FilterByTags = [];

        try
        {
            var user = await Users.GetUserInfo(requestedUserId);

            if (loadVersion == _userLoadVersion)
            {
                _user = user;
            }
        }
        catch (Exception ex)
        {
            // Errors from a superseded load are swallowed rather than toasted.
            if (loadVersion == _userLoadVersion)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }

    private static string FormatDate(DateTime value)
    {
        // ToLocalTime treats an Unspecified kind as UTC; "G" gives the culture's short date with
        // long time.
        return value.ToLocalTime().ToString("G", System.Globalization.CultureInfo.CurrentCulture);
    }

    private string BuildViewUrl(int id)
    {
        var queryParams = new QueryParams
        {
            { QueryParam.DocumentationPasswords_LinkedItemId, $"{id}" },
        };

        return UrlInfo.BuildUrl(Control.DocumentationPasswords_View, UserId, queryParams: queryParams);
    }

    private string BuildEditUrl(int id)
    {
        var queryParams = new QueryParams
        {
            { QueryParam.DocumentationPasswords_PasswordId, $"{id}" },
        };

        return UrlInfo.BuildUrl(Control.DocumentationPasswords_Edit, UserId, queryParams: queryParams);
    }

    private Task OnPeersFilterChanged(int[] peerIds)
    {
        // Each peer id becomes a Peer tag, and the list replaces the whole tag filter instead of
        // merging with it.
        return OnTagsFilterChanged(peerIds.Select(id => new DocTag { Type = DocTagType.Peer, Id = id }).ToList());
    }

    private async Task OnTagsFilterChanged(List<DocTag> tags)
    {
        FilterByTags = tags;
        await _table.Reload();
    }

    private async Task ShowDisabledChanged(bool val)
    {
        _showDisabled = val;
        await Table.Reload();
    }

    private async Task OnDeleteClick(int id, string title)
    {
        // The row title fills the {0} slot of the localized template.
        var confirmText = string.Format(Loc["ConfirmDelete"], title);
        var confirm = await JsHelper.Confirm(Js, confirmText, Icons.Class(IconUi.Trash));

        if (!confirm)
        {
            return;
        }

        try
        {
            // The spinner is disposed when the try block exits, on success or on exception.
            await using var spinner = await JsHelper.ShowSpinner(Js);

            await DocPasswords.Delete(id);
            await JsHelper.ToastSuccess(Js);

            await Table.Reload();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task OnDisableClick(int id, string title)
    {
        var confirmText = string.Format(Loc["ConfirmDisable"], title);
        var confirm = await JsHelper.Confirm(Js, confirmText, Icons.Class(IconUi.BanSolid));

        if (!confirm)
        {
            return;
        }

        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);

            await DocPasswords.Disable(id);
            await JsHelper.ToastSuccess(Js);

            // The argument is true only while disabled rows are hidden.
            await Table.Reload(!_showDisabled);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task OnEnableClick(int id, string title)
    {
        var confirmText = string.Format(Loc["ConfirmEnable"], title);
        var confirm = await JsHelper.Confirm(Js, confirmText, Icons.Class(IconUi.Undo));

        if (!confirm)
        {
            return;
        }

        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);

            await DocPasswords.Enable(id);
            await JsHelper.ToastSuccess(Js);

            await Table.Reload(!_showDisabled);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task OnCopyMfaClick(int id)
    {
        // If the user changes while the request is pending, the code is still copied and the toast
        // still shows, but no row on the new list is marked.
        var contextVersion = _userLoadVersion;

        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);

            var result = await DocPasswords.GetTotPassword(id, PasswordRequestTypeUi.Copy);

            // A null code copies an empty string, and the row is marked only when the code is not
            // blank.
            await JsHelper.CopyToClipboard(Js, result.Code ?? "");

            if (contextVersion == _userLoadVersion && !string.IsNullOrWhiteSpace(result.Code))
            {
                _copiedMfaId = id;
            }

            await JsHelper.ToastSuccess(Js, Loc["MfaCopied"]);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task OnCopyClick(int id)
    {
        var contextVersion = _userLoadVersion;

        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);

            var value = await DocPasswords.GetValue(id, PasswordRequestTypeUi.Copy);

            // The same rule as the MFA copy applies: a blank value reaches the clipboard but does
            // not mark the row.
            await JsHelper.CopyToClipboard(Js, value);

            if (contextVersion == _userLoadVersion && !string.IsNullOrWhiteSpace(value))
            {
                _copiedPasswordId = id;
            }

            await JsHelper.ToastSuccess(Js, Loc["PasswordCopied"]);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task RequestAccess(int id)
    {
        // Opens the shared request modal for this row's id as a Password item.
        await _accessCreationModal.OpenDialog(id, DocItemType.Password, false);
    }
}
