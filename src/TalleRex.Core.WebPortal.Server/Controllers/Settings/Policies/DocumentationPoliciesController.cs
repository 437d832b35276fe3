/*
 * Serves POST endpoints that read and write per-user documentation policy settings (notes,
 * password manager, photos, system albums, authorizer, assets, documents, indexing and AI
 * reporting), passing storage to UserSettingsService, mostly under one fixed settings name per
 * policy. Every policy save writes first and then calls the matching Get endpoint, so the caller
 * receives what was stored rather than its own input. System albums live in one key/value settings
 * list that each add, update or delete reads fresh and rewrites whole. Some saves also call the
 * Documents or Users proxies to sync team owners or to test a blob connection before storing.
 */
using System.Collections.Immutable;
using Azure;
using Azure.Storage.Blobs;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.EnterpriseServer.Base.Users;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies;

[ApiController]
[Route("api/Settings/Policies/[controller]/[action]")]
[Authorize]
public class DocumentationPoliciesController : ControllerBaseExt, IDocumentationPoliciesController
{
    private readonly UserSettingsService _userSettingsService;
    private readonly BlobConnectionTester _blobConnectionTester;

    /// <summary>
    /// Control value passed with most policy updates in this controller; the authorizer settings
    /// and system album saves do not pass it.
    /// </summary>
    private static Control CurrentControl => Control.UserAccountPolicySettings_EditSettings;

