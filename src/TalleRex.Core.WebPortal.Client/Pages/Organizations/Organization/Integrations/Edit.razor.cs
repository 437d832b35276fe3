/*
 * Blazor page that adds or edits one connector connection for an organization item, and can delete
 * an existing one. On first load it fetches the available connector types. It then either builds a
 * blank model or copies a fetched connection into an editable model, and fills in setting defaults
 * for the chosen type. Entra access group candidates are loaded afterwards in a separate call.
 * Settings and form-only credentials are string dictionaries keyed case-insensitively by
 * descriptor key. Save and delete use busy flags to ignore repeat clicks, show toasts, and go back
 * to the integrations list only on success.
 */
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Connectors;
using TalleRex.Core.WebPortal.Dto.Connectors;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Integrations;

[Authorize]
[Layout(typeof(Client.Shared.MainLayout))]
[Route("/organizations/organization/integrations/edit")]
public partial class Edit
{
    /// <summary>
    /// Every server call on this page goes through this proxy: connector types, the connection
    /// itself, save, delete and access group candidates.
    /// </summary>
    [Inject] protected IConnectorsController Proxy { get; set; } = null!;
    [Inject] protected IJSRuntime JS { get; set; } = null!;
    [Inject] protected NavigationManager NavigationManager { get; set; } = null!;
    [Inject] protected IconsService Icons { get; set; } = null!;

    /// <summary>
    /// UserId and PackageId are used only to build the URL back to the integrations list.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// OrgItemId scopes every proxy call and is copied onto a new connection model.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Connection id from the query string; 0 when adding a new connection.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public int ConnectionId { get; set; }

    /// <summary>
    /// Set when the connection is not found or loading throws; while it is true, access groups are
    /// not loaded.
    /// </summary>
    bool _loadFailed;
    string? _loadError;

    /// <summary>
    /// Stays null until a load succeeds, and every handler that touches it returns early while it
    /// is null.
    /// </summary>
    ConnectorConnectionUi? _edit;
    /// <summary>
    /// True for a new connection, or for an existing one with no stored secret. While false,
    /// CollectCredentials returns an empty dictionary, so any typed credentials are not sent.
    /// </summary>
    bool _replaceSecret;
    bool _isSaving;
    bool _isDeleting;
    string? _error;
    bool IsNew => ConnectionId == 0;

    /// <summary>
    /// Numeric codes compared with a setting descriptor's Kind. CallbackUrl settings are skipped
    /// when defaults are seeded.
    /// </summary>
    const int SettingKindText = 0;
    const int SettingKindBoolean = 1;
    const int SettingKindChoice = 2;
    const int SettingKindNumber = 3;
    const int SettingKindCallbackUrl = 4;
    /// <summary>
    /// Bit flag tested against a descriptor's Scope. For example, Scope 3 passes because 3 &amp; 1
    /// is 1, while Scope 2 fails.
    /// </summary>
    const int SettingScopeConnection = 1;

    /// <summary>
    /// Numeric codes for credential descriptor kinds.
    /// </summary>
    const int CredentialKindSecret = 0;
    const int CredentialKindMultiLineSecret = 1;
    const int CredentialKindText = 2;
    const int CredentialKindChoice = 3;
    ConnectorTypeUi[] _types = [];
    /// <summary>
    /// Starts true so the first render, before the types arrive, shows the loading state.
    /// </summary>
    bool _isLoading = true;

    /// <summary>
    /// Credential values entered in the form; never loaded from the server.
    /// </summary>
    readonly Dictionary<string, string> _credentials = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Entra access group candidates for the organization.
    /// </summary>
    EntraAccessGroupCandidatesUi? _accessGroups;
    bool _accessGroupsLoading;
    string? _accessGroupsError;

    string Title => LocalizationHelper.Localize(this, IsNew ? "Header_AddConnection" : "Header_EditConnection");

    protected override async Task OnInitializedAsync()
    {
        await LoadAsync();
    }

