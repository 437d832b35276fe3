using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Documentation.Documents;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Background;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Documentation.Access;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

namespace TalleRex.EnterpriseServer.Code.Documentation.Documents;

/// <summary>
/// A customer's documents: a Teams channel's library in the tenant of the service provider's own (partner)
/// organization, one team a customer, reached through the Microsoft Online provider of that organization's space. The
/// team the customer uses is kept among its own settings; each file the panel uploads or tags is a Documents row (its
/// drive item id) that tags and the log hang on. Which documentation features a customer has comes from its policies.
/// </summary>
public class DocumentsController : IDocumentsController
{
    /// <summary>The settings group of a customer's own team (never inherited: each customer has its own team).</summary>
    private const string TeamSettingsName = "DocumentsUser";
    private const string TaskSource = "DOCUMENTS";
    private const string CreateTeamTask = "CREATE_TEAM_AND_CHANNEL";
    private const string SyncOwnersTask = "SYNC_TEAM_OWNERS";
    private const int ErrorNoPartnerOrganization = -2800;

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IOrganizationController _orgs;
    private readonly System.ISystemController _system;
    private readonly ITaskManager _tasks;
    private readonly IAccessItemsController _access;
    private readonly IServiceScopeFactory _scopes;

    public DocumentsController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, System.ISystemController system,
        ITaskManager tasks, IAccessItemsController access, IServiceScopeFactory scopes)
    {
        _db = db;
        _security = security;
        _orgs = orgs;
        _system = system;
        _tasks = tasks;
        _access = access;
        _scopes = scopes;
    }

    /// <summary>
    /// The features as the customer's documentation policies set them (read as the policy pages read them).
    /// </summary>
    public DocumentationEnabled DocumentationEnabled(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        bool Flag(string group, string key, bool unset)
        {
            var value = UserSettingsStore.Load(_db, userId, group)[key];
            return bool.TryParse(value, out var on) ? on : unset;
        }
        return new DocumentationEnabled
        {
            Passwords = Flag(UserSettings.AZURE_KEY_VAULT_POLICY, UserSettings.AZURE_KEY_VAULT_ENABLED, false),
            Certificates = Flag(UserSettings.AZURE_KEY_VAULT_POLICY, UserSettings.DOCUMENTATION_ENABLE_CERTIFICATES, false),
            Notes = Flag(UserSettings.NOTES_POLICY, UserSettings.DOCUMENTATION_ENABLE_NOTES, false),
            Assets = Flag(UserSettings.ASSETS_POLICY, UserSettings.ENABLE_ASSETS, true),
            PhotoGallery = Flag(UserSettings.AZURE_BLOB_CONNECTION_POLICY, UserSettings.DOCUMENTATION_ENABLE_PHOTOS, false),
            Documents = Flag(UserSettings.DOCUMENTS_POLICY, UserSettings.DOCUMENTS_POLICY_DOCUMENTS_ENABLED, false),
            Authorizers = Flag(UserSettings.AUTHORIZER_POLICY, UserSettings.DOCUMENTATION_ENABLE_AUTHORIZER_SETTINGS, false),
        };
    }

    public UserSettings GetAuthorizePolicy(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return UserSettingsStore.Load(_db, userId, UserSettings.AUTHORIZER_POLICY);
    }

    public UserSettings GetTeamSettings(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return UserSettingsStore.ReadOwn(_db, userId, TeamSettingsName) ?? new UserSettings { UserId = userId, SettingsName = TeamSettingsName, SettingsArray = [] };
    }

    public bool IsCreateTeamAndChannelTaskScheduled(int userId) => Running(CreateTeamTask, userId);

    public bool IsSyncTeamsOwnersTaskScheduled(int userId) => Running(SyncOwnersTask, userId);

    public bool IsServeradminPartnerOrganizationSpecified() => PartnerItemId() != null;

    public bool HasCurrentUserLinkedServerAdminPartnerOrgAccount()
    {
        var itemId = PartnerItemId();
        return itemId != null && _security.IsAuthenticated && _db.ExchangeAccounts.Any(a => a.ItemID == itemId && a.PeerId == _security.UserId);
    }

    public async Task<TeamChannelSettings> AttachTeam(int userId, string teamId)
    {
        _security.CheckUserAccess(_db, userId);
        if (string.IsNullOrWhiteSpace(teamId))
            throw new ArgumentException("Choose a team.", nameof(teamId));
        var (proxy, settings) = Partner();
        var team = await proxy.AttachTeamAsync(settings, teamId.Trim(), Policy(userId), TeamOwners(userId));
        SaveTeam(userId, team);
        return team;
    }

    public void DetachTeam(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        _db.UserSettings.Where(s => s.UserID == userId && s.SettingsName == TeamSettingsName).ExecuteDelete();
    }

    public async Task SyncTeamOwners(int userId)
    {
        var team = Team(userId);
        var (proxy, settings) = Partner();
        var results = await proxy.SyncTeamOwnersAsync(settings, team.TeamId, TeamOwners(userId));
        foreach (var failed in (results ?? []).Where(r => !r.Success))
            _tasks.WriteWarning(TaskSource, SyncOwnersTask, userId.ToString(), $"{failed.UserPrincipalName}: {failed.Message}", null!);
    }

    public Task<int> SyncTeamsOwnersTask(int userId)
    {
        Team(userId);
        if (PartnerItemId() == null)
            return Task.FromResult(ErrorNoPartnerOrganization);
        BackgroundController.Start(_scopes, _security, TaskSource, SyncOwnersTask, userId.ToString(),
            services => services.GetRequiredService<IDocumentsController>().SyncTeamOwners(userId).GetAwaiter().GetResult());
        return Task.FromResult(0);
    }

    /// <summary>
    /// Makes the customer's team (named by the documents policy's prefix and the customer) with its channel, as a task
    /// of the task pages; gives a negative code when no partner organization holds the teams.
    /// </summary>
    public int CreateTeamAndChannelTask(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        if (PartnerItemId() == null)
            return ErrorNoPartnerOrganization;
        BackgroundController.Start(_scopes, _security, TaskSource, CreateTeamTask, userId.ToString(),
            services => services.GetRequiredService<DocumentsController>().CreateTeamAndChannel(userId).GetAwaiter().GetResult());
        return 0;
    }

    public async Task<TeamChannelDocumentExt[]> GetTeamsChannelDocuments(int userId, string folderId)
    {
        var team = Team(userId);
        var (proxy, settings) = Partner();
        var items = await proxy.GetTeamsChannelDocumentsAsync(settings, team.DriveId, string.IsNullOrEmpty(folderId) ? team.FolderId : folderId);
        return Extend(userId, items);
    }

    public async Task<TeamChannelDocumentExt[]> GetAllTeamsChannelDocuments(int userId)
    {
        var team = Team(userId);
        var (proxy, settings) = Partner();
        return Extend(userId, await proxy.GetTeamsChannelDocumentsTreeAsync(settings, team.DriveId, team.FolderId));
    }

    public async Task<TeamChannelDocumentsPaged> GetTeamsChannelDocumentsTablePaged(int userId, DocumentsTablePagedFilter filter)
    {
        var team = Team(userId);
        var (proxy, settings) = Partner();
        return await proxy.GetTeamsChannelDocumentsTablePagedAsync(settings, team.DriveId, team.FolderId, filter ?? new DocumentsTablePagedFilter { PageSize = 50 });
    }

    public async Task<TeamChannelDocumentExt> UploadTeamsChannelDocument(int userId, string? parentFolderId, string fileName, byte[] buffer, DriveItemConflictBehavior conflictBehavior)
    {
        if (string.IsNullOrWhiteSpace(fileName))
            throw new ArgumentException("The file name is required.", nameof(fileName));
        var team = Team(userId);
        var (proxy, settings) = Partner();
        var item = await proxy.UploadTeamsChannelDocumentAsync(settings, team.DriveId, string.IsNullOrEmpty(parentFolderId) ? team.FolderId : parentFolderId, fileName.Trim(), buffer ?? [], conflictBehavior);
        var row = Record(userId, item, "Document uploaded");
        return Extend(userId, [item]).Single(d => d.Id == row.Id);
    }

    public async Task<byte[]> DownloadTeamsChannelDocument(int userId, string fileId)
    {
        var team = Team(userId);
        var (proxy, settings) = Partner();
        var content = await proxy.DownloadTeamsChannelDocumentAsync(settings, team.DriveId, fileId);
        var row = _db.Documents.FirstOrDefault(d => d.UserId == userId && d.DriveItemId == fileId);
        if (row != null)
        {
            Log(row.Id, "Document downloaded");
            _db.SaveChanges();
        }
        return content;
    }

    public async Task DeleteTeamsChannelDocument(int userId, string driveItemId)
    {
        var team = Team(userId);
        var (proxy, settings) = Partner();
        await proxy.DeleteTeamsChannelDocumentAsync(settings, team.DriveId, driveItemId);
        var ids = _db.Documents.Where(d => d.UserId == userId && d.DriveItemId == driveItemId).Select(d => d.Id).ToList();
        _db.TaggedItems.Where(t => (t.LinkedItemType == (int)LinkedItemType.Documents || t.LinkedItemType == (int)LinkedItemType.TeamsChannelDriveItem) && ids.Contains(t.LinkedItemId)).ExecuteDelete();
        _db.AccessItems.Where(a => a.LinkedItemType == (int)LinkedItemType.Documents && ids.Contains(a.LinkedItemId)).ExecuteDelete();
        _db.DocumentsLog.Where(l => ids.Contains(l.DocumentId)).ExecuteDelete();
        _db.Documents.Where(d => ids.Contains(d.Id)).ExecuteDelete();
    }

    public async Task<TeamChannelDocumentExt> RenameTeamsChannelDocument(int userId, string parentFolderId, string fileId, string newFileName)
    {
        if (string.IsNullOrWhiteSpace(newFileName))
            throw new ArgumentException("The new name is required.", nameof(newFileName));
        var team = Team(userId);
        var (proxy, settings) = Partner();
        var item = await proxy.RenameTeamsChannelDocumentAsync(settings, team.DriveId, string.IsNullOrEmpty(parentFolderId) ? team.FolderId : parentFolderId, fileId, newFileName.Trim());
        Record(userId, item, $"Document renamed to {newFileName.Trim()}");
        return Extend(userId, [item]).Single();
    }

    public async Task<TeamChannelDocumentExt> CreateFolder(int userId, string? parentFolderId, string folderName)
    {
        if (string.IsNullOrWhiteSpace(folderName))
            throw new ArgumentException("The folder name is required.", nameof(folderName));
        var team = Team(userId);
        var (proxy, settings) = Partner();
        var item = await proxy.CreateFolderAsync(settings, team.DriveId, string.IsNullOrEmpty(parentFolderId) ? team.FolderId : parentFolderId, folderName.Trim());
        Record(userId, item, "Folder created");
        return Extend(userId, [item]).Single();
    }

    public async Task<TeamChannelDocumentExt?> GetFolder(int userId, string? parentFolderId, string folderName)
    {
        var team = Team(userId);
        var (proxy, settings) = Partner();
        var item = await proxy.GetFolderAsync(settings, team.DriveId, string.IsNullOrEmpty(parentFolderId) ? team.FolderId : parentFolderId, folderName);
        return item == null ? null : Extend(userId, [item]).Single();
    }

    public Task<TeamChannelDocumentExt[]?> GetAssetDocuments(int assetId)
    {
        var owner = _db.AssetManagerAssets.Where(a => a.Id == assetId).Select(a => (int?)a.UserId).FirstOrDefault()
                    ?? throw new KeyNotFoundException($"Asset {assetId} does not exist.");
        return TaggedDocuments(owner, TagType.Asset, assetId);
    }

    public Task<TeamChannelDocumentExt[]?> GetActiveUserDocuments(int accountId)
    {
        var owner = (from account in _db.ExchangeAccounts
                     join item in _db.ServiceItems on account.ItemID equals item.ItemID
                     join package in _db.Packages on item.PackageID equals package.PackageID
                     where account.AccountID == accountId
                     select (int?)package.UserID).FirstOrDefault() ?? throw new KeyNotFoundException($"Account {accountId} does not exist.");
        return TaggedDocuments(owner, TagType.OrgUser, accountId);
    }

    public Task<TeamChannelDocumentExt[]?> GetDeviceDocuments(int deviceId)
    {
        var owner = (from device in _db.Device
                     join item in _db.ServiceItems on device.ItemID equals item.ItemID
                     join package in _db.Packages on item.PackageID equals package.PackageID
                     where device.ID == deviceId
                     select (int?)package.UserID).FirstOrDefault() ?? throw new KeyNotFoundException($"Device {deviceId} does not exist.");
        return TaggedDocuments(owner, TagType.Device, deviceId);
    }

    public Task<TeamChannelDocumentExt[]?> GetLocationDocuments(int locationId)
    {
        var owner = (from location in _db.OrganizationLocations
                     join item in _db.ServiceItems on location.ItemID equals item.ItemID
                     join package in _db.Packages on item.PackageID equals package.PackageID
                     where location.ID == locationId
                     select (int?)package.UserID).FirstOrDefault() ?? throw new KeyNotFoundException($"Location {locationId} does not exist.");
        return TaggedDocuments(owner, TagType.Location, locationId);
    }

    /// <summary>
    /// Administrators answer every request; others when the customer's authorizers name them.
    /// </summary>
    public bool AmIDocumentationAuthorizer(int userId) =>
        _security.IsAdministrator || (_security.IsAuthenticated && _access.GetAuthorizers(userId).Contains(_security.UserId));

    // ---- private ----

    /// <summary>
    /// The team's base group and channel, made in the partner tenant and kept as the customer's team.
    /// </summary>
    internal async Task CreateTeamAndChannel(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var (proxy, settings) = Partner();
        var policy = Policy(userId);
        var name = _db.Users.Where(u => u.UserID == userId).Select(u => u.CompanyName != null && u.CompanyName != "" ? u.CompanyName : u.Username).First();
        var (groupId, owners) = await proxy.CreateTeamBaseGroupAsync(settings, $"{policy.NewTeamNamePrefix}{name}", policy, TeamOwners(userId));
        foreach (var failed in (owners ?? []).Where(r => !r.Success))
            _tasks.WriteWarning(TaskSource, CreateTeamTask, userId.ToString(), $"{failed.UserPrincipalName}: {failed.Message}", null!);
        var team = await proxy.CreateTeamAndChannelAsync(settings, groupId, string.IsNullOrWhiteSpace(policy.NewTeamChannelName) ? "Documents" : policy.NewTeamChannelName)
                   ?? throw new InvalidOperationException("The team and its channel were not made.");
        SaveTeam(userId, team);
    }

    private bool Running(string taskName, int userId) =>
        _tasks.GetRunningTasks(taskName).Any(t => t.TaskName == taskName && t.ItemName == userId.ToString());

    /// <summary>
    /// The service item of the partner organization that the system settings select; null when none is.
    /// </summary>
    private int? PartnerItemId()
    {
        var orgId = _system.GetPartnerOrganization();
        return string.IsNullOrEmpty(orgId) ? null : _db.ExchangeOrganizations.Where(o => o.OrganizationID == orgId).Select(o => (int?)o.ItemID).FirstOrDefault();
    }

    /// <summary>
    /// The Microsoft Online provider of the partner organization's space and the organization's tenant settings (read
    /// through the organizations service, which refuses a caller that may not reach the partner organization).
    /// </summary>
    private (MicrosoftOnlineServicesProxy Proxy, OrganizationO365Settings Settings) Partner()
    {
        var itemId = PartnerItemId() ?? throw new InvalidOperationException("No partner organization is selected to hold the documents teams.");
        var packageId = _db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.PackageID).First() ?? 0;
        var settings = _orgs.GetOrganizationO365Settings(itemId);
        if (settings?.TenantId == null)
            throw new InvalidOperationException("The partner organization is not joined to a Microsoft 365 tenant.");
        return (ServiceProxyFactory.GetPackageServiceProxy<MicrosoftOnlineServicesProxy>(_db, packageId, ResourceGroups.MicrosoftOnlineServices), settings);
    }

    private DocumentsPolicy Policy(int userId)
    {
        var policy = UserSettingsStore.Load(_db, userId, UserSettings.DOCUMENTS_POLICY);
        return new DocumentsPolicy
        {
            NewTeamNamePrefix = policy[UserSettings.DOCUMENTS_POLICY_NEW_TEAM_NAME_PREFIX] ?? "",
            NewTeamChannelName = policy[UserSettings.DOCUMENTS_POLICY_NEW_TEAM_CHANNEL_NAME] ?? "",
            NewTeamTypePermission = Enum.TryParse(policy[UserSettings.DOCUMENTS_POLICY_NEW_TEAM_TYPE_PERMISSION], out TeamTypePermission type) ? type : TeamTypePermission.Private,
            HideNewTeamFromAddressLists = !bool.TryParse(policy[UserSettings.DOCUMENTS_POLICY_HIDE_NEW_TEAM_FROM_ADDRESS_LISTS], out var hide) || hide,
        };
    }

    /// <summary>
    /// The partner organization's accounts linked to the customer's documentation authorizers and to the caller: the
    /// people who keep the customer's documents.
    /// </summary>
    private string[] TeamOwners(int userId)
    {
        var itemId = PartnerItemId();
        var peers = _access.GetAuthorizers(userId).Append(_security.UserId).Distinct().ToList();
        return _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.PeerId != null && peers.Contains(a.PeerId.Value) && a.UserPrincipalName != null)
            .Select(a => a.UserPrincipalName!).Distinct().ToArray();
    }

    private TeamChannelSettings Team(int userId)
    {
        var settings = GetTeamSettings(userId);
        var team = new TeamChannelSettings
        {
            TeamId = settings[UserSettings.DOCUMENTS_USER_TEAM_ID],
            TeamDisplayName = settings[UserSettings.DOCUMENTS_USER_TEAM_DISPLAY_NAME],
            TeamWebUrl = settings[UserSettings.DOCUMENTS_USER_TEAM_WEB_URL],
            ChannelId = settings[UserSettings.DOCUMENTS_USER_CHANNEL_ID],
            ChannelDisplayName = settings[UserSettings.DOCUMENTS_USER_CHANNEL_DISPLAY_NAME],
            ChannelWebUrl = settings[UserSettings.DOCUMENTS_USER_CHANNEL_WEB_URL],
            DriveId = settings[UserSettings.DOCUMENTS_USER_DRIVE_ID],
            FolderId = settings[UserSettings.DOCUMENTS_USER_FOLDER_ID],
        };
        if (string.IsNullOrEmpty(team.TeamId) || string.IsNullOrEmpty(team.DriveId))
            throw new InvalidOperationException("The customer has no documents team yet.");
        return team;
    }

    private void SaveTeam(int userId, TeamChannelSettings team)
    {
        var values = new Dictionary<string, string?>
        {
            [UserSettings.DOCUMENTS_USER_TEAM_ID] = team.TeamId,
            [UserSettings.DOCUMENTS_USER_TEAM_DISPLAY_NAME] = team.TeamDisplayName,
            [UserSettings.DOCUMENTS_USER_TEAM_WEB_URL] = team.TeamWebUrl,
            [UserSettings.DOCUMENTS_USER_CHANNEL_ID] = team.ChannelId,
            [UserSettings.DOCUMENTS_USER_CHANNEL_DISPLAY_NAME] = team.ChannelDisplayName,
            [UserSettings.DOCUMENTS_USER_CHANNEL_WEB_URL] = team.ChannelWebUrl,
            [UserSettings.DOCUMENTS_USER_DRIVE_ID] = team.DriveId,
            [UserSettings.DOCUMENTS_USER_FOLDER_ID] = team.FolderId,
        };
        _db.UserSettings.Where(s => s.UserID == userId && s.SettingsName == TeamSettingsName).ExecuteDelete();
        foreach (var (key, value) in values)
            _db.UserSettings.Add(new UserSettingsEntity { UserID = userId, SettingsName = TeamSettingsName, PropertyName = key, PropertyValue = value ?? "" });
        _db.SaveChanges();
    }

    /// <summary>
    /// Keeps the panel's row of a drive item (made on first sight) and logs what was done to it.
    /// </summary>
    private DocumentsEntity Record(int userId, TeamChannelDocument item, string comment)
    {
        var row = _db.Documents.FirstOrDefault(d => d.UserId == userId && d.DriveItemId == item.DriveItemId);
        var now = DateTimeOffset.UtcNow;
        if (row == null)
        {
            row = new DocumentsEntity
            {
                DriveItemId = item.DriveItemId ?? "",
                UserId = userId,
                ParentFolderId = item.ParentFolderId ?? "",
                IsFolder = item.IsFolder,
                CreatedDate = now,
                CreatedBy = _security.UserId,
            };
            _db.Documents.Add(row);
        }
        row.ParentFolderId = item.ParentFolderId ?? row.ParentFolderId;
        row.UpdatedDate = now;
        row.UpdatedBy = _security.UserId;
        _db.SaveChanges();
        Log(row.Id, comment);
        _db.SaveChanges();
        return row;
    }

    private void Log(int documentId, string comment) =>
        _db.DocumentsLog.Add(new DocumentsLogEntity { DocumentId = documentId, UserId = _security.UserId, CreatedDate = DateTimeOffset.UtcNow, Comment = comment });

    private TeamChannelDocumentExt[] Extend(int userId, IEnumerable<TeamChannelDocument>? items)
    {
        var list = (items ?? []).Where(i => i != null).ToList();
        var driveIds = list.Select(i => i.DriveItemId).ToList();
        var rows = _db.Documents.AsNoTracking().Where(d => d.UserId == userId && driveIds.Contains(d.DriveItemId)).ToList();
        var ids = rows.Select(r => r.Id).ToList();
        var tags = _db.TaggedItems.AsNoTracking()
            .Where(t => (t.LinkedItemType == (int)LinkedItemType.Documents || t.LinkedItemType == (int)LinkedItemType.TeamsChannelDriveItem) && ids.Contains(t.LinkedItemId))
            .ToList();
        return list.Select(i =>
        {
            var row = rows.FirstOrDefault(r => r.DriveItemId == i.DriveItemId);
            return new TeamChannelDocumentExt
            {
                Id = row?.Id ?? 0,
                DriveItemId = i.DriveItemId,
                ParentFolderId = i.ParentFolderId,
                Name = i.Name,
                MimeType = i.MimeType,
                Size = i.Size,
                WebUrl = i.WebUrl,
                IsFile = i.IsFile,
                IsFolder = i.IsFolder,
                CreatedDateTime = i.CreatedDateTime,
                CreatedEditor = i.CreatedEditor,
                LastModifiedDateTime = i.LastModifiedDateTime,
                LastModifiedEditor = i.LastModifiedEditor,
                Tags = row == null ? [] : tags.Where(t => t.LinkedItemId == row.Id)
                    .Select(t => new TaggedItem { TagType = (TagType)t.TagType, TagTypeId = t.TagTypeId, TagTypeName = t.TagTypeName }).ToList(),
            };
        }).ToArray();
    }

    /// <summary>
    /// The customer's documents tagged with an item, read from its team's drive; none when it has no team yet.
    /// </summary>
    private async Task<TeamChannelDocumentExt[]?> TaggedDocuments(int ownerId, TagType tagType, int tagTypeId)
    {
        _security.CheckUserAccess(_db, ownerId);
        var ids = _db.TaggedItems.Where(t => (t.LinkedItemType == (int)LinkedItemType.Documents || t.LinkedItemType == (int)LinkedItemType.TeamsChannelDriveItem)
                                             && t.TagType == (int)tagType && t.TagTypeId == tagTypeId).Select(t => t.LinkedItemId);
        var rows = _db.Documents.AsNoTracking().Where(d => d.UserId == ownerId && ids.Contains(d.Id)).ToList();
        if (rows.Count == 0)
            return [];
        var settings = UserSettingsStore.ReadOwn(_db, ownerId, TeamSettingsName);
        if (string.IsNullOrEmpty(settings?[UserSettings.DOCUMENTS_USER_DRIVE_ID]))
            return null;
        var (proxy, o365) = Partner();
        var groups = rows.GroupBy(r => r.ParentFolderId).Select(g => new DriveItemParentGroup
        {
            ParentFolderId = string.IsNullOrEmpty(g.Key) ? null! : g.Key,
            DriveItemIds = g.Select(r => r.DriveItemId).ToArray(),
        }).ToArray();
        return Extend(ownerId, await proxy.GetTeamsChannelDocumentsByGroupedDriveItemIdsAsync(o365, settings![UserSettings.DOCUMENTS_USER_DRIVE_ID], groups));
    }
}