    public DocumentationPoliciesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, UserSettingsService userSettingsService, BlobConnectionTester blobConnectionTester) : base(proxies, authorizedUser)
    {
        _userSettingsService = userSettingsService;
        _blobConnectionTester = blobConnectionTester;
    }

    [HttpPost]
    public Task<NotesPolicyUi> GetNotesPolicySettings(int userId)
    {
        return _userSettingsService.GetUserSettings<NotesPolicyUi>(userId, UserSettings.NOTES_POLICY);
    }

    [HttpPost]
    public async Task<NotesPolicyUi> SaveNotesPolicySettings(int userId, NotesPolicyUi policyModel)
    {
        await _userSettingsService.UpdateUserSettings(userId, UserSettings.NOTES_POLICY, policyModel, CurrentControl);
        // Reading back after the write returns the stored form of the policy to the caller.
        return await GetNotesPolicySettings(userId);
    }

    [HttpPost]
    public async Task<PasswordManagerPolicyUi> GetPasswordManagerPolicySettings(int userId)
    {
        var settings = await _userSettingsService.GetUserSettings<PasswordManagerPolicyUi>(userId, UserSettings.AZURE_KEY_VAULT_POLICY);
        return settings;
    }

    [HttpPost]
    public async Task<PasswordManagerPolicyUi> SavePasswordManagerPolicySettings(int userId, PasswordManagerPolicyUi policyModel)
    {
        await _userSettingsService.UpdateUserSettings(userId, UserSettings.AZURE_KEY_VAULT_POLICY, policyModel, CurrentControl);
        return await GetPasswordManagerPolicySettings(userId);
    }

    [HttpPost]
    public async Task<PhotosPolicyUi> GetPhotosPolicySettings(int userId)
    {
        var settings = await _userSettingsService.GetUserSettings<PhotosPolicyUi>(userId, UserSettings.AZURE_BLOB_CONNECTION_POLICY);
        return settings;
    }

    [HttpPost]
    public async Task<PhotosPolicyUi> SavePhotosPolicySettings(int userId, PhotosPolicyUi policyModel)
    {
        await _userSettingsService.UpdateUserSettings(userId, UserSettings.AZURE_BLOB_CONNECTION_POLICY, policyModel, CurrentControl);
        return await GetPhotosPolicySettings(userId);
    }

    [HttpPost]
    public async Task<SystemAlbumPolicyUi[]> GetSystemAlbums(int userId)
    {
        var settings = await GetSystemAlbumsUserSettings(userId);

        // Each stored value has the form "Name;TypeNumber"; Name keeps only the text before the
        // first ';', and Enum.Parse accepts the numeric part, so "Site;2" yields Name "Site" and
        // the enum member whose value is 2.
        return settings.Select(x =>
        {
            var name = x.Value.Split(";");
            return new SystemAlbumPolicyUi()
            {
                Key = x.Key,
                Name = name[0],
                Type = Enum.Parse<SystemAlbumType>(name[1])
            };
        }).ToArray();
    }

    [HttpPost]
    public async Task UpdateSystemAlbum(int userId, SystemAlbumPolicyUi value)
    {
        ArgumentNullException.ThrowIfNull(value);

        var settings = await GetSystemAlbumsUserSettings(userId);
        // The old entry is matched on the caller's Key, ignoring case, and dropped; the
        // replacement then gets a freshly built key, so changing the name or type also changes the
        // key.
        var newItems = settings.Where(x => !x.Key.Equals(value.Key, StringComparison.InvariantCultureIgnoreCase))
            .ToList();

        // The key is the prefix, the type number, "_" and the name, so type 2 and name "Site" give
        // PREFIX + "2_Site" with value "Site;2"; a null Type throws here and nothing is saved.
        newItems.Add(new KeyValueUi()
        {
            Key = UserSettings.PHOTOS_SYSTEM_ALBUMS_PREFIX + (int)value.Type!.Value + "_" + value.Name,
            Value = value.Name + ";" + (int)value.Type!.Value
        });
        
        // ToUserSettings leaves the owner and settings name unset, so SetUserSettings must fill
        // them before the update, which replaces the whole album list.
        var userSettings = newItems.ToArray().ToUserSettings();
        SetUserSettings(userSettings, userId, UserSettings.PHOTOS_SYSTEM_ALBUMS);
        await _userSettingsService.UpdateUserSettings(userSettings);
    }

    [HttpPost]
    public async Task AddSystemAlbum(int userId, SystemAlbumPolicyUi value)
    {
        ArgumentNullException.ThrowIfNull(value);

        var settings = await GetSystemAlbumsUserSettings(userId);
        // No check for an existing key: adding the same name and type twice stores two entries
        // with the same key.
        var newItems = settings.ToList();

        newItems.Add(new KeyValueUi()
        {
            Key = UserSettings.PHOTOS_SYSTEM_ALBUMS_PREFIX + (int)value.Type!.Value + "_" + value.Name,
            Value = value.Name + ";" + (int)value.Type!.Value
        });
        
        var userSettings = newItems.ToArray().ToUserSettings();
        SetUserSettings(userSettings, userId, UserSettings.PHOTOS_SYSTEM_ALBUMS);
        await _userSettingsService.UpdateUserSettings(userSettings);
    }

    [HttpPost]
    public async Task DeleteSystemAlbum(int userId, string key)
    {
        var settings = await GetSystemAlbumsUserSettings(userId);
        // Deletion matches keys ignoring case; an unknown key leaves the list as it was, but it is
        // still written back.
        var newItems = settings.Where(x => !x.Key.Equals(key, StringComparison.InvariantCultureIgnoreCase)).ToArray();

        var userSettings = newItems.ToUserSettings();
        SetUserSettings(userSettings, userId, UserSettings.PHOTOS_SYSTEM_ALBUMS);
        await _userSettingsService.UpdateUserSettings(userSettings);
    }

    [HttpPost]
    public async Task<AuthorizerPolicyUi> GetAuthorizerPolicySettings(int userId)
    {
        // The settings name is asked from the Documents proxy for this user, not taken from a
        // constant, and ExtendedEditingEnabled is then overwritten from the user's role rather
        // than kept from storage.
        var policy = await _userSettingsService.GetUserSettings<AuthorizerPolicyUi>(userId, await Proxies.Documents.GetAuthorizePolicyAsync(userId));
        policy.ExtendedEditingEnabled = await IsAdminUser(userId);
        return policy;
    }

    [HttpPost]
    public async Task<AuthorizerPolicyUi> SaveAuthorizerPolicySettings(int userId, AuthorizerPolicyUi policyModel, bool syncTeamOwners)
    {
        ArgumentNullException.ThrowIfNull(policyModel);

        // The flag is recomputed from the role before saving, so a value sent by the client is
        // ignored.
        policyModel.ExtendedEditingEnabled = await IsAdminUser(userId);

        await _userSettingsService.UpdateUserSettings(userId, UserSettings.AUTHORIZER_POLICY, policyModel, CurrentControl);

        // Owner sync runs only after the policy is stored, so it sees the new settings.
        if (syncTeamOwners)
        {
            await Proxies.Documents.SyncTeamsOwnersTaskAsync(userId);
        }

        return await GetAuthorizerPolicySettings(userId);
    }

    [HttpPost]
    public async Task<DocAuthorizerSettingsUi?> GetAuthorizerSettings(int userId)
    {
        return await _userSettingsService.GetAuthorizerSettings(userId);
    }

    /// <summary>
    /// Stores under the authorizer policy name without a control value and always syncs team owners
    /// afterwards, unlike SaveAuthorizerPolicySettings, where the sync is optional.
    /// </summary>
    [HttpPost]
    public async Task<DocAuthorizerSettingsUi?> SaveAuthorizerSettings(int userId, DocAuthorizerSettingsUi policyModel)
    {
        // Save authorizer settings
        await _userSettingsService.UpdateUserSettings(userId, UserSettings.AUTHORIZER_POLICY, policyModel);

        // Sync documents owners
        await Proxies.Documents.SyncTeamOwnersAsync(userId);

        return await GetAuthorizerSettings(userId);
    }

    [HttpPost]
    public async Task<AssetsPolicyUi> GetAssetsPolicySettings(int userId)
    {
        var settings = await _userSettingsService.GetUserSettings<AssetsPolicyUi>(userId, UserSettings.ASSETS_POLICY);
        return settings;
    }

    [HttpPost]
    public async Task<AssetsPolicyUi> SaveAssetsPolicySettings(int userId, AssetsPolicyUi policyModel)
    {
        // Assets go through UpdateAssetTypesSettings instead of the generic UpdateUserSettings
        // used by the other policies.
        await _userSettingsService.UpdateAssetTypesSettings(userId, UserSettings.ASSETS_POLICY, policyModel, CurrentControl);

        return await GetAssetsPolicySettings(userId);
    }

    [HttpPost]
    public async Task<DocumentsPolicyUi> GetDocumentsPolicySettings(int userId)
    {
        var settings = await _userSettingsService.GetUserSettings<DocumentsPolicyUi>(userId, UserSettings.DOCUMENTS_POLICY);
        return settings;
    }

    [HttpPost]
    public async Task<DocumentsPolicyUi> SaveDocumentsPolicySettings(int userId, DocumentsPolicyUi policyModel)
    {
        await _userSettingsService.UpdateUserSettings(userId, UserSettings.DOCUMENTS_POLICY, policyModel, CurrentControl);

        return await GetDocumentsPolicySettings(userId);
    }

    [HttpPost]
    public async Task<DocumentIndexingPolicyUi> GetDocumentIndexingPolicySettings(int userId)
    {
        var settings = await _userSettingsService.GetUserSettings<DocumentIndexingPolicyUi>(userId, UserSettings.DOCUMENT_INDEXING_POLICY);
        return settings;
    }

    [HttpPost]
    public async Task<DocumentIndexingPolicyUi> SaveDocumentIndexingPolicySettings(int userId, DocumentIndexingPolicyUi policyModel)
    {
        await _userSettingsService.UpdateUserSettings(userId, UserSettings.DOCUMENT_INDEXING_POLICY, policyModel, CurrentControl);

        return await GetDocumentIndexingPolicySettings(userId);
    }

    [HttpPost]
    public async Task<AiReportingPolicyUi> GetAiReportingPolicySettings(int userId)
    {
        var settings = await _userSettingsService.GetUserSettings<AiReportingPolicyUi>(userId, UserSettings.AI_REPORTING_POLICY);
        return settings;
    }

    [HttpPost]
    public async Task<AiReportingPolicyUi> SaveAiReportingPolicySettings(int userId, AiReportingPolicyUi policyModel)
    {
        var existingSettings = await _userSettingsService.GetUserSettings<AiReportingPolicyUi>(userId, UserSettings.AI_REPORTING_POLICY);
        // The saved connection string is reused only when both the request and the stored policy
        // ask for it; otherwise the incoming string is trimmed, with null becoming empty, and this
        // trimmed copy is used only for the test while policyModel is saved as received.
        var useExistingSaved = policyModel.UseExistingBlobStorageConnectionString && (existingSettings?.UseExistingBlobStorageConnectionString ?? false);
        var connectionString = useExistingSaved ? null : (policyModel.BlobStorageConnectionString ?? string.Empty).Trim();
        // True only when this request turns AI reporting on and the stored policy did not already
        // have it on, including when nothing is stored yet.
        var blobSettingsChanged = policyModel.AiReportingEnabled && existingSettings?.AiReportingEnabled != true;

        // Testing happens only when reporting is enabled: with the saved string, only on the
        // request that switches it on; with a new string, whenever it is non-empty. Example:
        // stored disabled with reuse on, request enabled with reuse on, so the stored connection
        // is tested; an empty new string skips the test and still saves.
        if (policyModel.AiReportingEnabled && (useExistingSaved ? blobSettingsChanged : !string.IsNullOrEmpty(connectionString)))
        {
            var validationError = useExistingSaved
                ? await Proxies.Users.TestStoredAiReportingBlobConnectionAsync(userId, "reports")
                : await _blobConnectionTester.TestConnectionAsync(connectionString, "reports");

            // Any non-null message aborts with an exception before the update, so a failed test
            // leaves the stored policy unchanged.
            if (validationError is not null)
            {
                throw new InvalidOperationException(validationError);
            }
        }

        await _userSettingsService.UpdateUserSettings(userId, UserSettings.AI_REPORTING_POLICY, policyModel, CurrentControl);

        return await GetAiReportingPolicySettings(userId);
    }

    private static void SetUserSettings(UserSettings target, int userId, string settingName)
    {
        target.UserId = userId;
        target.SettingsName = settingName;
    }

    private async Task<bool> IsAdminUser(int userId)
    {
        var user = await Proxies.Users.GetUserByIdAsync(userId);
        // Only the Admin role counts; any other role yields false.
        return user.Role == UserRole.Admin;
    }

    private async Task<KeyValueUi[]> GetSystemAlbumsUserSettings(int userId)
    {
        // Reads the raw album settings and turns them into the key/value array that the album
        // endpoints filter and rewrite.
        var settings = await _userSettingsService.GetUserSettings(userId, UserSettings.PHOTOS_SYSTEM_ALBUMS);

        return settings.ToKeyValueUiArray();
    }
}