    async Task LoadAsync()
    {
        _isLoading = true;
        _loadFailed = false;
        _loadError = null;
        _error = null;

        try
        {
            // Types are loaded first because the default connector key and the setting defaults
            // both depend on them.
            _types = await Proxy.GetAvailableConnectorTypes();

            if (IsNew)
            {
                // A new connection takes the first type's key, or an empty string when there are
                // no types. In that case EditedType is null and no settings or credentials are
                // shown.
                _edit = new ConnectorConnectionUi
                {
                    OrgItemId = OrgItemId,
                    IsEnabled = true,
                    ConnectorKey = _types.FirstOrDefault()?.ConnectorKey ?? string.Empty,
                };
                _replaceSecret = true;
            }
            else
            {
                // A null result counts as not found. The return inside try still runs finally, so
                // _isLoading is cleared and _loadFailed stops the access group load.
                var connection = await Proxy.GetConnection(OrgItemId, ConnectionId);
                if (connection is null)
                {
                    _loadFailed = true;
                    _loadError = LocalizationHelper.Localize(this, "Error_NotFound");
                    return;
                }

                // Settings go into a new case-insensitive dictionary, so edits do not change the
                // fetched object and key lookups ignore case.
                _edit = new ConnectorConnectionUi
                {
                    Id = connection.Id,
                    OrgItemId = connection.OrgItemId,
                    ConnectorKey = connection.ConnectorKey,
                    DisplayName = connection.DisplayName,
                    ExternalOrgId = connection.ExternalOrgId,
                    EntraAccessGroupId = connection.EntraAccessGroupId,
                    EntraAccessGroupName = connection.EntraAccessGroupName,
                    IsEnabled = connection.IsEnabled,
                    SecretExists = connection.SecretExists,
                    Settings = new Dictionary<string, string>(connection.Settings, StringComparer.OrdinalIgnoreCase),
                    EffectiveCapabilities = connection.EffectiveCapabilities,
                };
                // When a secret is already stored, the form starts without replacing it.
                _replaceSecret = !connection.SecretExists;
            }

            // Seeding runs after the model is built, and fills in only the keys the connection
            // does not already have.
            _credentials.Clear();
            SeedSettingDefaults();
        }
        catch (Exception ex)
        {
            _loadFailed = true;
            _loadError = ErrorText(ex);
            await Helpers.ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "Error_LoadFailed"));
        }
        finally
        {
            _isLoading = false;
        }

        // Access groups load separately; the form stays usable when that call fails.
        if (!_loadFailed)
        {
            // Renders the form before the access group call finishes, so a slow or failing call
            // does not block editing.
            StateHasChanged();
            await LoadAccessGroupsAsync();
        }
    }

    void BackToList()
    {
        var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_OrganizationIntegrations, UserId, PackageId, OrgItemId);
        NavigationManager.NavigateTo(url);
    }

    async Task SaveAsync()
    {
        // The _isSaving check ignores a second click while a save is in flight.
        if (_edit is null || _isSaving)
            return;

        // Validation runs before _isSaving is set, so a missing-field error returns without
        // entering the busy state.
        var credentials = CollectCredentials(out var missingRequired);
        if (missingRequired.Count > 0)
        {
            _error = LocalizationHelper.LocalizeFormat(this, "Error_MissingCredentials", string.Join(", ", missingRequired));
            await Components.Helpers.JsHelper.ToastError(JS, _error);
            return;
        }

        _isSaving = true;
        _error = null;
        try
        {
            // The collected dictionary may be empty when the secret is not being replaced or
            // nothing was typed; ClearSecret is always false on this path.
            _edit.Secret = credentials;
            _edit.ClearSecret = false;
            await Proxy.SaveConnection(_edit);
            // Typed credentials are dropped once the save succeeds; on failure they stay in the
            // form for another attempt.
            _credentials.Clear();
            await Components.Helpers.JsHelper.ToastSuccess(
                JS,
                LocalizationHelper.LocalizeFormat(this, IsNew ? "Success_Added" : "Success_Updated", _edit.DisplayName));
            // Navigation happens only after a successful save; a failure keeps the form open with
            // _error set.
            BackToList();
        }
        catch (Exception ex)
        {
            _error = ErrorText(ex);
            await Helpers.ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "Error_SaveFailed"));
        }
        finally
        {
            _isSaving = false;
        }
    }

    async Task DeleteAsync()
    {
        // Delete applies only to an existing connection, and the flag ignores repeat clicks.
        if (_edit is null || IsNew || _isDeleting)
            return;

        // Nothing is deleted unless the user confirms the dialog.
        var confirmed = await Components.Helpers.JsHelper.ConfirmYesNo(
            JS,
            LocalizationHelper.LocalizeFormat(this, "Confirm_Delete", _edit.DisplayName),
            Icons.Class(Dto.Common.IconUi.Trash3, Dto.Common.IconSize.M3)
        );
        if (!confirmed)
            return;

        _isDeleting = true;
        _error = null;
        try
        {
            await Proxy.DeleteConnection(OrgItemId, _edit.Id);
            await Components.Helpers.JsHelper.ToastSuccess(
                JS,
                LocalizationHelper.LocalizeFormat(this, "Success_Deleted", _edit.DisplayName));
            BackToList();
        }
        catch (Exception ex)
        {
            _error = ErrorText(ex);
            await Helpers.ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "Error_DeleteFailed"));
        }
        finally
        {
            _isDeleting = false;
        }
    }

    /// <summary>
    /// Looks up the type by key, ignoring case. It is null when there is no model or the key
    /// matches no type, which empties the settings and credential lists.
    /// </summary>
    ConnectorTypeUi? EditedType =>
        _edit is null
            ? null
            : _types.FirstOrDefault(t => string.Equals(t.ConnectorKey, _edit.ConnectorKey, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Keeps only settings whose Scope includes the connection bit.
    /// </summary>
    ConnectorSettingDescriptorUi[] ConnectionSettings() =>
        EditedType?.Settings.Where(static s => (s.Scope & SettingScopeConnection) != 0).ToArray()
        ?? [];

    IReadOnlyList<DropdownSelectorItem<string>> ConnectorTypeItems() =>
        _types
            .Select(t => new DropdownSelectorItem<string>(t.ConnectorKey, t.DisplayName))
            .ToArray();

    void OnConnectorTypeChanged(string? connectorKey)
    {
        // An empty key, or a re-selection of the same key in any case, is ignored, so values
        // already entered are not wiped.
        if (_edit is null || string.IsNullOrEmpty(connectorKey) ||
            string.Equals(_edit.ConnectorKey, connectorKey, StringComparison.OrdinalIgnoreCase))
            return;

        _edit.ConnectorKey = connectorKey;
        // The previous type's settings and credentials are cleared because their keys belong to
        // that type, and the new type's defaults are then seeded.
        _edit.Settings.Clear();
        _credentials.Clear();
        SeedSettingDefaults();
    }

    /// <summary>
    /// Defaults to showing the field when no type matches.
    /// </summary>
    bool ShowExternalOrgId => EditedType?.ExternalOrgIdSupported ?? true;

    /// <summary>
    /// Label/help come from the selected connector type; fall back to the
    /// portal resource string when the connector type leaves them empty.
    /// </summary>
    string ExternalOrgIdLabel =>
        string.IsNullOrEmpty(EditedType?.ExternalOrgIdLabel)
            ? LocalizationHelper.Localize(this, "Label_ExternalOrgId")
            : EditedType!.ExternalOrgIdLabel!;

    string ExternalOrgIdHelpText =>
        string.IsNullOrEmpty(EditedType?.ExternalOrgIdHelpText)
            ? LocalizationHelper.Localize(this, "Help_ExternalOrgId")
            : EditedType!.ExternalOrgIdHelpText!;

    /// <summary>
    /// A stored value wins even when it is empty; the default applies only when the key is absent,
    /// and a null stored value reads as an empty string.
    /// </summary>
    string GetSetting(ConnectorSettingDescriptorUi s) =>
        _edit is not null && _edit.Settings.TryGetValue(s.Key, out var value)
            ? value ?? string.Empty
            : s.DefaultValue ?? string.Empty;

    /// <summary>
    /// Only "true" in any letter case counts as checked; "1", "yes" or an empty value reads as
    /// false.
    /// </summary>
    bool GetSettingBool(ConnectorSettingDescriptorUi s) =>
        GetSetting(s).Equals("true", StringComparison.OrdinalIgnoreCase);

    void SetSettingBool(ConnectorSettingDescriptorUi s, bool value) =>
        SetSetting(s, value ? "true" : "false");

    /// <summary>
    /// Does nothing while no model is loaded.
    /// </summary>
    void SetSetting(ConnectorSettingDescriptorUi s, string value)
    {
        if (_edit is not null)
            _edit.Settings[s.Key] = value;
    }

    static IReadOnlyList<DropdownSelectorItem<string>> ChoiceItems(ConnectorSettingDescriptorUi s) =>
        s.Choices.Select(c => new DropdownSelectorItem<string>(c.Value, c.Label)).ToArray();

    /// <summary>
    /// Null when the stored value is not an integer, which renders a blank input.
    /// </summary>
    long? GetSettingNumber(ConnectorSettingDescriptorUi s) =>
        long.TryParse(GetSetting(s), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value)
            ? value
            : null;

    /// <summary>
    /// Null is stored as an empty string, which GetSettingNumber parses back to null, so a cleared
    /// input stays blank.
    /// </summary>
    void SetSettingNumber(ConnectorSettingDescriptorUi s, long? value) =>
        SetSetting(s, value?.ToString(CultureInfo.InvariantCulture) ?? string.Empty);

    /// <summary>
    /// Existing values are never overwritten. For example, a stored "5" with a default of "10"
    /// stays "5", and a setting with a null default is left unset.
    /// </summary>
    void SeedSettingDefaults()
    {
        if (_edit is null)
            return;
        foreach (var s in ConnectionSettings())
        {
            // CallbackUrl is display-only and never stored in settings.
            if (s.Kind == SettingKindCallbackUrl)
                continue;
            if (!_edit.Settings.ContainsKey(s.Key) && s.DefaultValue is not null)
                _edit.Settings[s.Key] = s.DefaultValue;
        }
    }

    /// <summary>
    /// Credential fields declared by the selected connector type.
    /// </summary>
    ConnectorCredentialDescriptorUi[] CredentialFields => EditedType?.Credentials ?? [];

    /// <summary>
    /// Returns an empty string for a field the user has not typed into.
    /// </summary>
    string GetCredential(ConnectorCredentialDescriptorUi credential) =>
        _credentials.TryGetValue(credential.Key, out var value) ? value : string.Empty;

    void SetCredential(ConnectorCredentialDescriptorUi credential, string value) =>
        _credentials[credential.Key] = value;

    static IReadOnlyList<DropdownSelectorItem<string>> CredentialChoiceItems(ConnectorCredentialDescriptorUi c) =>
        c.Choices.Select(x => new DropdownSelectorItem<string>(x.Value, x.Label)).ToArray();

    /// <summary>
    /// Returns the credentials to send, trimmed and keyed by field key, and reports the labels of
    /// required fields left blank.
    /// </summary>
    Dictionary<string, string> CollectCredentials(out List<string> missingRequired)
    {
        missingRequired = [];
        var fields = CredentialFields;
        // Nothing is collected when the secret is not being replaced or the type declares no
        // credential fields.
        if (!_replaceSecret || fields.Length == 0)
            return [];

        var values = fields
            .Select(f => (Field: f, Value: GetCredential(f)))
            .Where(x => !string.IsNullOrWhiteSpace(x.Value))
            .ToList();

        // When every field is blank, the result is empty and no field is reported missing, so an
        // untouched form saves without credentials.
        if (values.Count == 0)
            return [];

        // Once any field has a value, every required field must be filled. For example, with A
        // required and B optional, typing only B reports ["A"].
        missingRequired = fields
            .Where(f => f.Required && string.IsNullOrWhiteSpace(GetCredential(f)))
            .Select(f => f.Label)
            .ToList();
        if (missingRequired.Count > 0)
            return [];

        return values.ToDictionary(x => x.Field.Key, x => x.Value.Trim(), StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Loads the Entra access group candidates. A failure leaves the form usable;
    /// the select shows the error message.
    /// </summary>
    async Task LoadAccessGroupsAsync()
    {
        // Returns early when the candidates are already loaded or a load is running. A failed load
        // leaves _accessGroups null, so a later call tries again.
        if (_accessGroups is not null || _accessGroupsLoading)
            return;

        _accessGroupsLoading = true;
        _accessGroupsError = null;
        // Renders the loading state before the request starts.
        StateHasChanged();

        try
        {
            _accessGroups = await Proxy.GetEntraAccessGroupCandidates(OrgItemId);
        }
        catch (Exception ex)
        {
            // The error text is kept so AccessGroupUnavailableMessage can show it next to the
            // select.
            _accessGroupsError = ErrorText(ex);
            await Helpers.ErrorHelper.ToastError(
                JS, ex, LocalizationHelper.Localize(this, "Error_AccessGroupsLoadFailedCaption"));
        }
        finally
        {
            _accessGroupsLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// When the stored id is not among the candidates, a row for the stored name/id
    /// is inserted right after the empty row so the current selection stays readable.
    /// </summary>
    IReadOnlyList<DropdownSelectorItem<string>> AccessGroupItems()
    {
        // The first row has an empty value and stands for no access group.
        var items = new List<DropdownSelectorItem<string>>
        {
            new(string.Empty, LocalizationHelper.Localize(this, "AccessGroup_None")),
        };

        var candidates = _accessGroups?.Groups ?? [];
        foreach (var group in candidates)
        {
            // A group with any unusable reason stays in the list but is disabled, with the
            // localized reason added to its name.
            var usable = group.UnusableReason == EntraAccessGroupUnusableReasonUi.None;
            items.Add(
                new DropdownSelectorItem<string>(
                    group.GroupId,
                    usable
                        ? group.DisplayName
                        : $"{group.DisplayName} ({LocalizationHelper.Localize(group.UnusableReason)})",
                    disabled: !usable));
        }

        var current = _edit?.EntraAccessGroupId;
        // When the stored id matches no candidate, including when candidates failed to load, the
        // extra row is placed at index 1. Its label uses the stored name, or the id when the name
        // is null.
        if (!string.IsNullOrEmpty(current) && candidates.All(g => !string.Equals(g.GroupId, current, StringComparison.OrdinalIgnoreCase)))
            items.Insert(1,
                new DropdownSelectorItem<string>(
                    current,
                    LocalizationHelper.LocalizeFormat(this, "AccessGroup_NotListed", _edit!.EntraAccessGroupName ?? current)));

        return items;
    }

    void OnAccessGroupChanged(string? groupId)
    {
        // Choosing the empty row stores null instead of an empty string.
        if (_edit is not null)
            _edit.EntraAccessGroupId = string.IsNullOrEmpty(groupId) ? null : groupId;
    }

    string? AccessGroupUnavailableMessage()
    {
        // A load error takes priority over any availability message.
        if (_accessGroupsError is not null)
            return LocalizationHelper.LocalizeFormat(this, "Error_AccessGroupsLoadFailed", _accessGroupsError);

        var panel = _accessGroups;
        // Returns null while candidates are not yet loaded or when the panel reports them as
        // available.
        if (panel is null || panel.Availability == EntraAccessGroupAvailabilityUi.Available)
            return null;

        return $"{LocalizationHelper.Localize(panel.Availability)}. {panel.Message}";
    }

    static string ErrorText(Exception ex)
    {
        // When an ApiException carries errors, their non-blank messages are joined with spaces; if
        // all of them are blank, the result is an empty string.
        if (ex is ApiException { Errors: { Length: > 0 } errors })
            return string.Join(" ", errors.Select(e => e.Message).Where(m => !string.IsNullOrWhiteSpace(m)));

        return ex.Message;
    }
}
